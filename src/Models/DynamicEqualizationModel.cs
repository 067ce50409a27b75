/*
 * Carries one channel's dynamic-equalization settings: an on/off flag, a startup level, start and
 * release times, and a ratio. Each is an int that starts at 0 and raises a change event when set.
 * Nothing here limits the ranges, so every value is stored exactly as assigned.
 */
namespace BlankApp.Models
{
    public class DynamicEqualizationModel:BaseModel
    {
        #region 开启关闭
        /// <summary>
        /// This flag is an int rather than a bool, so values other than 0 and 1 can be stored. A
        /// new instance starts at 0.
        /// </summary>
        private int channelEnabled;
        /// <summary>
        /// 开启关闭
        /// </summary>
        public int ChannelEnabled
        {
            get { return channelEnabled; }
            set { channelEnabled = value;
                OnPropertyChanged(nameof(ChannelEnabled));
            }
        }


        #endregion

        #region 启动电平
        /// <summary>
        /// A signed int, so a negative level can be stored.
        /// </summary>
        private int startupLevel;
        /// <summary>
        /// 启动电平
        /// </summary>
        public int StartupLevel
        {
            get { return startupLevel; }
            set { startupLevel = value;
                OnPropertyChanged(nameof(StartupLevel));
            }
        }




        #endregion

        #region 开始时间
        private int startTime;
        /// <summary>
        /// 开始时间
        /// </summary>
        public int StartTime
        {
            get { return startTime; }
            set { startTime = value;
                OnPropertyChanged(nameof(StartTime));
            }
        }


        #endregion

        #region 释放时间
        private int realseTime;
        /// <summary>
        /// 释放时间
        /// </summary>
        public int RealseTime
        {
            get { return realseTime; }
            set { realseTime = value;
                OnPropertyChanged(nameof(RealseTime));
            }
        }


        #endregion

        #region 动态比例
        /// <summary>
        /// Starts at 0 like the other fields, and no value is rejected.
        /// </summary>
        private int dynamicRatio;
        /// <summary>
        /// 动态比例
        /// </summary>
        public int DynamicRatio
        {
            get { return dynamicRatio; }
            set { dynamicRatio = value;
                OnPropertyChanged(nameof(DynamicRatio));
            }
        }


        #endregion




    }
}
