/*
 * Models one equalizer band: frequency, Q, S, gain and a PEQ_T value. Each is stored as a float or
 * int and announced through a change event. Nothing clamps the values.
 */
using System;

namespace BlankApp.Models
{
    /// <summary>
    /// 均衡频率增益及Q值参数
    /// </summary>
    [Serializable]
    public class GFQModel:BaseModel
    {
        #region
        /// <summary>
        /// Starts at 0, below the documented 20.0 lower bound, so a band reads as out of range
        /// until a frequency is assigned.
        /// </summary>
        private float freq;
        /// <summary>
        /// 频率(20.0-20200.0)
        /// </summary>
        public float Freq
        {
            get { return freq; }
            set { freq = value;
                OnPropertyChanged("Freq");
            }
        }
        #endregion

        #region 带宽
        /// <summary>
        /// Q and S both start at 0.1, so a fresh band never holds a zero for either.
        /// </summary>
        private float qValue = 0.1f;
        /// <summary>
        /// 带宽(当类型为带通或带阻时)
        /// </summary>
        public float QValue
        {
            get { return qValue; }
            set 
            {
                qValue = value;
                OnPropertyChanged("QValue");
            }
        }
        #endregion

        #region S
        private float sValue = 0.1f;
        /// <summary>
        /// S值(低架或高架时有效)
        /// </summary>
        public float SValue
        {
            get { return sValue; }
            set 
            {
                sValue = value;
                OnPropertyChanged("SValue");
            }
        }
        #endregion

        #region 增益
        /// <summary>
        /// Starts at 0, and negative values are stored as given.
        /// </summary>
        private float gain;
        /// <summary>
        /// 增益
        /// </summary>
        public float Gain
        {
            get { return gain; }
            set { gain = value;
                OnPropertyChanged("Gain");
            }
        }
        #endregion

        #region p缓存
        /// <summary>
        /// Starts at 1 rather than 0, and any int is accepted.
        /// </summary>
        private int pEQ_T = 1;
        /// <summary>
        /// pEQ缓存
        /// </summary>
        public int PEQ_T
        {
            get { return pEQ_T; }
            set 
            {
                pEQ_T = value;
                OnPropertyChanged("PEQ_T");
            }

        }
        #endregion

    }
}
