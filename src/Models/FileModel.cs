/*
 * Describes one preset file entry: its number, file name, selection flag, mode value and its own
 * visibility. Each setter stores the value and then raises a change event under the matching name.
 */
using System;
using System.Windows;

namespace BlankApp.Models
{
    #region 文件模式选择
    [Serializable]
    public class FileModel:BaseModel
    {
        #region 文件编号
        private int fileNum;
        /// <summary>
        /// 文件编号
        /// </summary>
        public int FileNum
        {
            get { return fileNum; }
            set { fileNum = value;
                OnPropertyChanged("FileNum");
            }
        }
        #endregion

        #region 文件名称
        /// <summary>
        /// This is separate from the inherited Name, so setting one does not change the other.
        /// </summary>
        private string fileName;
        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName
        {
            get { return fileName; }
            set { fileName = value;
                OnPropertyChanged("FileName");
            }
        }
        #endregion

        #region 选择
        private bool isSelected;
        /// <summary>
        /// 是否选择
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set 
            {
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }


        #endregion

        #region 静音状态混声使用 编辑状态是静音
        /// <summary>
        /// A plain int starting at 0. Nothing restricts it to the two states the comment describes.
        /// </summary>
        private int fileMode ;
        /// <summary>
        /// 静音状态混声使用 编辑状态是静音
        /// </summary>
        public int FileMode
        {
            get { return fileMode; }
            set { fileMode = value;
                OnPropertyChanged("FileMode");
            }
        }
        /// <summary>
        /// Starts Collapsed, unlike the inherited EQVisibility, which starts Visible.
        /// </summary>
        private Visibility _visibility=Visibility.Collapsed;
        /// <summary>
        /// The underscore is part of the public name, so bindings must use "_Visibility" exactly.
        /// </summary>
        public Visibility _Visibility
        {
            get { return _visibility; }
            set
            {
                _visibility = value;
                OnPropertyChanged("_Visibility");
            }
        }

        #endregion

    }
    #endregion
}
