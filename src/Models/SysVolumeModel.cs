/*
 * The system volumes (VolumeSettings block, 11 words in order): the current, maximum and start-up
 * volume of microphone, music and sound effects, whether modes keep their own volumes, and mute.
 */
namespace BlankApp.Models
{
    /// <summary>
    /// Each setter stores the word and raises OnPropertyChanged with that property's name on every
    /// assignment, including an unchanged value. No setter compares a volume with its maximum, so
    /// MicrophoneVolume can hold a larger number than MicrophoneMaxVolume, and the start-up volumes
    /// are not limited either.
    /// </summary>
    public class SysVolumeModel : BaseModel
    {
        /// <summary>
        /// Every field here is a ushort, so each holds an unsigned 16-bit word from 0 to 65535, and
        /// a negative value cannot be stored.
        /// </summary>
        private ushort microphoneVolume;
        public ushort MicrophoneVolume
        {
            get { return microphoneVolume; }
            set { microphoneVolume = value;
                OnPropertyChanged(nameof(MicrophoneVolume));
            }
        }

        private ushort musicVolume;
        public ushort MusicVolume
        {
            get { return musicVolume; }
            set { musicVolume = value;
                OnPropertyChanged(nameof(MusicVolume));
            }
        }

        private ushort soundEffectVolume;
        public ushort SoundEffectVolume
        {
            get { return soundEffectVolume; }
            set { soundEffectVolume = value;
                OnPropertyChanged(nameof(SoundEffectVolume));
            }
        }

        /// <summary>
        /// The three maxima are declared in the same order as the current volumes above:
        /// microphone, music, then sound effect.
        /// </summary>
        private ushort microphoneMaxVolume;
        public ushort MicrophoneMaxVolume
        {
            get { return microphoneMaxVolume; }
            set { microphoneMaxVolume = value;
                OnPropertyChanged(nameof(MicrophoneMaxVolume));
            }
        }

        private ushort musicMaxVolume;
        public ushort MusicMaxVolume
        {
            get { return musicMaxVolume; }
            set { musicMaxVolume = value;
                OnPropertyChanged(nameof(MusicMaxVolume));
            }
        }

        private ushort soundEffectMaxVolume;
        public ushort SoundEffectMaxVolume
        {
            get { return soundEffectMaxVolume; }
            set { soundEffectMaxVolume = value;
                OnPropertyChanged(nameof(SoundEffectMaxVolume));
            }
        }

        /// <summary>
        /// The start-up volumes follow the same microphone, music, sound-effect order.
        /// </summary>
        private ushort microphoneStartupVolume;
        public ushort MicrophoneStartupVolume
        {
            get { return microphoneStartupVolume; }
            set { microphoneStartupVolume = value;
                OnPropertyChanged(nameof(MicrophoneStartupVolume));
            }
        }

        private ushort musicStartupVolume;
        public ushort MusicStartupVolume
        {
            get { return musicStartupVolume; }
            set { musicStartupVolume = value;
                OnPropertyChanged(nameof(MusicStartupVolume));
            }
        }

        private ushort soundEffectStartupVolume;
        public ushort SoundEffectStartupVolume
        {
            get { return soundEffectStartupVolume; }
            set { soundEffectStartupVolume = value;
                OnPropertyChanged(nameof(SoundEffectStartupVolume));
            }
        }

        /// <summary>
        /// 0 while every mode shares the volumes.
        /// </summary>
        private ushort modeVolumeIndependent;
        /// <summary>
        /// The flag is a ushort word, not a bool. Only 0 has a stated meaning, and any other value
        /// is stored unchanged.
        /// </summary>
        public ushort ModeVolumeIndependent
        {
            get { return modeVolumeIndependent; }
            set { modeVolumeIndependent = value;
                OnPropertyChanged(nameof(ModeVolumeIndependent));
            }
        }

        private ushort mute;
        /// <summary>
        /// Mute is also a raw ushort word, not a bool, and the setter stores whatever number it is
        /// given.
        /// </summary>
        public ushort Mute
        {
            get { return mute; }
            set { mute = value;
                OnPropertyChanged(nameof(Mute));
            }
        }
    }
}
