/*
 * Holds one shared set of processor settings and converts the raw byte block of each channel in
 * ChannelData into the models the views bind to. The constructor first builds a fixed layout: 26
 * EQ models in AllEQParam, 13 output models, two microphones, two echoes, and the volume and boost
 * models. The decoders depend on these slot numbers and never add entries. DataInit then walks
 * every channel block, reads little-endian 16-bit words at fixed byte offsets, and maps them into
 * those models through ValuesTab tables or linear offsets. Mode files are saved as JSON; loading
 * one replaces the models and then runs GetDataInit, and the FindClosestIndex pair maps a UI value
 * back to its nearest table index.
 */
namespace BlankApp.Common
{
    using BlankApp.Attribute;
    using BlankApp.Enums;
    using BlankApp.helps;
    using BlankApp.Models;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Reflection;
    using System.Text.Json;
    using System.Text.Json.Serialization;
    using System.Windows;

    /// <summary>
    /// The whole object is what SaveDataToJson writes. With System.Text.Json's default options only
    /// public properties go into that file, so public fields such as MachineModel,
    /// PcDownLoadProgres and the frequency arrays are left out. DeepClone does include them,
    /// because it sets IncludeFields.
    /// </summary>
    [Serializable]
    public class GlobalParameter
    {
        public string MachineModel = "VX8";

        #region MainView      
        /// <summary>
        /// These are the twenty starting frequencies for the two 20-point EQs at AllEQParam slots 3
        /// and 4. CreateEQParam reads one entry per point, so the array must hold at least as many
        /// entries as the EQ has points.
        /// </summary>
        public float[] frequencies = new float[]
               {
                 20.5f, 31.9f, 50.6f, 80.3f, 125, 198, 315, 490, 721, 1240, 1920, 3050,
                 4940, 6230, 8160, 9890, 12000, 14500, 17600, 20200
        };
        /// <summary>
        /// These are the fifteen starting frequencies for the music EQs at slots 0 and 1, built
        /// with 15 points each.
        /// </summary>
        public float[] Musicfrequencies = new float[]
         {
                 20.5f, 31.9f, 50.6f, 80.3f, 125, 198, 315, 490, 721, 1240, 1920, 3050,
                 4940, 7550, 12000
         };
        /// <summary>
        /// These three frequencies seed every 3-point EQ: the dynamic EQ at slot 2, recording
        /// scoring at slot 20, and the pair at slots 21 and 22.
        /// </summary>
        public float[] DessOrRecfrequencies = new float[]
         {
                  28.9f,236,4320
         };

        /// <summary>
        /// These seven frequencies seed the 7-point effect EQs at slots 5, 6 and 7, which
        /// DataEchoInit and DataReverbInit fill.
        /// </summary>
        public float[] Effectfrequencies = new float[]
                {
                 20.5f, 51.6f, 135, 354, 926, 2420, 6350
                };

        /// <summary>
        /// These five frequencies seed the three hidden EQs at slots 23 to 25, the last ones the
        /// constructor appends.
        /// </summary>
        public float[] Hidefrequencies = new float[]
                     {
                 20.5f, 75.8f, 292, 1120, 4320
                     };
        /// <summary>
        /// These ten frequencies seed the twelve output EQs at slots 8 to 19.
        /// </summary>
        public float[] Ouputfrequencies = new float[]
                {
                 20.5f, 36.5f, 65, 116, 206, 367, 655, 1170, 2080, 3700
                };
        /// <summary>
        /// Fields and properties marked JsonIgnore are skipped by both SaveDataToJson and
        /// DeepClone. A clone or a deserialized copy therefore starts them at the values the
        /// constructor or field initializer gives.
        /// </summary>
        [JsonIgnore]
        public bool IsLoadMode;


        [JsonIgnore]
        public bool IsLoadHideMode;

        /// <summary>
        /// This public field carries no JsonIgnore, so DeepClone copies it, but SaveDataToJson
        /// leaves it out because the default options skip fields.
        /// </summary>
        public double PcDownLoadProgres;

        [JsonIgnore]
        public bool IsLoadPC;
        [JsonIgnore]
        public int LoadPCNum;

        [JsonIgnore]
        public int CurrentLoadPcNumber;


        [JsonIgnore]
        public bool IsLoadHidePC;

        [JsonIgnore]
        public int IsShowRecordingScoringView;

        [JsonIgnore]
        public int IsShowHiddenView;

        /// <summary>
        /// 启动密码
        /// </summary>
        [JsonIgnore]
        public string PassWord { get; set; }


        [JsonIgnore]
        public int PanelLock { get; set; }
        #endregion
        // 全局唯一实例
        private static GlobalParameter instance;

        // 提供全局访问点的静态属性
        public static GlobalParameter Instance
        {
            // The getter creates the object on first read and returns that same object on every
            // later read. The constructor stays public, so DeepClone and JSON loading produce
            // separate objects that this property never returns.
            get
            {
                if (instance == null)
                {
                    instance = new GlobalParameter();
                }

                return instance;
            }
            
        }
      
        /// <summary>
        /// 通道数据集合 通道对应起始地址，通道对应数据
        /// </summary>
        [JsonIgnore]
        public Dictionary<AudioChannels, List<byte>> ChannelData { get; set; }


        /// <summary>
        /// 当前KTV模式
        /// </summary>
        [JsonIgnore]
        public int CurrentUserMode { get; set; }

        /// <summary>
        /// 当前隐藏模式
        /// </summary>
        [JsonIgnore]
        public int CurrentHideMode { get; set; }


        /// <summary>
        /// 保存的隐藏字符串
        /// </summary>
        [JsonIgnore]
        public string HideModeString { get; set; } = "HIDE_MODE_PASSWORD";

        /// <summary>
        /// 音乐参数信息
        /// </summary>
        public MusicModel MusicParameters { get; set; }


        /// <summary>
        /// 动态均衡参数信息
        /// </summary>
        public ObservableCollection<DynamicEqualizationModel> DynamicEqualizationParameters { get; set; }

        /// <summary>
        /// 话筒参数信息
        /// </summary>
        public ObservableCollection<MicrophoneModel> MicrophoneParameters { get; set; }

        /// <summary>
        /// 音效一信息
        /// </summary>
        public ObservableCollection<ECHOModel> Effect1Parameters { get; set; }

        /// <summary>
        /// 音效二信息
        /// </summary>
        public ObservableCollection<ReverbModel> Effect2Parameters { get; set; }

        /// <summary>
        /// 输出参数信息1-12
        /// </summary>
        public ObservableCollection<OutPutModel> OutPutParameters { get; set; }



        /// <summary>
        /// 记录静时MIC输出
        /// </summary>
        public List<ushort> TempMuteValue { get; set; }


        /// <summary>
        /// 系统音量信息
        /// </summary>
        public SysVolumeModel SysVolumeParameters { get; set; }


        /// <summary>
        /// 系统动态响修复信息
        /// </summary>
        public BassMidHighBoostModel BassMidHighBoostParameters { get; set; }

        /// <summary>
        /// KTV模式列表
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<string> ModeItemSource { get; set; }
        /// <summary>
        /// 隐藏模式列表
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<string> HideModeItemSource { get; set; }

        /// <summary>
        /// 噪声门信息
        /// </summary>
        public ObservableCollection<NoiseGatingModel> NoiseGatings { get; set; }
        /// <summary>
        /// 所有EQ信息
        /// </summary>
        public ObservableCollection<EQModel> AllEQParam { get; set; }


        /// <summary>
        /// 左右声道的指示符
        /// </summary>
        [JsonIgnore]
        public bool LRIndependent
        {
            get { return _LRIndependent; }
            set
            {
                _LRIndependent = value;
            }
        }
        private bool _LRIndependent;


        /// <summary>
        /// 音量1
        /// </summary>
        [JsonIgnore]
        public ushort MusicInputNum
        {
            get { return _MusicInputNum; }
            set
            {
                _MusicInputNum = value;
            }
        }
        private ushort _MusicInputNum;

        /// <summary>
        /// 加载模式数据
        /// </summary>
        public void DataInit()
        {
            // Every decoder reads its bytes from Instance.ChannelData, so each key used below must
            // already be there, or the lookup throws KeyNotFoundException. The decoders write into
            // this object's models, so this is meant to run on Instance itself. Each call fills
            // only its own fixed slots: music goes to EQ slots 0 and 1, dynamic EQ to slot 2, and
            // microphones to slots 3 and 4.
            DataLeftMusicInit();
            DataRightMusicInit();
            DataDynamicEqualizerInit();
            DataMicInit(AudioChannels.MIC1);
            DataMicInit(AudioChannels.MIC2);
            // ECHOA fills echo slot 0 with EQ slot 5, and ECHOB fills echo slot 1 with EQ slot 6.
            DataEchoInit(AudioChannels.ECHOA);
            DataEchoInit(AudioChannels.ECHOB);
            DataReverbInit();
            // The twelve output blocks follow. DataOutPutInit derives both its EQ slot and its
            // output slot from the enum's numeric value, so these members must map onto EQ slots 8
            // to 19 for the indexing to line up.
            DataOutPutInit(AudioChannels.MainOutputLeftKaraoke);
            DataOutPutInit(AudioChannels.MainOutputLeftDance);
            DataOutPutInit(AudioChannels.MainOutputRightKaraoke);
            DataOutPutInit(AudioChannels.MainOutputRightDance);
            DataOutPutInit(AudioChannels.SurroundLeftKaraoke);
            DataOutPutInit(AudioChannels.SurroundLeftDance);
            DataOutPutInit(AudioChannels.SurroundRightKaraoke);
            DataOutPutInit(AudioChannels.SurroundRightDance);
            DataOutPutInit(AudioChannels.CenterKaraoke);
            DataOutPutInit(AudioChannels.CenterDance);
            DataOutPutInit(AudioChannels.SubwooferKaraoke);
            DataOutPutInit(AudioChannels.SubwooferDance);
            // Recording scoring fills output slot 12 and EQ slot 20, the single extras the
            // constructor appends after the twelve outputs.
            DataRecordingScoringInit();
            // The boost block fills the 3-point EQs at slots 21 and 22, plus
            // BassMidHighBoostParameters.
            DataBassMidHighBoostInit();

            // Each hidden channel's EQ slot is its numeric value plus one, so these three must
            // land on slots 23, 24 and 25.
            DataHideInit(AudioChannels.MusicHidden);
            DataHideInit(AudioChannels.MICAHidden);
            DataHideInit(AudioChannels.MICBHidden);
            DataVolInit();
        }

        /// <summary>
        /// 系统音量信息初始化
        /// </summary>
        private void DataVolInit()
        {
            // The volume block is eleven consecutive 16-bit words, low byte first, so it needs at
            // least 22 bytes. For example, bytes 0x2C then 0x01 at offset 0 give 0x012C = 300 for
            // MicrophoneVolume. Every value here is stored raw, with no scaling or offset.
            var dataList = Instance.ChannelData[AudioChannels.SysVolDef99];
            var index = 0;
            ushort value;
            index = 0;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            SysVolumeParameters.MicrophoneVolume = value;
            index = 2;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            SysVolumeParameters.MusicVolume = value;
            index = 4;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            SysVolumeParameters.SoundEffectVolume = value;
            index = 6;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            SysVolumeParameters.MicrophoneMaxVolume = value;
            index = 8;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            SysVolumeParameters.MusicMaxVolume = value;
            index = 10;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            SysVolumeParameters.SoundEffectMaxVolume = value;
            index = 12;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            SysVolumeParameters.MicrophoneStartupVolume = value;
            index = 14;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            SysVolumeParameters.MusicStartupVolume = value;
            index = 16;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            SysVolumeParameters.SoundEffectStartupVolume = value;
            index = 18;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            // ModeVolumeIndependent and Mute are kept as the raw words, not turned into booleans,
            // so any nonzero value passes through unchanged.
            SysVolumeParameters.ModeVolumeIndependent = value;
            index = 20;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            SysVolumeParameters.Mute = value;
        }
        /// <summary>
        /// 隐藏参数初始化
        /// </summary>
        /// <param name="audioChannels"></param>
        public void DataHideInit(AudioChannels audioChannels)
        {

            // The EQ slot is the channel's numeric value plus one, so the hidden channels must
            // resolve to slots 23 to 25, the 5-point EQs built last. Any other value writes into a
            // different EQ or throws ArgumentOutOfRangeException.
            var dataList = Instance.ChannelData[audioChannels];
            var EQNumber = (int)audioChannels + 1;
            var index = 0;
            int value = 0;


            index = 0;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            // Word 0 is the bypass switch, and any nonzero raw value sets ByBass to true.
            AllEQParam[EQNumber].ByBass = value != 0;
            // Five points follow at ten bytes each, starting at offset 2. Each point holds its
            // type, then indexes into FreqTable, EQ_GainTab and EQ_QTab, and a second EQ_QTab
            // index for SValue. Point 4's SValue word sits at offsets 50 and 51, so the block must
            // be at least 52 bytes.
            for (int j = 0; j < 5; j++)
            {
                index = 2 + (j * 10);
                AllEQParam[EQNumber].GFQT[j].PEQ_T = (dataList[index + 1] << 8 | dataList[index]);

                index = 4 + (j * 10);
                value = (dataList[index + 1] << 8 | dataList[index]);
                // The frequency word is an index, not a frequency, and the table entry is divided
                // by 10. An entry of 12500 would give 1250. A raw index past the end of the table
                // throws.
                AllEQParam[EQNumber].GFQT[j].Freq = ValuesTab.FreqTable[value] / 10.0f;//频响
                index = 6 + (j * 10);
                value = (dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQNumber].GFQT[j].Gain = (float)ValuesTab.EQ_GainTab[value];//增益
                index = 8 + (j * 10);
                value = (dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQNumber].GFQT[j].QValue = (float)ValuesTab.EQ_QTab[value];
                index = 10 + (j * 10);
                value = (dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQNumber].GFQT[j].SValue = (float)ValuesTab.EQ_QTab[value];

            }
        }

        /// <summary>
        /// 动态响修复初始化
        /// </summary>
        private void DataBassMidHighBoostInit()
        {
            // The boost block carries two 3-point EQs, one after the other. The first three points
            // go to slot 21 and the next three to slot 22, followed by twelve limit words.
            var dataList = Instance.ChannelData[AudioChannels.BassMidHighBoost];
            var EQLeftMusic = 21;
            var EQRightMusic = EQLeftMusic + 1;
            var index = 0;
            var value = 0;
            index = 0;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            // GainStep keeps the raw word as it is.
            BassMidHighBoostParameters.GainStep = (ushort)value;
            // Left points sit at offsets 2 to 31, ten bytes per point, in the same type,
            // frequency, gain, Q and SValue order as the other decoders.
            for (int j = 0; j < 3; j++)
            {
                index = 2 + (j * 10);
                AllEQParam[EQLeftMusic].GFQT[j].PEQ_T = (dataList[index + 1] << 8 | dataList[index]);

                index = 4 + (j * 10);
                value = (dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQLeftMusic].GFQT[j].Freq = ValuesTab.FreqTable[value] / 10.0f;//频响
                index = 6 + (j * 10);
                value = (dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQLeftMusic].GFQT[j].Gain = (float)ValuesTab.EQ_GainTab[value];//增益
                index = 8 + (j * 10);
                value = (dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQLeftMusic].GFQT[j].QValue = (float)ValuesTab.EQ_QTab[value];
                index = 10 + (j * 10);
                value = (dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQLeftMusic].GFQT[j].SValue = (float)ValuesTab.EQ_QTab[value];

            }

            //右声道
            for (int j = 0; j < 3; j++)
            {
                // Right points continue at offset 32, directly after the left ones, so point j of
                // slot 22 starts at 32 + 10j.
                index = 32 + (j * 10);
                AllEQParam[EQRightMusic].GFQT[j].PEQ_T = (dataList[index + 1] << 8 | dataList[index]);

                index = 34 + (j * 10);
                value = (dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQRightMusic].GFQT[j].Freq = ValuesTab.FreqTable[value] / 10.0f;//频响
                index = 36 + (j * 10);
                value = (dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQRightMusic].GFQT[j].Gain = (float)ValuesTab.EQ_GainTab[value];//增益
                index = 38 + (j * 10);
                value = (dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQRightMusic].GFQT[j].QValue = (float)ValuesTab.EQ_QTab[value];
                index = 40 + (j * 10);
                value = (dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQRightMusic].GFQT[j].SValue = (float)ValuesTab.EQ_QTab[value];

            }

            // Twelve limit words follow from offset 62, and each is mapped by (raw − 120) × 0.2.
            // Raw 120 gives 0, raw 180 gives 12, and raw 60 gives −12. The last word sits at
            // offset 84, so the block needs at least 86 bytes.
            index = 62;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            BassMidHighBoostParameters.MusicLowBoostMaxGain = (value - 120) * 0.2;
            index = 64;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            BassMidHighBoostParameters.MusicLowBoostMaxAttenuation = (value - 120) * 0.2;
            index = 66;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            BassMidHighBoostParameters.MusicMidBoostMaxGain = (value - 120) * 0.2;
            index = 68;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            BassMidHighBoostParameters.MusicMidBoostMaxAttenuation = (value - 120) * 0.2;
            index = 70;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            BassMidHighBoostParameters.MusicHighBoostMaxGain = (value - 120) * 0.2;
            index = 72;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            BassMidHighBoostParameters.MusicHighBoostMaxAttenuation = (value - 120) * 0.2;
            index = 74;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            // The microphone half of the limits starts at offset 74, in the same low, mid, high
            // and gain-then-attenuation order as the music half.
            BassMidHighBoostParameters.MicLowBoostMaxGain = (value - 120) * 0.2;
            index = 76;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            BassMidHighBoostParameters.MicLowBoostMaxAttenuation = (value - 120) * 0.2;
            index = 78;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            BassMidHighBoostParameters.MicMidBoostMaxGain = (value - 120) * 0.2;
            index = 80;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            BassMidHighBoostParameters.MicMidBoostMaxAttenuation = (value - 120) * 0.2;
            index = 82;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            BassMidHighBoostParameters.MicHighBoostMaxGain = (value - 120) * 0.2;
            index = 84;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            BassMidHighBoostParameters.MicHighBoostMaxAttenuation = (value - 120) * 0.2;
        }

        private void DataRecordingScoringInit()
        {
            // This block shares its first ten volume and phase words with an output block. Offsets
            // 20 and 22 then carry separate left and right mute words, where an output block has
            // delay and mute. These are followed by filter words at 24 to 30, bypass at 32, and a
            // 3-point EQ from offset 34.
            var dataList = Instance.ChannelData[AudioChannels.RecordingScoring];

            //音量1
            var switch_num = 12;
            // Output slot 12 and EQ slot 20 are the extras the constructor appends after the
            // twelve regular outputs. This decoder is the only one here that writes them.
            var EQNumber = 20;
            var index = 0;
            ushort value = 0;
            index = 0;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            OutPutParameters[switch_num].MusicVolume = value;
            index = 2;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            OutPutParameters[switch_num].MusicPhase = value;
            index = 4;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            OutPutParameters[switch_num].DirectSoundVolume = value;
            index = 6;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            OutPutParameters[switch_num].DirectSoundPhase = value;
            index = 8;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            OutPutParameters[switch_num].EchoAVolume = value;
            index = 10;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            OutPutParameters[switch_num].EchoAPhase = value;
            index = 12;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            OutPutParameters[switch_num].EchoBVolume = value;
            index = 14;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            OutPutParameters[switch_num].EchoBPhase = value;
            index = 16;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            OutPutParameters[switch_num].ReverbVolume = value;
            index = 18;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            OutPutParameters[switch_num].ReverbPhase = value;
            index = 20;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            // The mute words are stored raw, so any nonzero value passes through as it is.
            OutPutParameters[switch_num].LMute = value;
            index = 22;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            OutPutParameters[switch_num].RMute = value;
            index = 24;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            AllEQParam[EQNumber].LType = value;
            index = 26;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            // The filter cutoff uses the same FreqTable lookup divided by 10 as the EQ points,
            // while the filter type word stays raw.
            AllEQParam[EQNumber].L_VAL = ValuesTab.FreqTable[value] / 10.0f;
            index = 28;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            AllEQParam[EQNumber].HType = value;
            index = 30;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            AllEQParam[EQNumber].H_VAL = ValuesTab.FreqTable[value] / 10.0f;
            index = 32;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            AllEQParam[EQNumber].ByBass = value != 0;
            // Point 2 reads its SValue at offsets 62 and 63, so this block must hold at least 64
            // bytes.
            for (int j = 0; j < 3; j++)
            {
                index = 34 + (j * 10);
                AllEQParam[EQNumber].GFQT[j].PEQ_T = (dataList[index + 1] << 8 | dataList[index]);

                index = 36 + (j * 10);
                value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQNumber].GFQT[j].Freq = ValuesTab.FreqTable[value] / 10.0f;//频响
                index = 38 + (j * 10);
                value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQNumber].GFQT[j].Gain = (float)ValuesTab.EQ_GainTab[value];//增益
                index = 40 + (j * 10);
                value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQNumber].GFQT[j].QValue = (float)ValuesTab.EQ_QTab[value];
                index = 42 + (j * 10);
                value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQNumber].GFQT[j].SValue = (float)ValuesTab.EQ_QTab[value];

            }
        }


        private void DataOutPutInit(AudioChannels audioChannels)
        {
            var dataList = Instance.ChannelData[audioChannels];
            //音量1
            var switch_num = (int)audioChannels - 8;
            // The EQ slot is the channel's numeric value, and the output slot is that value minus
            // 8. So EQ slot 8 pairs with output slot 0, and EQ slot 19 with output slot 11. This
            // holds only while the output channels resolve to 8 through 19.
            var EQNumber = (int)audioChannels;
            var index = 0;
            ushort value = 0;
            index = 0;
            // Offsets 0 to 19 hold five volume and phase pairs for music, direct sound, echo A,
            // echo B and reverb. Each is kept as a raw word.
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            OutPutParameters[switch_num].MusicVolume = value;
            index = 2;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            OutPutParameters[switch_num].MusicPhase = value;
            index = 4;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            OutPutParameters[switch_num].DirectSoundVolume = value;
            index = 6;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            OutPutParameters[switch_num].DirectSoundPhase = value;
            index = 8;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            OutPutParameters[switch_num].EchoAVolume = value;
            index = 10;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            OutPutParameters[switch_num].EchoAPhase = value;
            index = 12;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            OutPutParameters[switch_num].EchoBVolume = value;
            index = 14;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            OutPutParameters[switch_num].EchoBPhase = value;
            index = 16;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            OutPutParameters[switch_num].ReverbVolume = value;
            index = 18;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            OutPutParameters[switch_num].ReverbPhase = value;
            index = 20;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            // Delay is stored in tenths, so raw 125 becomes 12.5.
            OutPutParameters[switch_num].Delay = value / 10.0f;
            index = 22;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            OutPutParameters[switch_num].Mute = value;
            index = 24;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            // The limiter level is offset by 14, so raw 0 gives −14 and raw 14 gives 0. The time
            // and ratio words after it stay raw.
            OutPutParameters[switch_num].LimiterStartupLevel = value - 14;
            index = 26;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            OutPutParameters[switch_num].LimiterStartTime = value;
            index = 28;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            OutPutParameters[switch_num].LimiterRealseTime = value;
            index = 30;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            OutPutParameters[switch_num].LimiterCompressionRatio = value;
            index = 32;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            // Filter type and cutoff words come at 32 to 38, then the bypass word at 40, which
            // sets ByBass for any nonzero value.
            AllEQParam[EQNumber].LType = value;
            index = 34;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            AllEQParam[EQNumber].L_VAL = ValuesTab.FreqTable[value] / 10.0f;
            index = 36;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            AllEQParam[EQNumber].HType = value;
            index = 38;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            AllEQParam[EQNumber].H_VAL = ValuesTab.FreqTable[value] / 10.0f;
            index = 40;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            AllEQParam[EQNumber].ByBass = value != 0;
            // Ten points start at offset 42. The last SValue word sits at offsets 140 and 141, so
            // an output block needs at least 142 bytes.
            for (int j = 0; j < 10; j++)
            {
                index = 42 + (j * 10);
                AllEQParam[EQNumber].GFQT[j].PEQ_T = (dataList[index + 1] << 8 | dataList[index]);

                index = 44 + (j * 10);
                value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQNumber].GFQT[j].Freq = ValuesTab.FreqTable[value] / 10.0f;//频响
                index = 46 + (j * 10);
                value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQNumber].GFQT[j].Gain = (float)ValuesTab.EQ_GainTab[value];//增益
                index = 48 + (j * 10);
                value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQNumber].GFQT[j].QValue = (float)ValuesTab.EQ_QTab[value];
                index = 50 + (j * 10);
                value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQNumber].GFQT[j].SValue = (float)ValuesTab.EQ_QTab[value];

            }
        }


        private void DataReverbInit()
        {
            // Only the first of the two ReverbModel entries is written here. EQ slot 7 is the
            // third 7-point effect EQ.
            var dataList = Instance.ChannelData[AudioChannels.ReverberationArg];
            var EQNumber = 7;
            var index = 0;
            var value = 0;
            index = 0;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            Effect2Parameters[0].ReverbVolume = value;
            index = 2;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            Effect2Parameters[0].ReverbPhase = value;
            index = 4;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            Effect2Parameters[0].ReverbDirectSound = value;
            index = 6;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            Effect2Parameters[0].ReverbDirectSoundPhase = value;
            index = 8;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            // The raw pre-delay word is doubled, so raw 25 gives 50. ReverbTime keeps its raw
            // word.
            Effect2Parameters[0].ReverbPreDelay = value * 2;
            index = 10;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            Effect2Parameters[0].ReverbTime = value;
            index = 12;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            // Filter words sit at 12 to 18 and the bypass word at 20, matching the layout of the
            // other effect blocks but shifted to come right after the six reverb words.
            AllEQParam[EQNumber].LType = value;
            index = 14;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            AllEQParam[EQNumber].L_VAL = ValuesTab.FreqTable[value] / 10.0f;
            index = 16;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            AllEQParam[EQNumber].HType = value;
            index = 18;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            AllEQParam[EQNumber].H_VAL = ValuesTab.FreqTable[value] / 10.0f;
            index = 20;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            AllEQParam[EQNumber].ByBass = value != 0;
            // Seven points start at offset 22 and end at offsets 90 and 91, so the reverb block
            // needs at least 92 bytes.
            for (int j = 0; j < 7; j++)
            {
                index = 22 + (j * 10);
                AllEQParam[EQNumber].GFQT[j].PEQ_T = (dataList[index + 1] << 8 | dataList[index]);

                index = 24 + (j * 10);
                value = (dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQNumber].GFQT[j].Freq = ValuesTab.FreqTable[value] / 10.0f;//频响
                index = 26 + (j * 10);
                value = (dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQNumber].GFQT[j].Gain = (float)ValuesTab.EQ_GainTab[value];//增益
                index = 28 + (j * 10);
                value = (dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQNumber].GFQT[j].QValue = (float)ValuesTab.EQ_QTab[value];
                index = 30 + (j * 10);
                value = (dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQNumber].GFQT[j].SValue = (float)ValuesTab.EQ_QTab[value];

            }
        }

        private void DataEchoInit(AudioChannels audioChannels)
        {
            var dataList = Instance.ChannelData[audioChannels];
            //音量1
            var switch_num = audioChannels == AudioChannels.ECHOA ? 0 : 1;
            // ECHOA uses echo slot 0 and EQ slot 5. Any other channel passed in, ECHOB included,
            // uses slot 1 and EQ slot 6.
            var EQNumber = audioChannels == AudioChannels.ECHOA ? 5 : 6;
            var index = 0;
            var value = 0;
            index = 0;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            Effect1Parameters[switch_num].EchoVolume = value;
            index = 2;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            Effect1Parameters[switch_num].EchoPhase = value;
            index = 4;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            Effect1Parameters[switch_num].EchoDirectSound = value;
            index = 6;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            Effect1Parameters[switch_num].EchoDirectSoundPhase = value;
            index = 8;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            Effect1Parameters[switch_num].EchoPreDelay = value;
            index = 10;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            // The delay time word is doubled, so raw 100 gives 200, while EchoPreDelay keeps its
            // raw word.
            Effect1Parameters[switch_num].EchoDelayTime = value * 2;
            index = 12;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            Effect1Parameters[switch_num].EchoRepeatRatio = value;
            index = 14;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            Effect1Parameters[switch_num].RightChannelPreDelay = value;
            index = 16;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            // The right channel delay is offset by 50, so raw 50 gives 0 and raw 0 gives −50.
            Effect1Parameters[switch_num].RightChannelDelay = value - 50;
            index = 18;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            AllEQParam[EQNumber].LType = value;
            index = 20;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            AllEQParam[EQNumber].L_VAL = ValuesTab.FreqTable[value] / 10.0f;
            index = 22;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            AllEQParam[EQNumber].HType = value;
            index = 24;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            AllEQParam[EQNumber].H_VAL = ValuesTab.FreqTable[value] / 10.0f;
            index = 26;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            AllEQParam[EQNumber].ByBass = value != 0;
            // The point count comes from the EQ model, which is 7 for slots 5 and 6. The last
            // SValue word is then at offsets 96 and 97, so the block needs at least 98 bytes.
            for (int j = 0; j < AllEQParam[EQNumber].AmountOfDot; j++)
            {
                index = 28 + (j * 10);
                AllEQParam[EQNumber].GFQT[j].PEQ_T = (dataList[index + 1] << 8 | dataList[index]);

                index = 30 + (j * 10);
                value = (dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQNumber].GFQT[j].Freq = ValuesTab.FreqTable[value] / 10.0f;//频响
                index = 32 + (j * 10);
                value = (dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQNumber].GFQT[j].Gain = (float)ValuesTab.EQ_GainTab[value];//增益
                index = 34 + (j * 10);
                value = (dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQNumber].GFQT[j].QValue = (float)ValuesTab.EQ_QTab[value];
                index = 36 + (j * 10);
                value = (dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQNumber].GFQT[j].SValue = (float)ValuesTab.EQ_QTab[value];

            }
        }
        private void DataMicInit(AudioChannels audioChannels)
        {
            int index = 0;
            var dataList = Instance.ChannelData[audioChannels];

            //音量1
            var switch_num = audioChannels == AudioChannels.MIC1 ? 0 : 1;
            // MIC1 uses microphone slot 0 and EQ slot 3. Any other channel uses slot 1 and EQ slot
            // 4.
            var EQNumber = audioChannels == AudioChannels.MIC1 ? 3 : 4;
            index = 0;
            var value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            // Input gain is raw × 0.5 − 10. Raw 0 gives −10, raw 20 gives 0, and raw 41 gives
            // 10.5.
            MicrophoneParameters[switch_num].MicInputGain = value * 0.5 - 10;
            index = 2;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            MicrophoneParameters[switch_num].HowlingSuppression = value;
            index = 4;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            // The noise gate threshold is raw − 90, so raw 90 gives 0. Bytes 6 to 9 come next and
            // are not read by this decoder.
            MicrophoneParameters[switch_num].NoiseGateThresholdLevel = value - 90;
          
            index = 10;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            // The limiter level is offset by 34, so raw 34 gives 0. The following time and ratio
            // words stay raw.
            MicrophoneParameters[switch_num].LimiterStartupLevel = value - 34;
            index = 12;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            MicrophoneParameters[switch_num].LimiterStartTime = value;
            index = 14;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            MicrophoneParameters[switch_num].LimiterRealseTime = value;
            index = 16;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            MicrophoneParameters[switch_num].LimiterCompressionRatio = value;
            index = 18;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            AllEQParam[EQNumber].LType = value;
            index = 20;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            AllEQParam[EQNumber].L_VAL = ValuesTab.FreqTable[value] / 10.0f;
            index = 22;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            AllEQParam[EQNumber].HType = value;
            index = 24;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            AllEQParam[EQNumber].H_VAL = ValuesTab.FreqTable[value] / 10.0f;
            index = 26;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            // The sync word is inverted, so raw 0 gives MicStereoSync 1 and any other raw value
            // gives 0.
            MicrophoneParameters[switch_num].MicStereoSync = value == 0 ? 1 : 0;
            index = 28;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            AllEQParam[EQNumber].ByBass = value != 0;
            // The microphone EQs have 20 points starting at offset 30. The last SValue word sits
            // at offsets 228 and 229, so a microphone block needs 230 bytes.
            for (int j = 0; j < AllEQParam[EQNumber].AmountOfDot; j++)
            {
                index = 30 + (j * 10);
                AllEQParam[EQNumber].GFQT[j].PEQ_T = (dataList[index + 1] << 8 | dataList[index]);

                index = 32 + (j * 10);
                value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQNumber].GFQT[j].Freq = ValuesTab.FreqTable[value] / 10.0f;//频响
                index = 34 + (j * 10);
                value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQNumber].GFQT[j].Gain = (float)ValuesTab.EQ_GainTab[value];//增益
                index = 36 + (j * 10);
                value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQNumber].GFQT[j].QValue = (float)ValuesTab.EQ_QTab[value];
                index = 38 + (j * 10);
                value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[EQNumber].GFQT[j].SValue = (float)ValuesTab.EQ_QTab[value];

            }
        }
        private void DataDynamicEqualizerInit()
        {
            var dataList = Instance.ChannelData[AudioChannels.DynamicEqualizer];

            // Three bands of twenty bytes start at offset 2, and offsets 0 and 1 are not read.
            // Band i fills DynamicEqualizationParameters[i] and point i of the 3-point EQ at slot
            // 2. Band 2's ratio word sits at offsets 60 and 61, so the block needs 62 bytes.
            for (int i = 0; i < 3; i++)
            {
                var index = 2 + (i * 20);
                // ChannelEnabled keeps the raw word, not a boolean.
                DynamicEqualizationParameters[i].ChannelEnabled = (dataList[index + 1] << 8 | dataList[index]);
                index = 4 + (i * 20);
                AllEQParam[2].GFQT[i].PEQ_T = (dataList[index + 1] << 8 | dataList[index]);

                index = 6 + (i * 20);
                var value = (dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[2].GFQT[i].Freq = ValuesTab.FreqTable[value] / 10.0f;//频响
                index = 8 + (i * 20);
                value = (dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[2].GFQT[i].Gain = (float)ValuesTab.EQ_GainTab[value];//增益
                index = 10 + (i * 20);
                value = (dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[2].GFQT[i].QValue = (float)ValuesTab.EQ_QTab[value];
                index = 12 + (i * 20);
                value = (dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[2].GFQT[i].SValue = (float)ValuesTab.EQ_QTab[value];
                index = 14 + (i * 20);
                value = (dataList[index + 1] << 8 | dataList[index]);
                // The startup level is raw − 60, so raw 60 gives 0 and raw 0 gives −60. Time and
                // ratio words stay raw.
                DynamicEqualizationParameters[i].StartupLevel = value - 60;
                index = 16 + (i * 20);
                value = (dataList[index + 1] << 8 | dataList[index]);
                DynamicEqualizationParameters[i].StartTime = value;
                index = 18 + (i * 20);
                value = (dataList[index + 1] << 8 | dataList[index]);
                DynamicEqualizationParameters[i].RealseTime = value;
                index = 20 + (i * 20);
                value = (dataList[index + 1] << 8 | dataList[index]);
                DynamicEqualizationParameters[i].DynamicRatio = value;
            }
        }

        private void DataRightMusicInit()
        {
            var dataList = Instance.ChannelData[AudioChannels.RightMusicEq];

            // The loop count comes from slot 0 while the values go to slot 1. Both are built with
            // 15 points. This block has no header: points start at offset 0, so 15 points need 150
            // bytes.
            for (int i = 0; i < AllEQParam[0].AmountOfDot; i++)
            {
                var index = 0 + (i * 10);
                AllEQParam[1].GFQT[i].PEQ_T = (dataList[index + 1] << 8 | dataList[index]);

                index = 2 + (i * 10);
                var value = (dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[1].GFQT[i].Freq = ValuesTab.FreqTable[value] / 10.0f;//频响
                index = 4 + (i * 10);
                value = (dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[1].GFQT[i].Gain = (float)ValuesTab.EQ_GainTab[value];//增益
                index = 6 + (i * 10);
                value = (dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[1].GFQT[i].QValue = (float)ValuesTab.EQ_QTab[value];
                index = 8 + (i * 10);
                value = (dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[1].GFQT[i].SValue = (float)ValuesTab.EQ_QTab[value];
            }
        }


        private void DataLeftMusicInit()
        {
            //音乐参数
            int index = 0;
            // The left music block carries the music header words, the left EQ and the tail
            // settings together. The reads do not follow offset order, but each one is
            // independent. Words at 186 and 188 lie past 184, so the block must hold at least 190
            // bytes.
            var dataList = Instance.ChannelData[AudioChannels.LeftMusicEq];

            index = 0;
            var value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            // Input gain is raw × 0.5 − 10, so raw 20 gives 0 and raw 41 gives 10.5.
            MusicParameters.InputGain = (value * 0.5) - 10;
            index = 4;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            MusicParameters.PitchShiftOnOff = value;
            index = 2;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            // Rounding to one decimal leaves raw × 0.5 unchanged, since a half step already has
            // one decimal place. For example, raw 21 gives 10.5 − 10 = 0.5.
            MusicParameters.OpticalFiberVolume = Math.Round(value * 0.5, 1) - 10;
            index = 186;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            MusicParameters.BluetoothInputVolume = Math.Round(value * 0.5, 1) - 10;


            index = 188;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            MusicParameters.USBtoothInputVolume = Math.Round(value * 0.5, 1) - 10;
            index = 6;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            // Pitch shift is offset by 7, so raw 7 gives 0 and raw 0 gives −7.
            MusicParameters.PitchShift = value - 7;
            index = 8;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            AllEQParam[0].LType = value;
            index = 10;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            AllEQParam[0].L_VAL = ValuesTab.FreqTable[value] / 10.0f;
            index = 12;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            AllEQParam[0].HType = value;
            index = 14;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            AllEQParam[0].H_VAL = ValuesTab.FreqTable[value] / 10.0f;
            // Word 16 is an inverted sync flag, so raw 0 gives MusicStereoSync 1 and any other
            // value gives 0.
            index = 16;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            //立体声1.0
            MusicParameters.MusicStereoSync = value == 0 ? 1 : 0;
            index = 18;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            AllEQParam[0].ByBass = value != 0;
            // Fifteen points start at offset 20 and run through offset 169, which leaves room for
            // the tail words from 170.
            for (int i = 0; i < AllEQParam[0].AmountOfDot; i++)
            {
                index = 20 + (i * 10);
                AllEQParam[0].GFQT[i].PEQ_T = (dataList[index + 1] << 8 | dataList[index]);

                index = 22 + (i * 10);
                value = (ushort)(dataList[index + 1] << 8 | dataList[index]);

                AllEQParam[0].GFQT[i].Freq = ValuesTab.FreqTable[value] / 10.0f;//频响
                index = 24 + (i * 10);
                value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[0].GFQT[i].Gain = (float)ValuesTab.EQ_GainTab[value];//增益
                index = 26 + (i * 10);
                value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[0].GFQT[i].QValue = (float)ValuesTab.EQ_QTab[value];
                index = 28 + (i * 10);
                value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
                AllEQParam[0].GFQT[i].SValue = (float)ValuesTab.EQ_QTab[value];
            }

            //自动手动
            //0为自动，1为手动
            index = 170;
            MusicParameters.AutoOrManual = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            //0为卡拉OK，1为伴舞
            index = 172;
            MusicParameters.SingingOrDancingMode = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            //音量2
            index = 174;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            // This second gain word uses the same raw × 0.5 − 10 mapping as InputGain at offset 0.
            MusicParameters.MusicInputGain = (value * 0.5) - 10;
            //卡拉OK数字或者模拟音频输入（0-2）
            index = 176;
            MusicParameters.MusicInputChoice = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            //立体声1.0
            index = 178;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            // The main-output and surround sync words at 178 and 180 use the same inversion, where
            // zero gives 1.
            MusicParameters.MainOutputStereoSync = value == 0 ? 1 : 0;
            //立体声1.0
            index = 180;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            MusicParameters.SurroundSoundStereoSync = value == 0 ? 1 : 0;
            //伴舞卡拉OK切换
            index = 182;
            MusicParameters.MusictoMainOutputHigh_PassType = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            //伴舞卡拉OK切换
            index = 184;
            value = (ushort)(dataList[index + 1] << 8 | dataList[index]);
            // The cutoff is a FreqTable index divided by 10, like the EQ frequencies, while the
            // type word before it stays raw.
            MusicParameters.MusictoMainOutputHigh_PassCutoffFrequency = ValuesTab.FreqTable[value] / 10.0f;


        }

        /// <summary>
        /// 馈送数据初始化
        /// </summary>
        public void GetDataInit()
        {         
            // This calls the ReverseData steps in the same channel order as DataInit.
            // LoadDataFromJson runs it right after swapping in the loaded models.
            ReverseData.ReverseDataLeftMusicInit();          
            ReverseData.ReverseDDataRightMusicInit();
            ReverseData.ReverseDataDynamicEqualizerInit();
            ReverseData.ReverseDataMicInit(AudioChannels.MIC1);
            ReverseData.ReverseDataMicInit(AudioChannels.MIC2);
            ReverseData.ReverseDataEchoInit(AudioChannels.ECHOA);
            ReverseData.ReverseDataEchoInit(AudioChannels.ECHOB);
            ReverseData.ReverseDataReverbInit();
            ReverseData.ReverseDataOutPutInit(AudioChannels.MainOutputLeftKaraoke);
            ReverseData.ReverseDataOutPutInit(AudioChannels.MainOutputLeftDance);
            ReverseData.ReverseDataOutPutInit(AudioChannels.MainOutputRightKaraoke);
            ReverseData.ReverseDataOutPutInit(AudioChannels.MainOutputRightDance);
            ReverseData.ReverseDataOutPutInit(AudioChannels.SurroundLeftKaraoke);
            ReverseData.ReverseDataOutPutInit(AudioChannels.SurroundLeftDance);
            ReverseData.ReverseDataOutPutInit(AudioChannels.SurroundRightKaraoke);
            ReverseData.ReverseDataOutPutInit(AudioChannels.SurroundRightDance);
            ReverseData.ReverseDataOutPutInit(AudioChannels.CenterKaraoke);
            ReverseData.ReverseDataOutPutInit(AudioChannels.CenterDance);
            ReverseData.ReverseDataOutPutInit(AudioChannels.SubwooferKaraoke);
            ReverseData.ReverseDataOutPutInit(AudioChannels.SubwooferDance);
            ReverseData.DataRecordingScoringReverseInit();
            ReverseData.DataBassMidHighBoostReverseInit();
            ReverseData.ReverseDataHideInit(AudioChannels.MusicHidden);
            ReverseData.ReverseDataHideInit(AudioChannels.MICAHidden);
            ReverseData.ReverseDataHideInit(AudioChannels.MICBHidden);
            ReverseData.ReverseVolInit();
        }


        public GlobalParameter()
        {
            // Every collection is built here before any decoder runs, because the Data…Init
            // methods index these lists by fixed position and never add to them.
            MusicInputNum = 3;
            ChannelData = new Dictionary<AudioChannels, List<byte>> { };
            AllEQParam = new ObservableCollection<EQModel>();
            NoiseGatings = new ObservableCollection<NoiseGatingModel>();
            ModeItemSource = new ObservableCollection<string>();
            HideModeItemSource = new ObservableCollection<string>();
            OutPutParameters = new ObservableCollection<OutPutModel>();
            SysVolumeParameters = new SysVolumeModel();
            BassMidHighBoostParameters = new BassMidHighBoostModel();
            MusicParameters = new MusicModel();
            TempMuteValue = new List<ushort>();
            // These are the three dynamic EQ bands, matching the three loop passes in
            // DataDynamicEqualizerInit.
            DynamicEqualizationParameters = new ObservableCollection<DynamicEqualizationModel>
            {
                new DynamicEqualizationModel(),
                new DynamicEqualizationModel(),
                new DynamicEqualizationModel(),

            };
            MicrophoneParameters = new ObservableCollection<MicrophoneModel>
            {
                new MicrophoneModel(),
                new MicrophoneModel(),
            };
            Effect1Parameters = new ObservableCollection<ECHOModel>
            {
                new ECHOModel(),
                new ECHOModel(),
            };
            // There are two reverb models, and DataReverbInit only ever writes index 0.
            Effect2Parameters = new ObservableCollection<ReverbModel>
            {
                new ReverbModel(),
                new ReverbModel(),
            };
            //添加KTV模式列表
            for (int i = 0; i < 20; i++)
            {
                // Both lists get the same twenty names, Mode1 through Mode20.
                ModeItemSource.Add($"Mode{i + 1}");
                HideModeItemSource.Add($"Mode{i + 1}");
            }

            //初始化
            //声道1，2，3EQ
            for (int i = 0; i < 2; i++)
            {
                // These are slots 0 and 1: 15-point EQs seeded from Musicfrequencies, with only
                // the first ten points showing their scale and label. NoiseGatings gains one entry
                // per pass, so it ends with two.
                var param = CreateEQParam(15, Musicfrequencies, 8, 8);
                //前10段显示刻度与标签
                for (int j = 0; j < param.AmountOfDot; j++)
                {
                    param.GFQT[j].EQVisibility = j < 10 ? Visibility.Visible : Visibility.Collapsed;
                }
                param.IsDrawHL = true;
                param.L_VAL = 19.7f;
                param.H_VAL = 20200f;
                AllEQParam.Add(param);
                NoiseGatings.Add(new NoiseGatingModel());
            }
            // Slot 2 is the 3-point dynamic EQ. It gets filter types 0 and no drawing of the high
            // and low filters.
            var param1 = CreateEQParam(3, DessOrRecfrequencies, 0, 0);
            param1.IsDrawHL = false;
            AllEQParam.Add(param1);

            //声道4,5EQ
            for (int i = 0; i < 2; i++)
            {
                // Slots 3 and 4 are the microphone EQs, with 20 points each and only the first ten
                // visible.
                var param = CreateEQParam(20, frequencies, 8, 8);
                //前10段显示刻度与标签
                for (int j = 0; j < param.AmountOfDot; j++)
                {
                    param.GFQT[j].EQVisibility = j < 10 ? Visibility.Visible : Visibility.Collapsed;
                }
                param.IsDrawHL = true;
                param.L_VAL = 19.7f;
                param.H_VAL = 20200f;
                AllEQParam.Add(param);
            }
            //声道6,7,8
            for (int i = 0; i < 3; i++)
            {
                // Slots 5, 6 and 7 are the two echo EQs and the reverb EQ, in that order.
                var param = CreateEQParam(7, Effectfrequencies, 8, 8);
                param.IsDrawHL = true;
                param.L_VAL = 19.7f;
                param.H_VAL = 20200f;
                AllEQParam.Add(param);
            }

            for (int i = 0; i < 12; i++)
            {
                // Slots 8 to 19 pair one to one with OutPutParameters 0 to 11, with the first
                // seven of ten points visible. TempMuteValue ends with twelve zeros, one per
                // output.
                var param = CreateEQParam(10, Ouputfrequencies, 8, 8);
                for (int j = 0; j < param.AmountOfDot; j++)
                {
                    param.GFQT[j].EQVisibility = j < 7 ? Visibility.Visible : Visibility.Collapsed;
                }
                param.IsDrawHL = true;
                param.L_VAL = 19.7f;
                param.H_VAL = 20200f;
                AllEQParam.Add(param);
                OutPutParameters.Add(new OutPutModel());
                TempMuteValue.Add(0);
            }
            // Slot 20 and output model 12 belong to recording scoring, and this is the 13th entry
            // in OutPutParameters.
            var param2 = CreateEQParam(3, DessOrRecfrequencies, 8, 8);
            param2.IsDrawHL = true;
            param2.L_VAL = 19.7f;
            param2.H_VAL = 20200f;
            AllEQParam.Add(param2);
            OutPutParameters.Add(new OutPutModel());
            //钢琴，录制声道EQ
            for (int i = 0; i < 2; i++)
            {
                // Slots 21 and 22 are the 3-point EQs that DataBassMidHighBoostInit fills.
                var param = CreateEQParam(3, DessOrRecfrequencies, 8, 8);
                param.IsDrawHL = false;
                AllEQParam.Add(param);
            }

            //隐藏EQ
            for (int i = 0; i < 3; i++)
            {
                // Slots 23, 24 and 25 are the 5-point hidden EQs, and DataHideInit reaches them as
                // the channel value plus one.
                var param = CreateEQParam(5, Hidefrequencies, 0, 0);
                param.IsDrawHL = false;
                AllEQParam.Add(param);
            }

        }

        /// <summary>
        /// 创建EQ
        /// </summary>
        /// <param name="amountOfDot">点数</param>
        /// <param name="frequencies"></param>
        /// <param name="lType"></param>
        /// <param name="hType"></param>
        /// <returns></returns>
        public EQModel CreateEQParam(int amountOfDot, float[] frequencies, int lType, int hType)
        {
            // Each point starts flat, with gain 0, Q 1, frequency frequencies[i] and a 1-based
            // Num. An amountOfDot larger than the array length throws IndexOutOfRangeException.
            // IsDrawHL is always set true here, so callers that want it off reset it afterwards.
            var model = new EQModel();

            model.GFQT = new ItemsChangeObservableCollection<GFQModel>();
            model.AmountOfDot = amountOfDot;
            model.LType = lType;
            model.HType = hType;
            model.IsDrawHL = true;
            for (int i = 0; i < model.AmountOfDot; i++)
            {
                model.GFQT.Add(new GFQModel() { Gain = 0, QValue = 1, Freq = frequencies[i], Num = i + 1 });
            }
            return model;
        }

        #region 拷贝
        public void CopyPropertiesIgnoringAttribute<T>(T source, T destination)
        {
            // This loops over the public properties of T, the static type rather than the runtime
            // type, and assigns each value as it is. Reference-type values such as collections end
            // up shared between source and destination. Properties marked DoNotCopyAttribute keep
            // the destination's value, and fields are never copied.
            foreach (PropertyInfo property in typeof(T).GetProperties())
            {
                if (property.GetCustomAttribute(typeof(DoNotCopyAttribute)) == null)
                {
                    object value = property.GetValue(source);
                    property.SetValue(destination, value);
                }
            }
        }

        public T DeepClone<T>(T source)
        {
            // Null input returns default without serializing anything.
            if (source == null)
            {
                return default;
            }

            // IncludeFields lets public fields such as the frequency arrays make the round trip.
            // Members marked JsonIgnore are dropped and come back with whatever the target type's
            // constructor sets.
            var options = new JsonSerializerOptions { IncludeFields = true };
            var json = JsonSerializer.Serialize(source, options);
            return JsonSerializer.Deserialize<T>(json, options);
        }
        #endregion


        public void SaveDataToJson(string fileName)
        {
            // Default options serialize public properties only and skip the JsonIgnore ones. The
            // file goes to the Mode folder under the current working directory with the .h1dat
            // extension. WriteAllText throws DirectoryNotFoundException if that folder is missing,
            // and it overwrites an existing file of the same name.
            var json = JsonSerializer.Serialize(this);
            File.WriteAllText("Mode//" + fileName + ".h1dat", json);
        }


        public void LoadDataFromJson(string fileName)
        {
            // A missing file returns with nothing changed. This method takes a full path, unlike
            // SaveDataToJson, which builds its own path from a bare name.
            if (File.Exists(fileName))
            {
                var json = File.ReadAllText(fileName);

                // Deserializing runs the public constructor first, so members the file lacks keep
                // their constructor values in data. Malformed JSON throws JsonException.
                var data = JsonSerializer.Deserialize<GlobalParameter>(json);


                // Only slots 0 to 22 are replaced, so the hidden EQs at 23 to 25 keep their
                // current values. The file must hold at least 23 EQ entries for this loop to index
                // them.
                for (int i = 0; i <= 22; i++)
                {
                    AllEQParam[i] = data.AllEQParam[i];
                }
                // These assignments swap in the loaded objects instead of copying into the
                // existing ones. Anything still holding the previous collections or models keeps
                // the old values.
                MusicParameters = data.MusicParameters;
                DynamicEqualizationParameters = data.DynamicEqualizationParameters;
                MicrophoneParameters = data.MicrophoneParameters;
                Effect1Parameters = data.Effect1Parameters;
                Effect2Parameters = data.Effect2Parameters;
                OutPutParameters = data.OutPutParameters;
                SysVolumeParameters = data.SysVolumeParameters;
                BassMidHighBoostParameters = data.BassMidHighBoostParameters;
                // GetDataInit runs only after every model has been replaced, so it sees the loaded
                // values.
                GetDataInit();
            }

        }


        public int FindClosestIndex(float uiValue, int[] Table)
        {
            // The table must be sorted ascending and holds tenths of the UI unit. The search key
            // is uiValue × 10 truncated toward zero, so 123.45 searches for 1234.
            int index = Array.BinarySearch(Table, (int)(uiValue * 10));
            // 如果没有找到精确匹配，BinarySearch 返回一个负数，这个数是下一个元素的位置的负值
            if (index < 0)
            {
                // 确定相邻的两个值
                int lowerIndex = ~index - 1; // 前一个元素的索引
                // A miss returns the bitwise complement of the insertion point. Searching 230 in
                // {200, 250, 315} returns ~1, so lowerIndex is 0 and upperIndex is 1.
                int upperIndex = ~index;     // 后一个元素的索引

                // 防止数组越界
                if (lowerIndex >= 0 && upperIndex < Table.Length)
                {
                    // Neighbours are divided by 10 before comparing, so an entry of 1239 compares
                    // as 123.9. In the example, 20 and 25 against 23 give distances 3 and 2, so
                    // index 1 wins. Equal distances also pick the upper index.
                    double lowerValue = Table[lowerIndex] / 10.0;
                    double upperValue = Table[upperIndex] / 10.0;

                    // 选择距离最近的值的索引
                    if (Math.Abs(lowerValue - uiValue) < Math.Abs(upperValue - uiValue))
                    {
                        return lowerIndex;
                    }
                    else
                    {
                        return upperIndex;
                    }
                }
                else if (upperIndex >= Table.Length)
                {
                    // A key above every entry has insertion point Length, so the last index is
                    // returned.
                    return Table.Length - 1; // 返回最后一个元素的索引
                }

            }
            else
            {
                return index;
            }
            // A key below every entry has insertion point 0. That makes lowerIndex −1 while
            // upperIndex 0 stays in range, so neither branch returns and control reaches here.
            return 0; // 如果目标值小于所有元素，返回第一个元素的索引
        }


        public int FindClosestIndex(double uiValue, double[] array)
        {
            // This overload uses no scaling: the array must be ascending and in the same unit as
            // uiValue.
            int index = Array.BinarySearch(array, uiValue);
            // 如果没有找到精确匹配，BinarySearch 返回一个负数，这个数是下一个元素的位置的负值
            if (index < 0)
            {
                // 确定相邻的两个值
                int lowerIndex = ~index - 1; // 前一个元素的索引
                int upperIndex = ~index;     // 后一个元素的索引

                // 防止数组越界
                if (lowerIndex >= 0 && upperIndex < array.Length)
                {
                    // Distances here use the exact stored values. A tie, such as 1.5 between 1.0
                    // and 2.0, picks the upper index.
                    double lowerValue = array[lowerIndex];
                    double upperValue = array[upperIndex];

                    // 选择距离最近的值的索引
                    if (Math.Abs(lowerValue - uiValue) < Math.Abs(upperValue - uiValue))
                    {
                        return lowerIndex;
                    }
                    else
                    {
                        return upperIndex;
                    }
                }
                else if (upperIndex >= array.Length)
                {
                    // A value above every entry returns the last index. On an empty array the
                    // insertion point is 0, which equals Length, so this returns −1.
                    return array.Length - 1; // 返回最后一个元素的索引
                }

            }
            else
            {
                return index;
            }
            return 0; // 如果目标值小于所有元素，返回第一个元素的索引
        }
    }
}
