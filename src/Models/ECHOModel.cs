/*
 * Holds the echo settings: volume, phase, direct-sound level and phase, pre-delay, delay time and
 * repeat count, plus a separate pre-delay and delay for the right channel. Every field is an int
 * that starts at 0 and raises a change event when set. No range is enforced.
 */
namespace BlankApp.Models
{
    public class ECHOModel : BaseModel
    {
        #region 音量
        private int echoVolume;
        /// <summary>
        /// 回声音量
        /// </summary>
        public int EchoVolume
        {
            get { return echoVolume; }
            set { echoVolume = value;
                OnPropertyChanged(nameof(EchoVolume));
            }
        }
        #endregion
        #region 回声相位
        /// <summary>
        /// The phase is an int, not a bool, so nothing limits it to two states.
        /// </summary>
        private int echoPhase;

        public int EchoPhase
        {
            get { return echoPhase; }
            set { echoPhase = value;
                OnPropertyChanged(nameof(EchoPhase));
            }
        }

        #endregion  

        #region 回声直达声
        /// <summary>
        /// Direct sound has its own level and phase, independent of the echo volume and echo phase
        /// above.
        /// </summary>
        private int echoDirectSound;

        public int EchoDirectSound
        {
            get { return echoDirectSound; }
            set { echoDirectSound = value;
                OnPropertyChanged(nameof(EchoDirectSound));
            }
        }
        #endregion
        #region 回声直达声相位
        private int echoDirectSoundPhase;

        public int EchoDirectSoundPhase
        {
            get { return echoDirectSoundPhase; }
            set { echoDirectSoundPhase = value;
                OnPropertyChanged(nameof(EchoDirectSoundPhase));
            }
        }
        #endregion
        #region 回声预延时
        /// <summary>
        /// Pre-delay and delay time are separate values. Nothing here keeps the pre-delay shorter
        /// than the delay or relates either one to the right-channel values below.
        /// </summary>
        private int echoPreDelay;
        /// <summary>
        /// 回声预延时
        /// </summary>
        public int EchoPreDelay
        {
            get { return echoPreDelay; }
            set { echoPreDelay = value;
                OnPropertyChanged(nameof(EchoPreDelay));
            }
        }

        #endregion

        #region 回声延时
        private int echoDelayTime;
        /// <summary>
        /// 回声延时
        /// </summary>
        public int EchoDelayTime
        {
            get { return echoDelayTime; }
            set { echoDelayTime = value;
                OnPropertyChanged(nameof(EchoDelayTime));
            }
        }

        #endregion

        #region 回声重复次数
        /// <summary>
        /// Starts at 0 and accepts any int, including a negative one.
        /// </summary>
        private int echoRepeatRatio;
        /// <summary>
        /// 回声重复次数
        /// </summary>
        public int EchoRepeatRatio
        {
            get { return echoRepeatRatio; }
            set { echoRepeatRatio = value;
                OnPropertyChanged(nameof(EchoRepeatRatio));
            }
        }

        #endregion

        #region 右声道预延时
        /// <summary>
        /// The right-channel timing sits beside EchoPreDelay and EchoDelayTime rather than
        /// replacing them, so changing one pair leaves the other as it was.
        /// </summary>
        private int rightChannelPreDelay;
        /// <summary>
        /// 右声道预延时
        /// </summary>
        public int RightChannelPreDelay
        {
            get { return rightChannelPreDelay; }
            set { rightChannelPreDelay = value;
                OnPropertyChanged(nameof(RightChannelPreDelay));
            }
        }
        #endregion
        #region 右声道延时
        private int rightChannelDelay;

        public int RightChannelDelay
        {
            get { return rightChannelDelay; }
            set { rightChannelDelay = value;
                OnPropertyChanged(nameof(RightChannelDelay));
            }
        }
        #endregion
    }
}
