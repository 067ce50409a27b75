/*
 * Holds the noise-gate settings: a reduction level, a bypass switch, a start level, and start and
 * release times. Each raises a change event when set.
 */
using System;

namespace BlankApp.Models
{
    [Serializable]
    public class NoiseGatingModel:BaseModel
    {
        #region 降噪电平
        /// <summary>
        /// This is the only field in this class with a non-zero default, so a new instance starts
        /// at 8, not 0.
        /// </summary>
        private int noiseGatingVol = 8;
        /// <summary>
        /// 降噪电平
        /// </summary>
        public int NoiseGatingVol
        {
            get { return noiseGatingVol; }
            set { noiseGatingVol = value;
                OnPropertyChanged(nameof(NoiseGatingVol));
            }
        }
        #endregion

        #region 旁路
        /// <summary>
        /// A bool here, whereas the dynamic-equalization on/off flag is an int.
        /// </summary>
        private bool byPass;
        /// <summary>
        /// 开启旁路
        /// </summary>
        public bool ByPass
        {
            get { return byPass; }
            set { byPass = value;
                OnPropertyChanged(nameof(ByPass));
            }
        }

        #endregion

        #region 启动电平
        /// <summary>
        /// A float, so fractional start levels are kept. It starts at 0.
        /// </summary>
        private float startLevelVal ;
        /// <summary>
        /// 启动电平
        /// </summary>
        public float StartLevelVal
        {
            get { return startLevelVal; }
            set { startLevelVal = value;
                OnPropertyChanged(nameof(StartLevelVal));
            }
        }


        #endregion

        #region 开始时间
        /// <summary>
        /// The start and release times are ints that start at 0 and accept any value, including
        /// negatives.
        /// </summary>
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

    }
}
