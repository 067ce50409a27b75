/*
 * Holds the microphone input settings: input gain, howling-suppression bits, noise-gate threshold,
 * attack and release, limiter level, times and ratio, and a stereo-sync flag. Every setter stores
 * the value and then raises a change event under the nameof the property. Field types differ and
 * nothing converts between them: the gain and the gate release are doubles, the limiter times and
 * ratio are ushorts, and the rest are ints.
 */
using BlankApp.Attribute;

namespace BlankApp.Models
{
    public class MicrophoneModel : BaseModel
    {
        #region 话筒输入增益 默认0dB
        /// <summary>
        /// A double, so fractional values are kept as given.
        /// </summary>
        private double micInputGain;
        /// <summary>
        /// 话筒输入增益
        /// </summary>
        public double MicInputGain
        {
            get { return micInputGain; }
            set 
            { 
                micInputGain = value;
                OnPropertyChanged(nameof(MicInputGain));
            }
        }
        #endregion
        #region 啸叫抑制
        /// <summary>
        /// Per the comment only the low bits carry meaning, but the full int is stored and nothing
        /// masks off the higher bits. Callers must set and test the bits themselves; for example,
        /// value &amp; 3 reads bits 0–1.
        /// </summary>
        private int howlingSuppression;
        /// <summary>
        /// 啸叫抑制 Bit7-2未使用；Bit0-1secret mute on/off
        /// </summary>
        public int HowlingSuppression
        {
            get { return howlingSuppression; }
            set { howlingSuppression = value;
                OnPropertyChanged(nameof(HowlingSuppression));
            }
        }


        #endregion

        #region 噪声门阈值电平
        private int noiseGateThresholdLevel;
        /// <summary>
        /// 噪声门阈值电平 
        /// </summary>
        public int NoiseGateThresholdLevel
        {
            get { return noiseGateThresholdLevel; }
            set 
            {
                noiseGateThresholdLevel = value;
                OnPropertyChanged(nameof(NoiseGateThresholdLevel));
            }
        }

        #endregion

        #region 噪声门启动时间
        private int noiseGateAttackTime;
        /// <summary>
        /// 噪声门启动时间
        /// </summary>
        public int NoiseGateAttackTime
        {
            get { return noiseGateAttackTime; }
            set { noiseGateAttackTime = value;
                OnPropertyChanged(nameof(NoiseGateAttackTime));
            }
        }


        #endregion

        #region 噪声门释放时间
        /// <summary>
        /// This is a double while the attack time is an int, so the release can hold fractions that
        /// the attack cannot.
        /// </summary>
        private double noiseGateReleaseTime;
        /// <summary>
        /// 噪声门释放时间
        /// </summary>
        public double NoiseGateReleaseTime
        {
            get { return noiseGateReleaseTime; }
            set { noiseGateReleaseTime = value;
                OnPropertyChanged(nameof(NoiseGateReleaseTime));
            }
        }
        #endregion

        #region 限幅器启动电平
        /// <summary>
        /// A signed int, unlike the ushort limiter fields below, so a negative level can be stored.
        /// </summary>
        private int limiterStartupLevel;
        /// <summary>
        /// 限幅器开启电平STARTUPLEVEL
        /// </summary>
        public int LimiterStartupLevel
        {
            get { return limiterStartupLevel; }
            set { limiterStartupLevel = value;
                OnPropertyChanged(nameof(LimiterStartupLevel));
            }
        }
        #endregion
        #region 限幅器开始时间
        /// <summary>
        /// A ushort, so it ranges from 0 to 65535 and defaults to 0. A negative value can only
        /// arrive through an explicit cast, which wraps.
        /// </summary>
        private ushort limiterstartTime;
        /// <summary>
        /// 限幅器开始时间
        /// </summary>
        public ushort LimiterStartTime
        {
            get { return limiterstartTime; }
            set { limiterstartTime = value;
                OnPropertyChanged(nameof(LimiterStartTime));
            }
        }
        #endregion
        #region 限幅器释放时间
        private ushort limiterrealseTime;
        /// <summary>
        /// 限幅器释放时间
        /// </summary>
        public ushort LimiterRealseTime
        {
            get { return limiterrealseTime; }
            set { limiterrealseTime = value;
                OnPropertyChanged(nameof(LimiterRealseTime));
            }
        }
        #endregion
        #region 限幅器压缩比
        private ushort limitercompressionRatio;
        /// <summary>
        /// 限幅器压缩比
        /// </summary>
        public ushort LimiterCompressionRatio
        {
            get { return limitercompressionRatio; }
            set { limitercompressionRatio = value;
                OnPropertyChanged(nameof(LimiterCompressionRatio));
            }
        }

        #endregion
        #region 话筒立体声同步标志
        /// <summary>
        /// This is the only property declared in this class that carries DoNotCopy.
        /// </summary>
        private int micStereoSync;
        /// <summary>
        /// 话筒立体声同步标志
        /// </summary>
        [DoNotCopy]
        public int MicStereoSync
        {
            get { return micStereoSync; }
            set { micStereoSync = value;
                OnPropertyChanged(nameof(MicStereoSync));
            }
        }
        #endregion

    }
}
