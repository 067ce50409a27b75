/*
 * Models a menu entry for a module. The enabled flag, selected flag, title and visibility raise
 * change events. ModedulName, Content and NameSpace are plain auto-properties that raise none, so
 * changing them after binding will not refresh the view.
 */
using System;
using System.Windows;

namespace BlankApp.Models
{
    /// <summary>
    /// 菜单实体类
    /// </summary>
    [Serializable]
    public class MenuModel:BaseModel
    {
        /// <summary>
        /// Starts true, so a new entry is selectable until it is disabled.
        /// </summary>
        private bool isEnabled = true;
        /// <summary>
        /// 模块是否可选
        /// </summary>
        public bool IsEnabled
        {
            get { return isEnabled; }
            set 
            {
                isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }

        private bool isSelected;
        /// <summary>
        /// 模块是否使用
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set 
            {
                isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }
        /// <summary>
        /// 模块名称
        /// </summary>
        public string ModedulName { get; set; }

        private string title;
        /// <summary>
        /// 标题名称
        /// </summary>
        public string Title
        {
            get { return title; }
            set 
            {
                title=value;
                OnPropertyChanged(nameof(Title));
            }
        }

        /// <summary>
        /// Defaults to Visible, which is the zero value of the enum.
        /// </summary>
        private Visibility _Visibility;
        /// <summary>
        /// The property shares its name with the System.Windows.Visibility type, which C# allows.
        /// It is distinct from the inherited EQVisibility.
        /// </summary>
        public Visibility Visibility
        {
            get { return _Visibility; }
            set 
            {
                _Visibility=value;
                OnPropertyChanged(nameof(Visibility));
            }
        }

       
        public string Content { get; set; }

        /// <summary>
        /// 模块命名空间
        /// </summary>
        public string NameSpace { get; set; }

    }
}
