/*
 * The reverb settings: volume and phase, direct sound and its phase, pre-delay and reverb time.
 */
namespace BlankApp.Models
{
    /// <summary>
    /// Each setter stores the value and then raises OnPropertyChanged with that property's own
    /// name. It does this on every assignment, even one that repeats the current value. No setter
    /// checks a range, so any int, including a negative one, is kept exactly as given.
    /// </summary>
    public class ReverbModel : BaseModel
    {
        private int reverbVolume;
        public int ReverbVolume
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

        private int reverbDirectSound;
        public int ReverbDirectSound
        {
            get { return reverbDirectSound; }
            set { reverbDirectSound = value;
                OnPropertyChanged(nameof(ReverbDirectSound));
            }
        }

        /// <summary>
        /// The direct-sound phase is kept apart from ReverbPhase, so setting one never changes the
        /// other.
        /// </summary>
        private int reverbDirectSoundPhase;
        public int ReverbDirectSoundPhase
        {
            get { return reverbDirectSoundPhase; }
            set { reverbDirectSoundPhase = value;
                OnPropertyChanged(nameof(ReverbDirectSoundPhase));
            }
        }

        private int reverbPreDelay;
        public int ReverbPreDelay
        {
            get { return reverbPreDelay; }
            set { reverbPreDelay = value;
                OnPropertyChanged(nameof(ReverbPreDelay));
            }
        }

        /// <summary>
        /// The reverb time is stored as the plain int it is given; no unit conversion happens in
        /// this class.
        /// </summary>
        private int reverbTime;
        public int ReverbTime
        {
            get { return reverbTime; }
            set { reverbTime = value;
                OnPropertyChanged(nameof(ReverbTime));
            }
        }
    }
}
