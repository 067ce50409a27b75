/*
 * Holds the adjustable boost limits for the low, mid and high bands of both the music path and the
 * microphone path, plus one shared step size. Each band has a positive ceiling and a negative
 * floor, which gives six pairs that all start at +6 and -6, so a fresh instance allows a symmetric
 * 12-unit swing per band. Setters store values as given and raise a change event. Nothing here
 * clamps the values, checks that a floor stays below its ceiling, or keeps the music and
 * microphone limits in step, so whatever assigns them has to.
 */
namespace BlankApp.Models
{
    public class BassMidHighBoostModel:BaseModel
    {
        #region 私有属性
        
        /// <summary>
        /// 音乐低频信号最大增益
        /// </summary>
        private double musicLowBoostMaxGain=6;
        /// <summary>
        /// 音乐低频信号最大衰减
        /// </summary>
        private double musicLowBoostMaxAttenuation=-6;
        /// <summary>
        /// 音乐中频信号最大增益
        /// </summary>
        private double musicMidBoostMaxGain = 6;
        /// <summary>
        /// 音乐中频信号最大衰减
        /// </summary>
        private double musicMidBoostMaxAttenuation = -6;
        /// <summary>
        /// 音乐高频信号最大增益
        /// </summary>
        private double musicHighBoostMaxGain = 6;
        /// <summary>
        /// 音乐高频信号最大衰减
        /// </summary>
        private double musicHighBoostMaxAttenuation = -6;
        /// <summary>
        /// 麦克风低频信号最大增益
        /// </summary>
        private double micLowBoostMaxGain = 6;
        /// <summary>
        /// 麦克风低频信号最大衰减
        /// </summary>
        private double micLowBoostMaxAttenuation = -6;
        /// <summary>
        /// 麦克风中频信号最大增益
        /// </summary>
        private double micMidBoostMaxGain = 6;
        /// <summary>
        /// 麦克风中频信号最大衰减
        /// </summary>
        private double micMidBoostMaxAttenuation = -6;
        /// <summary>
        /// 麦克风高频信号最大增益
        /// </summary>
        private double micHighBoostMaxGain = 6;
        /// <summary>
        /// 麦克风高频信号最大衰减
        /// </summary>
        private double micHighBoostMaxAttenuation = -6;
     
        /// <summary>
        /// 步进值
        /// </summary>
        private ushort gainStep;
        #endregion
        #region 获取或设置属性
        /// <summary>
        /// 步进值
        /// </summary>
        public ushort GainStep
        {
            // GainStep is a ushort, so it starts at 0 and cannot hold a negative value. An
            // explicit cast from a negative or larger int wraps in an unchecked context; for
            // example, (ushort)-1 gives 65535.
            get { return gainStep; }
            set 
            {
                // The event is raised with nameof, so renaming the property keeps the notified
                // name in step with it.
                gainStep = value;
                OnPropertyChanged(nameof(GainStep));
            }
        }
       
        /// <summary>
        /// 音乐低频信号最大增益
        /// </summary>
        public double MusicLowBoostMaxGain
        {
            get
            {
                // With the floor at -6, a new instance gives the low music band a default range of
                // -6 to +6.
                return musicLowBoostMaxGain;
            }
            set
            {
                // A ceiling below the current floor is accepted as is; both properties simply
                // report whatever was last stored.
                musicLowBoostMaxGain = value;
                OnPropertyChanged(nameof(MusicLowBoostMaxGain));
            }
        }
        /// <summary>
        /// 音乐低频信号最大衰减
        /// </summary>
        public double MusicLowBoostMaxAttenuation
        {
            get
            {
                return musicLowBoostMaxAttenuation;
            }
            set
            {
                // The floor is kept as a signed value rather than a magnitude, so a 6-unit cut is
                // stored as -6. Any value is accepted here, including a positive one, so the sign
                // convention rests with the caller.
                musicLowBoostMaxAttenuation = value;
                OnPropertyChanged(nameof(MusicLowBoostMaxAttenuation));
            }
        }
        /// <summary>
        /// 音乐中频信号最大增益
        /// </summary>
        public double MusicMidBoostMaxGain
        {
            get
            {
                return musicMidBoostMaxGain;
            }
            set
            {
                musicMidBoostMaxGain = value;
                OnPropertyChanged(nameof(MusicMidBoostMaxGain));
            }
        }
        /// <summary>
        /// 音乐中频信号最大衰减
        /// </summary>
        public double MusicMidBoostMaxAttenuation
        {
            get
            {
                return musicMidBoostMaxAttenuation;
            }
            set
            {
                musicMidBoostMaxAttenuation = value;
                OnPropertyChanged(nameof(MusicMidBoostMaxAttenuation));
            }
        }
        /// <summary>
        /// 音乐高频信号最大增益
        /// </summary>
        public double MusicHighBoostMaxGain
        {
            get
            {
                return musicHighBoostMaxGain;
            }
            set
            {
                musicHighBoostMaxGain = value;
                OnPropertyChanged(nameof(MusicHighBoostMaxGain));
            }
        }
        /// <summary>
        /// 音乐高频信号最大衰减
        /// </summary>
        public double MusicHighBoostMaxAttenuation
        {
            get
            {
                return musicHighBoostMaxAttenuation;
            }
            set
            {
                musicHighBoostMaxAttenuation = value;
                OnPropertyChanged(nameof(MusicHighBoostMaxAttenuation));
            }
        }

        /// <summary>
        /// 麦克风低频信号最大增益
        /// </summary>
        public double MicLowBoostMaxGain
        {
            get
            {
                return micLowBoostMaxGain;
            }
            set
            {
                // The microphone limits are separate fields from the music ones, so changing a
                // music band leaves the matching microphone band untouched.
                micLowBoostMaxGain = value;
                OnPropertyChanged(nameof(MicLowBoostMaxGain));
            }
        }
        /// <summary>
        /// 麦克风低频信号最大衰减
        /// </summary>
        public double MicLowBoostMaxAttenuation
        {
            get
            {
                return micLowBoostMaxAttenuation;
            }
            set
            {
                micLowBoostMaxAttenuation = value;
                OnPropertyChanged(nameof(MicLowBoostMaxAttenuation));
            }
        }
        /// <summary>
        /// 麦克风中频信号最大增益
        /// </summary>
        public double MicMidBoostMaxGain
        {
            get
            {
                return micMidBoostMaxGain;
            }
            set
            {
                micMidBoostMaxGain = value;
                OnPropertyChanged(nameof(MicMidBoostMaxGain));
            }
        }
        /// <summary>
        /// 麦克风中频信号最大衰减
        /// </summary>
        public double MicMidBoostMaxAttenuation
        {
            get
            {
                return micMidBoostMaxAttenuation;
            }
            set
            {
                micMidBoostMaxAttenuation = value;
                OnPropertyChanged(nameof(MicMidBoostMaxAttenuation));
            }
        }
        /// <summary>
        /// 麦克风高频信号最大增益
        /// </summary>
        public double MicHighBoostMaxGain
        {
            get
            {
                return micHighBoostMaxGain;
            }
            set
            {
                micHighBoostMaxGain = value;
                OnPropertyChanged(nameof(MicHighBoostMaxGain));
            }
        }
        /// <summary>
        /// 麦克风高频信号最大衰减
        /// </summary>
        public double MicHighBoostMaxAttenuation
        {
            get
            {
                return micHighBoostMaxAttenuation;
            }
            set
            {
                // This is the last of the twelve limits. Like the others it has no linked logic,
                // so the six microphone pairs and the six music pairs stay independent values.
                micHighBoostMaxAttenuation = value;
                OnPropertyChanged(nameof(MicHighBoostMaxAttenuation));
            }
        }

        #endregion
    }
}
