/*
 * Base class for every model here: it raises INotifyPropertyChanged events so that WPF bindings
 * refresh when a setter runs, and it supplies the shared number, name, level, visibility,
 * curve-height and background-color fields. Every notifying setter in this file and in its
 * subclasses stores the value first and then raises the event, so a handler that reads the
 * property sees the new value. No setter compares the old and new values, so assigning the same
 * value again still raises an event.
 */
using BlankApp.Attribute;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace BlankApp.Models
{
    [Serializable]
    public class BaseModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The field target puts NonSerialized on the event's compiler-generated backing field.
        /// Binary serialization of a [Serializable] subclass therefore skips whatever handlers the
        /// bindings have attached.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// 通知方法
        /// </summary>
        /// <param name="strPropertyInfo"></param>
        protected virtual void OnPropertyChanged([CallerMemberName] string strPropertyInfo = null)
        {
            // With no subscribers the event is null and nothing happens. Subclasses pass the
            // property name explicitly, so the CallerMemberName default only applies when this is
            // called with no argument from inside a property.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(strPropertyInfo));
        }
        #region ID数量
        /// <summary>
        /// Plain auto-property, so changing Num raises no event and a bound view will not refresh.
        /// </summary>
        [DoNotCopy] 
        public  int Num { get; set; }

        #endregion

        #region 名称属性
        /// <summary>
        /// Unlike Num, Name notifies on every set, and a null value is stored as given.
        /// </summary>
        private string name;
        [DoNotCopy]
        public string Name
        {
            get { return name; }
            set 
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        #endregion

        #region 数量等级属性
        private int level;
        [DoNotCopy]
        public int Level
        {
            get { return level; }
            set { level = value;
                OnPropertyChanged("Level");
            }
        }

        #endregion

        #region 可见性属性
        /// <summary>
        /// Until assigned, this holds default(Visibility), which is Visible.
        /// </summary>
        private Visibility _Visibility;
        [DoNotCopy]
        public Visibility EQVisibility
        {
            get { return _Visibility; }
            set { _Visibility = value;
                OnPropertyChanged("EQVisibility");
            }
        }
        #endregion

        #region UI

        #region 隐藏曲线的高度
        private double hideHeight;
        [DoNotCopy]
        public double HideHeight
        {
            get { return hideHeight; }
            set { hideHeight = value;
                OnPropertyChanged("HideHeight");
            }
        }
        #endregion

        #region 抬起隐藏部分高度
        private double topHideHeight;
        [DoNotCopy]
        public double TopHideHeight
        {
            get { return topHideHeight; }
            set { topHideHeight = value;
                OnPropertyChanged("TopHideHeight");
            }
        }

        #endregion

        #region UI背景颜色
        /// <summary>
        /// A WPF #AARRGGBB string whose alpha byte is 00, so the background stays fully transparent
        /// until a value is set.
        /// </summary>
        private string backGroundColor= "#00000000";
        [DoNotCopy]
        public string BackGroundColor
        {
            get { return backGroundColor; }
            set { backGroundColor = value;
                OnPropertyChanged("BackGroundColor");
            }
        }


        #endregion
        #endregion

    }

}
