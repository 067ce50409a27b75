/*
 * One output channel's mix and dynamics, as decoded from its block (GlobalParameter.DataOutPutInit):
 * the volume and phase of each source mixed into it, mute, delay and limiter. The karaoke/dance mode
 * and the L/R link are the output page's own state, set from MusicParameters, so copying a stored
 * slot leaves them alone. The raw words the device holds are ushort; phases and modes are small ints.
 */
using BlankApp.Attribute;

namespace BlankApp.Models
{
    public class OutPutModel : BaseModel
    {
        private ushort musicVolume;
        public ushort MusicVolume
        {
            get { return musicVolume; }
            set { musicVolume = value;
                OnPropertyChanged(nameof(MusicVolume));
            }
        }

        private int musicPhase;
        public int MusicPhase
        {
            get { return musicPhase; }
            set { musicPhase = value;
                OnPropertyChanged(nameof(MusicPhase));
            }
        }

        private ushort directSoundVolume;
        public ushort DirectSoundVolume
        {
            get { return directSoundVolume; }
            set { directSoundVolume = value;
                OnPropertyChanged(nameof(DirectSoundVolume));
            }
        }

        private int directSoundPhase;
        public int DirectSoundPhase
        {
            get { return directSoundPhase; }
            set { directSoundPhase = value;
                OnPropertyChanged(nameof(DirectSoundPhase));
            }
        }

        private ushort echoAVolume;
        public ushort EchoAVolume
        {
            get { return echoAVolume; }
            set { echoAVolume = value;
                OnPropertyChanged(nameof(EchoAVolume));
            }
        }

        private int echoAPhase;
        public int EchoAPhase
        {
            get { return echoAPhase; }
            set { echoAPhase = value;
                OnPropertyChanged(nameof(EchoAPhase));
            }
        }

        private ushort echoBVolume;
        public ushort EchoBVolume
        {
            get { return echoBVolume; }
            set { echoBVolume = value;
                OnPropertyChanged(nameof(EchoBVolume));
            }
        }

        private int echoBPhase;
        public int EchoBPhase
        {
            get { return echoBPhase; }
            set { echoBPhase = value;
                OnPropertyChanged(nameof(EchoBPhase));
            }
        }

        private ushort reverbVolume;
        public ushort ReverbVolume
        {
            get { return reverbVolume; }
            set { reverbVolume = value;
                OnPropertyChanged(nameof(ReverbVolume));
            }
        }

        private int reverbPhase;
        public int ReverbPhase
        {
            get { return reverbPhase; }
            set { reverbPhase = value;
                OnPropertyChanged(nameof(ReverbPhase));
            }
        }

        /// <summary>
        /// Left mute word of the recording/scoring block.
        /// </summary>
        private ushort lMute;
        public ushort LMute
        {
            get { return lMute; }
            set { lMute = value;
                OnPropertyChanged(nameof(LMute));
            }
        }

        /// <summary>
        /// Right mute word of the recording/scoring block.
        /// </summary>
        private ushort rMute;
        public ushort RMute
        {
            get { return rMute; }
            set { rMute = value;
                OnPropertyChanged(nameof(RMute));
            }
        }

        private ushort mute;
        public ushort Mute
        {
            get { return mute; }
            set { mute = value;
                OnPropertyChanged(nameof(Mute));
            }
        }

        /// <summary>
        /// Delay in ms, one decimal (the device keeps tenths).
        /// </summary>
        private double delay;
        public double Delay
        {
            get { return delay; }
            set { delay = value;
                OnPropertyChanged(nameof(Delay));
            }
        }

        /// <summary>
        /// Limiter threshold; the device word less 14.
        /// </summary>
        private int limiterStartupLevel;
        public int LimiterStartupLevel
        {
            get { return limiterStartupLevel; }
            set { limiterStartupLevel = value;
                OnPropertyChanged(nameof(LimiterStartupLevel));
            }
        }

        private ushort limiterStartTime;
        public ushort LimiterStartTime
        {
            get { return limiterStartTime; }
            set { limiterStartTime = value;
                OnPropertyChanged(nameof(LimiterStartTime));
            }
        }

        private ushort limiterRealseTime;
        public ushort LimiterRealseTime
        {
            get { return limiterRealseTime; }
            set { limiterRealseTime = value;
                OnPropertyChanged(nameof(LimiterRealseTime));
            }
        }

        private ushort limiterCompressionRatio;
        public ushort LimiterCompressionRatio
        {
            get { return limiterCompressionRatio; }
            set { limiterCompressionRatio = value;
                OnPropertyChanged(nameof(LimiterCompressionRatio));
            }
        }

        /// <summary>
        /// 0 karaoke, 1 dance.
        /// </summary>
        private int outPutMode;
        [DoNotCopy]
        public int OutPutMode
        {
            get { return outPutMode; }
            set { outPutMode = value;
                OnPropertyChanged(nameof(OutPutMode));
            }
        }

        /// <summary>
        /// 1 while the L/R pair is linked.
        /// </summary>
        private int outPutStereoSync;
        [DoNotCopy]
        public int OutPutStereoSync
        {
            get { return outPutStereoSync; }
            set { outPutStereoSync = value;
                OnPropertyChanged(nameof(OutPutStereoSync));
            }
        }
    }
}
