/*
 * Holds the music-path settings: input gains and levels for the digital, optical, Bluetooth and
 * USB sources, the pitch shift and its switch, stereo-sync and bypass flags, mode selectors, the
 * input choice, and the high-pass filter on the route to the main output. Flags and selectors are
 * ints rather than bools or enums, so any integer is stored. Only AutoOrManual and
 * MusicInputChoice start at 1; everything else starts at 0. Each setter stores the value and then
 * raises a change event named with nameof.
 */
using System;

namespace BlankApp.Models
{
    [Serializable]
    public class MusicModel : BaseModel
    {
        #region 音乐增益 默认0dB
        /// <summary>
        /// InputGain and MusicInputGain are two independent doubles, and setting one never updates
        /// the other.
        /// </summary>
        private double inputGain;
        /// <summary>
        /// 音乐输入通道数字增益
        /// </summary>
        public double InputGain
        {
            get { return inputGain; }
            set { 
                inputGain = value;
                OnPropertyChanged(nameof(InputGain));
            }
        }

        #endregion

        #region 移频开关 默认关
        /// <summary>
        /// The switch and the shift amount are separate fields, so PitchShift keeps its value while
        /// the switch is off.
        /// </summary>
        private int pitchShiftOnOff;
        /// <summary>
        /// 移频开关
        /// </summary>
        public int PitchShiftOnOff
        {
            get { return pitchShiftOnOff; }
            set { pitchShiftOnOff = value;
                OnPropertyChanged(nameof(PitchShiftOnOff));
            }
        }
        #endregion


        #region 光纤输入电平 默认0dB
        /// <summary>
        /// A double starting at 0, so fractional levels are kept as given.
        /// </summary>
        private double opticalFiberVolume;
        /// <summary>
        /// 光纤输入电平
        /// </summary>
        public double OpticalFiberVolume
        {
            get { return opticalFiberVolume; }
            set 
            {
                opticalFiberVolume = value;
                OnPropertyChanged(nameof(OpticalFiberVolume));
            }
        }
        #endregion


        #region 移频 默认0
        /// <summary>
        /// A signed int starting at 0, so downward shifts can be stored as negatives.
        /// </summary>
        private int pitchShift;
        public int PitchShift
        {
            get { return pitchShift; }
            set { pitchShift = value;
                OnPropertyChanged(nameof(PitchShift));
            }
        }

        #endregion

        #region 音乐立体声同步标志
        /// <summary>
        /// This is one of three stereo-sync flags (music, main output and surround), and all three
        /// are stored independently.
        /// </summary>
        private int musicStereoSync;
        /// <summary>
        /// 音乐立体声同步标志
        /// </summary>
        public int MusicStereoSync
        {
            get { return musicStereoSync; }
            set 
            {
                musicStereoSync = value;
                OnPropertyChanged(nameof(MusicStereoSync));
            }
        }
        #endregion



        #region 音乐bypassflag
        /// <summary>
        /// An int flag starting at 0. Nothing restricts it to 0 or 1.
        /// </summary>
        private int musicBypass;
        /// <summary>
        /// 音乐bypassflag
        /// </summary>
        public int MusicBypass
        {
            get { return musicBypass; }
            set { musicBypass = value;
                OnPropertyChanged(nameof(MusicBypass));
            }
        }
        #endregion
        #region 音乐自动手动模式
        /// <summary>
        /// Starts at 1 rather than 0, so a new instance reports the non-zero mode.
        /// </summary>
        private int autoOrManual=1;
        /// <summary>
        /// 音乐自动手动模式
        /// </summary>
        public int AutoOrManual
        {
            get { return autoOrManual; }
            set 
            {
                autoOrManual = value;
                OnPropertyChanged(nameof(AutoOrManual));
            }
        }
        #endregion


        #region 音乐数字演唱//演舞模式
        /// <summary>
        /// An int starting at 0. No check ties it to AutoOrManual.
        /// </summary>
        private int singingOrDancingMode ;
        /// <summary>
        /// 音乐数字演唱//演舞模式
        /// </summary>
        public int SingingOrDancingMode
        {
            get { return singingOrDancingMode; }
            set { singingOrDancingMode = value;
                OnPropertyChanged(nameof(SingingOrDancingMode));
            }
        }
        #endregion

        #region 音乐调节增益
        private double musicInputGain;
        /// <summary>
        /// 音乐调节增益
        /// </summary>
        public double MusicInputGain
        {
            get { return musicInputGain; }
            set { musicInputGain = value;
                OnPropertyChanged(nameof(MusicInputGain));
            }
        }
        #endregion
        #region 音乐输入选择

        /// <summary>
        /// Also starts at 1, so the first non-zero choice is the one selected on a new instance.
        /// </summary>
        private int musicInputChoice=1;
        /// <summary>
        /// 音乐输入选择
        /// </summary>
        public int MusicInputChoice
        {
            get { return musicInputChoice; }
            set 
            {
                musicInputChoice = value;
                OnPropertyChanged(nameof(MusicInputChoice));
            }
        }


        #endregion
        #region 音乐到主输出立体声标志
        private int mainOutputStereoSync  ;
        /// <summary>
        /// 音乐到主输出立体声标志
        /// </summary>
        public int MainOutputStereoSync
        {
            get { return mainOutputStereoSync; }
            set { mainOutputStereoSync = value;
                OnPropertyChanged(nameof(MainOutputStereoSync));
            }
        }
        #endregion

        #region 音乐到环绕声立体声标志
        private int surroundSoundStereoSync  ;
        /// <summary>
        /// 音乐到环绕声立体声标志
        /// </summary>
        public int SurroundSoundStereoSync
        {
            get { return surroundSoundStereoSync; }
            set { surroundSoundStereoSync = value;
                OnPropertyChanged(nameof(SurroundSoundStereoSync));
            }
        }


        #endregion
        #region 音乐到主输出高通滤波器类型
        /// <summary>
        /// A ushort filter type starting at 0. It is paired with the float cutoff below, which also
        /// stays at 0 until assigned.
        /// </summary>
        private ushort musictoMainOutputHigh_PassType;
        /// <summary>
        /// 音乐到主输出高通滤波器类型
        /// </summary>
        public ushort MusictoMainOutputHigh_PassType
        {
            get { return musictoMainOutputHigh_PassType; }
            set { musictoMainOutputHigh_PassType = value;
                OnPropertyChanged(nameof(MusictoMainOutputHigh_PassType));
            }
        }
        #endregion
        #region 音乐到主输出高通滤波器截止频率
        private float musictoMainOutputHigh_PassCutoffFrequency;
        /// <summary>
        /// 音乐到主输出高通滤波器截止频率
        /// </summary>
        public float MusictoMainOutputHigh_PassCutoffFrequency
        {
            get { return musictoMainOutputHigh_PassCutoffFrequency; }
            set { musictoMainOutputHigh_PassCutoffFrequency = value;
                OnPropertyChanged(nameof(MusictoMainOutputHigh_PassCutoffFrequency));
            }
        }
        #endregion

        #region 蓝牙输入电平
        /// <summary>
        /// The Bluetooth and USB levels are doubles like the optical level, and each is independent
        /// of the input gains above.
        /// </summary>
        private double bluetoothInputVolume;
        /// <summary>
        /// 蓝牙输入电平
        /// </summary>
        public double BluetoothInputVolume
        {
            get { return bluetoothInputVolume; }
            set 
            {
                bluetoothInputVolume = value;
                OnPropertyChanged(nameof(BluetoothInputVolume));
            }
        }
        #endregion

        #region USB输入电平
        /// <summary>
        /// Backing field for the property spelled USBtoothInputVolume. The notified name is that
        /// property name, so bindings must use it exactly as spelled.
        /// </summary>
        private double _USBtoothInputVolume;
        /// <summary>
        /// USB输入电平
        /// </summary>
        public double USBtoothInputVolume
        {
            get { return _USBtoothInputVolume; }
            set 
            {
                _USBtoothInputVolume = value;
                OnPropertyChanged(nameof(USBtoothInputVolume));
            }
        }

        #endregion
    }

}
