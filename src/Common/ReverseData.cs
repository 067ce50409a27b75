/*
 * Packs the settings held in GlobalParameter.Instance into the per-channel byte lists kept in
 * GlobalParameter.Instance.ChannelData, with one method for each kind of channel block. Every
 * field is written as a 16-bit word, low byte first, at a fixed offset. Most methods overwrite
 * bytes of an existing list in place, while ReverseDataHideInit and ReverseDDataRightMusicInit
 * build a new list and store it in the dictionary. Raw levels and times are shifted or scaled into
 * non-negative integers. Frequencies, gains, Q and S values are replaced by what FindClosestIndex
 * returns against the matching ValuesTab table. The in-place methods need their channel's list to
 * exist and to be long enough before they are called.
 */
using BlankApp.Enums;
using System;
using System.Collections.Generic;

namespace BlankApp.Common
{
    /// <summary>
    /// A static class with no fields of its own: every method reads from GlobalParameter.Instance
    /// and writes into its ChannelData, and nothing is returned. Calling a method again simply
    /// rewrites the same offsets from the current settings.
    /// </summary>
    public static class ReverseData
    {
        /// <summary>
        /// 音量速度初始化，主要初始化音量参数
        /// </summary>
        public static void ReverseVolInit()
        {
            //获取相关参数
            var tmpData = GlobalParameter.Instance.ChannelData[AudioChannels.SYSVOLUME];
            // Eleven settings become eleven words at offsets 0 to 21. For example, a
            // MicrophoneVolume of 300 (0x012C) gives byte 0 = 0x2C and byte 1 = 0x01. The
            // SYSVOLUME list must already hold at least 22 bytes, because List indexing throws
            // ArgumentOutOfRangeException at or past Count.
            tmpData[0] = (byte)(GlobalParameter.Instance.SysVolumeParameters.MicrophoneVolume & 0xff);
            tmpData[1] = (byte)(GlobalParameter.Instance.SysVolumeParameters.MicrophoneVolume >> 8);
            tmpData[2] = (byte)(GlobalParameter.Instance.SysVolumeParameters.MusicVolume & 0xff);
            tmpData[3] = (byte)(GlobalParameter.Instance.SysVolumeParameters.MusicVolume >> 8);
            tmpData[4] = (byte)(GlobalParameter.Instance.SysVolumeParameters.SoundEffectVolume & 0xff);
            tmpData[5] = (byte)(GlobalParameter.Instance.SysVolumeParameters.SoundEffectVolume >> 8);
            // Offsets 6 to 11 hold the three maximum volumes and offsets 12 to 17 hold the three
            // startup volumes. Both groups use the same microphone, music, sound-effect order as
            // the first three words.
            tmpData[6] = (byte)(GlobalParameter.Instance.SysVolumeParameters.MicrophoneMaxVolume & 0xff);
            tmpData[7] = (byte)(GlobalParameter.Instance.SysVolumeParameters.MicrophoneMaxVolume >> 8);
            tmpData[8] = (byte)(GlobalParameter.Instance.SysVolumeParameters.MusicMaxVolume & 0xff);
            tmpData[9] = (byte)(GlobalParameter.Instance.SysVolumeParameters.MusicMaxVolume >> 8);
            tmpData[10] = (byte)(GlobalParameter.Instance.SysVolumeParameters.SoundEffectMaxVolume & 0xff);
            tmpData[11] = (byte)(GlobalParameter.Instance.SysVolumeParameters.SoundEffectMaxVolume >> 8);
            tmpData[12] = (byte)(GlobalParameter.Instance.SysVolumeParameters.MicrophoneStartupVolume & 0xff);
            tmpData[13] = (byte)(GlobalParameter.Instance.SysVolumeParameters.MicrophoneStartupVolume >> 8);
            tmpData[14] = (byte)(GlobalParameter.Instance.SysVolumeParameters.MusicStartupVolume & 0xff);
            tmpData[15] = (byte)(GlobalParameter.Instance.SysVolumeParameters.MusicStartupVolume >> 8);
            tmpData[16] = (byte)(GlobalParameter.Instance.SysVolumeParameters.SoundEffectStartupVolume & 0xff);
            tmpData[17] = (byte)(GlobalParameter.Instance.SysVolumeParameters.SoundEffectStartupVolume >> 8);
            // The independent-mode flag and the mute flag are sent as full two-byte words, just
            // like the volumes, not as single bytes.
            tmpData[18] = (byte)(GlobalParameter.Instance.SysVolumeParameters.ModeVolumeIndependent & 0xff);
            tmpData[19] = (byte)(GlobalParameter.Instance.SysVolumeParameters.ModeVolumeIndependent >> 8);
            tmpData[20] = (byte)(GlobalParameter.Instance.SysVolumeParameters.Mute & 0xff);
            tmpData[21] = (byte)(GlobalParameter.Instance.SysVolumeParameters.Mute >> 8);
        }
        /// <summary>
        /// Builds a fresh 52-byte list: a 2-byte bypass word followed by 5 bands of 10 bytes each.
        /// It then replaces the channel's dictionary entry. Unlike the in-place methods, it does
        /// not depend on the length of the list that was there before.
        /// </summary>
        public static void ReverseDataHideInit(AudioChannels audioChannels)
        {
            List<byte> tmpData = new List<byte>();
            // The EQ entry used is the one after the channel's enum value. For example, a channel
            // whose value is 4 reads AllEQParam[5].
            int index = (byte)audioChannels + 1;
            //左或右通道频率均衡器混响开关
            int value = GlobalParameter.Instance.AllEQParam[index].ByBass == true ? 1 : 0;
            // The flag is 1 when ByBass is true and 0 otherwise, so the high byte written next is
            // always 0.
            tmpData.Add((byte)(value & 0xff));
            tmpData.Add((byte)((value >> 8) & 0xff));
            //5段参数初始化
            for (int i = 0; i < 5; i++)
            {
                // Each band is five words: type, frequency, gain, Q and S. The last four are not
                // sent raw. Each is replaced by what FindClosestIndex returns for it against its
                // table, and S is looked up in EQ_QTab, the same table as Q.
                tmpData.Add((byte)(GlobalParameter.Instance.AllEQParam[index].GFQT[i].PEQ_T & 0xff));
                tmpData.Add((byte)((GlobalParameter.Instance.AllEQParam[index].GFQT[i].PEQ_T >> 8) & 0xff));
                // The variable value is reused for frequency, gain, Q and S in turn. It held the
                // bypass flag before the loop.
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[index].GFQT[i].Freq, ValuesTab.FreqTable);
                tmpData.Add((byte)(value & 0xff));
                tmpData.Add((byte)((value >> 8) & 0xff));
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[index].GFQT[i].Gain, ValuesTab.EQ_GainTab);
                tmpData.Add((byte)(value & 0xff));
                tmpData.Add((byte)((value >> 8) & 0xff));
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[index].GFQT[i].QValue, ValuesTab.EQ_QTab);
                tmpData.Add((byte)(value & 0xff));
                tmpData.Add((byte)((value >> 8) & 0xff));
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[index].GFQT[i].SValue, ValuesTab.EQ_QTab);
                tmpData.Add((byte)(value & 0xff));
                tmpData.Add((byte)((value >> 8) & 0xff));
            }
            // Assigning the new list replaces the dictionary entry. Any reference to the old list
            // taken earlier for this channel no longer matches what is stored.
            GlobalParameter.Instance.ChannelData[audioChannels] = tmpData;
        }


        /// <summary>
        /// Builds a fresh 150-byte list of 15 bands, 10 bytes each, with no header word before the
        /// first band, and replaces the RIGHTMUSIC entry. The EQ entry is chosen by RIGHTMUSIC's
        /// own enum value, without the +1 used by ReverseDataHideInit.
        /// </summary>
        public static void ReverseDDataRightMusicInit()
        {
            List<byte> tmpData = new List<byte>();
            int index = (byte)AudioChannels.RIGHTMUSIC;
            //15段参数初始化
            for (int i = 0; i < 15; i++)
            {
                // Band i occupies bytes 10*i to 10*i+9 of the new list. For example, band 2 starts
                // at byte 20 and band 14 ends at byte 149.
                tmpData.Add((byte)(GlobalParameter.Instance.AllEQParam[index].GFQT[i].PEQ_T & 0xff));
                tmpData.Add((byte)((GlobalParameter.Instance.AllEQParam[index].GFQT[i].PEQ_T >> 8) & 0xff));
                int value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[index].GFQT[i].Freq, ValuesTab.FreqTable);
                tmpData.Add((byte)(value & 0xff));
                tmpData.Add((byte)((value >> 8) & 0xff));
                // Gain is looked up in EQ_GainTab, while both Q and S below use EQ_QTab.
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[index].GFQT[i].Gain, ValuesTab.EQ_GainTab);
                tmpData.Add((byte)(value & 0xff));
                tmpData.Add((byte)((value >> 8) & 0xff));
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[index].GFQT[i].QValue, ValuesTab.EQ_QTab);
                tmpData.Add((byte)(value & 0xff));
                tmpData.Add((byte)((value >> 8) & 0xff));
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[index].GFQT[i].SValue, ValuesTab.EQ_QTab);
                tmpData.Add((byte)(value & 0xff));
                tmpData.Add((byte)((value >> 8) & 0xff));
            }
            // Because a new list is stored, the RIGHTMUSIC buffer is always exactly 150 bytes
            // after this call, whatever it held before.
            GlobalParameter.Instance.ChannelData[AudioChannels.RIGHTMUSIC] = tmpData;
        }

        /// <summary>
        /// Writes in place into the LEFTMUSIC list at offsets 0 to 189, so that list must already
        /// hold at least 190 bytes. Music settings come from MusicParameters, and filter and band
        /// settings come from AllEQParam[0]. The statements are not in offset order, but each
        /// writes its own slots, so their order does not change the result.
        /// </summary>
        public static void ReverseDataLeftMusicInit()
        {
            //获取相关参数
            var tmpData = GlobalParameter.Instance.ChannelData[AudioChannels.LEFTMUSIC];
            // Gains are offset by 10 and divided by 0.5, which counts half steps from -10. For
            // example, -10 gives 0, 0 gives 20 and 5 gives 30. A fractional result is truncated by
            // the ushort cast, so 2.3 gives 24.6 and stores 24. The encoding assumes inputs of at
            // least -10.
            ushort data = (ushort)((GlobalParameter.Instance.MusicParameters.InputGain + 10) / 0.5);
            tmpData[0] = (byte)(data & 0xff);
            tmpData[1] = (byte)(data >> 8);
            //移频
            data = (ushort)(GlobalParameter.Instance.MusicParameters.PitchShiftOnOff);
            // Bytes 4 and 5 are filled before bytes 2 and 3. This is harmless because no slot in
            // this method is written twice.
            tmpData[4] = (byte)(data & 0xff);
            tmpData[5] = (byte)(data >> 8);
            // The optical fibre volume uses the same half-step encoding from -10 as the input
            // gain. For example, -4 gives 12.
            data = (ushort)((GlobalParameter.Instance.MusicParameters.OpticalFiberVolume + 10) / 0.5);
            tmpData[2] = (byte)(data & 0xff);
            tmpData[3] = (byte)(data >> 8);
            //音量起点
            data = (ushort)((GlobalParameter.Instance.MusicParameters.BluetoothInputVolume + 10) / 0.5);
            // The Bluetooth and USB input volumes sit at the very end of the block, at offsets 186
            // to 189. They come after the band and output fields, even though they are written
            // here. Both use the half-step encoding from -10.
            tmpData[186] = (byte)(data & 0xff);
            tmpData[187] = (byte)(data >> 8);
            data = (ushort)((GlobalParameter.Instance.MusicParameters.USBtoothInputVolume + 10) / 0.5);
            tmpData[188] = (byte)(data & 0xff);
            tmpData[189] = (byte)(data >> 8);
            // Pitch shift is offset by 7, so -7 gives 0, 0 gives 7 and 3 gives 10. Values below -7
            // fall outside the non-negative encoding.
            tmpData[6] = (byte)((GlobalParameter.Instance.MusicParameters.PitchShift + 7) & 0xff);
            tmpData[7] = (byte)((GlobalParameter.Instance.MusicParameters.PitchShift + 7) >> 8);
            // Offsets 8 to 15 hold four words from AllEQParam[0]: LType, the FindClosestIndex
            // result for L_VAL against FreqTable, HType, and the same kind of result for H_VAL.
            tmpData[8] = (byte)(GlobalParameter.Instance.AllEQParam[0].LType & 0xff);
            tmpData[9] = (byte)(GlobalParameter.Instance.AllEQParam[0].LType >> 8);
            int value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[0].L_VAL, ValuesTab.FreqTable);
            tmpData[10] = (byte)(value & 0xff);
            tmpData[11] = (byte)((value >> 8) & 0xff);
            tmpData[12] = (byte)(GlobalParameter.Instance.AllEQParam[0].HType & 0xff);
            tmpData[13] = (byte)(GlobalParameter.Instance.AllEQParam[0].HType >> 8);
            value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[0].H_VAL, ValuesTab.FreqTable);
            tmpData[14] = (byte)(value & 0xff);
            tmpData[15] = (byte)((value >> 8) & 0xff);
            //立体声同步
            tmpData[16] = (byte)((GlobalParameter.Instance.MusicParameters.MusicStereoSync == 0 ? 1 : 0) & 0xff);
            // Stereo sync is inverted: a MusicStereoSync of 0 is stored as 1, and any other value
            // is stored as 0. The high byte at offset 17 is therefore always 0.
            tmpData[17] = (byte)((GlobalParameter.Instance.MusicParameters.MusicStereoSync == 0 ? 1 : 0) >> 8);
            //混响开关
            tmpData[18] = (byte)((GlobalParameter.Instance.AllEQParam[0].ByBass == true ? 1 : 0) & 0xff);
            // The ByBass word at offsets 18 and 19 is 1 for true and 0 for false, so its high byte
            // is always 0.
            tmpData[19] = (byte)((GlobalParameter.Instance.AllEQParam[0].ByBass == true ? 1 : 0) >> 8);
            //15段参数初始化
            for (int i = 0; i < 15; i++)
            {
                // Band i fills offsets 20+10*i to 29+10*i, so the 15 bands run from 20 to 169; for
                // example, band 14 starts at 160. Within a band the order is type, then the
                // FindClosestIndex results for frequency (FreqTable), gain (EQ_GainTab), Q and S
                // (both EQ_QTab).
                tmpData[20 + 10 * i] = (byte)(GlobalParameter.Instance.AllEQParam[0].GFQT[i].PEQ_T & 0xff);
                tmpData[20 + 10 * i + 1] = (byte)(GlobalParameter.Instance.AllEQParam[0].GFQT[i].PEQ_T >> 8);
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[0].GFQT[i].Freq, ValuesTab.FreqTable);
                tmpData[22 + 10 * i] = (byte)(value & 0xff);
                tmpData[22 + 10 * i + 1] = (byte)((value >> 8) & 0xff);
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[0].GFQT[i].Gain, ValuesTab.EQ_GainTab);
                tmpData[24 + 10 * i] = (byte)(value & 0xff);
                tmpData[24 + 10 * i + 1] = (byte)((value >> 8) & 0xff);
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[0].GFQT[i].QValue, ValuesTab.EQ_QTab);
                tmpData[26 + 10 * i] = (byte)(value & 0xff);
                tmpData[26 + 10 * i + 1] = (byte)((value >> 8) & 0xff);
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[0].GFQT[i].SValue, ValuesTab.EQ_QTab);
                tmpData[28 + 10 * i] = (byte)(value & 0xff);
                tmpData[28 + 10 * i + 1] = (byte)((value >> 8) & 0xff);
            }

            //变调自动手动切换参数
            tmpData[170] = (byte)(GlobalParameter.Instance.MusicParameters.AutoOrManual & 0xff);
            tmpData[171] = (byte)(GlobalParameter.Instance.MusicParameters.AutoOrManual >> 8);
            // Offsets 172 to 177 hold three words. The first is the singing or dancing mode. The
            // second is the music input gain in the same half-step encoding from -10, so 0 gives
            // 20. The third is the input choice, cast directly to ushort.
            tmpData[172] = (byte)(GlobalParameter.Instance.MusicParameters.SingingOrDancingMode & 0xff);
            tmpData[173] = (byte)(GlobalParameter.Instance.MusicParameters.SingingOrDancingMode >> 8);
            tmpData[174] = (byte)((ushort)((GlobalParameter.Instance.MusicParameters.MusicInputGain + 10) / 0.5) & 0xff);
            tmpData[175] = (byte)((ushort)((GlobalParameter.Instance.MusicParameters.MusicInputGain + 10) / 0.5) >> 8);
            tmpData[176] = (byte)((ushort)(GlobalParameter.Instance.MusicParameters.MusicInputChoice) & 0xff);
            tmpData[177] = (byte)((ushort)(GlobalParameter.Instance.MusicParameters.MusicInputChoice) >> 8);
            //变调主输出声道立体声同步显示为白色立体声同步0
            tmpData[178] = (byte)(((GlobalParameter.Instance.MusicParameters.MainOutputStereoSync == 0 ? 1 : 0)) & 0xff);
            // Both sync flags here use the same inversion as MusicStereoSync: 0 becomes 1 and
            // anything else becomes 0.
            tmpData[179] = (byte)(((GlobalParameter.Instance.MusicParameters.MainOutputStereoSync == 0 ? 1 : 0)) >> 8);
            tmpData[180] = (byte)(((GlobalParameter.Instance.MusicParameters.SurroundSoundStereoSync == 0 ? 1 : 0)) & 0xff);
            tmpData[181] = (byte)(((GlobalParameter.Instance.MusicParameters.SurroundSoundStereoSync == 0 ? 1 : 0)) >> 8);
            // The high-pass type and the FindClosestIndex result for its cutoff against FreqTable
            // fill offsets 182 to 185. These are the last fields before the Bluetooth and USB
            // volumes written earlier.
            tmpData[182] = (byte)(GlobalParameter.Instance.MusicParameters.MusictoMainOutputHigh_PassType & 0xff);
            tmpData[183] = (byte)(GlobalParameter.Instance.MusicParameters.MusictoMainOutputHigh_PassType >> 8);
            value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.MusicParameters.MusictoMainOutputHigh_PassCutoffFrequency, ValuesTab.FreqTable);
            tmpData[184] = (byte)(value & 0xff);
            tmpData[185] = (byte)(value >> 8);


        }

        /// <summary>
        /// Writes in place into the DYNAMICEQ list at offsets 2 to 61, so the list needs at least
        /// 62 bytes. Bytes 0 and 1 are left as they were. Each of the three bands takes a 20-byte
        /// slot starting at 2+20*i. A slot combines the filter shape from AllEQParam[2] with the
        /// dynamics settings in DynamicEqualizationParameters[i].
        /// </summary>
        public static void ReverseDataDynamicEqualizerInit()
        {

            //获取相关参数
            var tmpData = GlobalParameter.Instance.ChannelData[AudioChannels.DYNAMICEQ];

            //三段动衡器参数初始化
            for (int i = 0; i < 3; i++)
            {
                //动态段1
                //动态均衡器开关
                tmpData[2 + 20 * i] = (byte)(GlobalParameter.Instance.DynamicEqualizationParameters[i].ChannelEnabled & 0xff);
                // The offsets within a slot are: enable +0, type +2, frequency +4, gain +6, Q +8,
                // S +10, start level +12, start time +14, release time +16 and ratio +18. So band
                // 1 begins at offset 22 and band 2 at offset 42.
                tmpData[2 + 20 * i + 1] = (byte)(GlobalParameter.Instance.DynamicEqualizationParameters[i].ChannelEnabled >> 8);
                //均衡器类型
                tmpData[4 + 20 * i] = (byte)(GlobalParameter.Instance.AllEQParam[2].GFQT[i].PEQ_T & 0xff);
                tmpData[4 + 20 * i + 1] = (byte)(GlobalParameter.Instance.AllEQParam[2].GFQT[i].PEQ_T >> 8);
                //中心频率
                int value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[2].GFQT[i].Freq, ValuesTab.FreqTable);
                // The frequency word is the FindClosestIndex result against FreqTable, not the
                // frequency itself.
                tmpData[6 + 20 * i] = (byte)(value & 0xff);
                tmpData[6 + 20 * i + 1] = (byte)(value >> 8);

                //增益参数
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[2].GFQT[i].Gain, ValuesTab.EQ_GainTab);
                // Gain is looked up in EQ_GainTab, while Q and S both use EQ_QTab.
                tmpData[8 + 20 * i] = (byte)(value & 0xff);
                tmpData[8 + 20 * i + 1] = (byte)(value >> 8);

                //Q值
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[2].GFQT[i].QValue, ValuesTab.EQ_QTab);
                tmpData[10 + 20 * i] = (byte)(value & 0xff);
                tmpData[10 + 20 * i + 1] = (byte)(value >> 8);

                //S值
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[2].GFQT[i].SValue, ValuesTab.EQ_QTab);
                tmpData[12 + 20 * i] = (byte)(value & 0xff);
                tmpData[12 + 20 * i + 1] = (byte)(value >> 8);

                //起始电平,
                ushort data = (ushort)(GlobalParameter.Instance.DynamicEqualizationParameters[i].StartupLevel + 60);
                // The start level is shifted by 60, so -60 gives 0 and -20 gives 40. Levels below
                // -60 fall outside the non-negative encoding.
                tmpData[14 + 20 * i] = (byte)(data & 0xff);
                tmpData[14 + 20 * i + 1] = (byte)(data >> 8);

                //开始时间
                value = GlobalParameter.Instance.DynamicEqualizationParameters[i].StartTime;
                // Start time is sent unscaled. Only two bytes are kept, so the value must lie
                // between 0 and 65535.
                tmpData[16 + 20 * i] = (byte)(value & 0xff);
                tmpData[16 + 20 * i + 1] = (byte)(value >> 8);

                //释放时间
                value = GlobalParameter.Instance.DynamicEqualizationParameters[i].RealseTime;
                // Release time is sent unscaled with the same 0 to 65535 range.
                tmpData[18 + 20 * i] = (byte)(value & 0xff);
                tmpData[18 + 20 * i + 1] = (byte)(value >> 8);

                //动态比例
                value = GlobalParameter.Instance.DynamicEqualizationParameters[i].DynamicRatio;
                // The ratio is the last word of the slot. For band 2 it lands at offsets 60 and
                // 61, the end of the block.
                tmpData[20 + 20 * i] = (byte)(value & 0xff);
                tmpData[20 + 20 * i + 1] = (byte)(value >> 8);
            }

           


        }

        /// <summary>
        /// 话筒通道初始化，audioChannels：MIC1/MIC2
        /// </summary>
        /// <param name="audioChannels"></param>
        public static void ReverseDataMicInit(AudioChannels audioChannels)
        {
            //获取相关参数
            var tmpData = GlobalParameter.Instance.ChannelData[audioChannels];
            // MIC1 maps to MicrophoneParameters[0] and AllEQParam[3]. Every other channel, not
            // only MIC2, maps to MicrophoneParameters[1] and AllEQParam[4]. The list must hold at
            // least 230 bytes, because the 20 bands end at offset 229.
            int index = audioChannels == AudioChannels.MIC1 ? 0 : 1;
            int index2 = audioChannels == AudioChannels.MIC1 ? 3 : 4;
            // mIndex is set to a literal before each field instead of being advanced. Offsets 6 to
            // 9 are never written here and keep their previous contents.
            int mIndex = 0;
            // Mic input gain uses the half-step encoding from -10. For example, a gain of 6 gives
            // (6+10)/0.5 = 32, and -10 gives 0.
            ushort data = (ushort)((GlobalParameter.Instance.MicrophoneParameters[index].MicInputGain + 10) / 0.5);
            //话筒输入增益
            tmpData[mIndex] = (byte)(data & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8);
            mIndex = 2;
            //话筒啸叫抑制
            tmpData[mIndex] = (byte)(GlobalParameter.Instance.MicrophoneParameters[index].HowlingSuppression & 0xff);
            // Howling suppression is sent as is. The ushort cast before the shift only affects the
            // high byte.
            tmpData[mIndex + 1] = (byte)((ushort)(GlobalParameter.Instance.MicrophoneParameters[index].HowlingSuppression) >> 8);
            mIndex = 4;
            //声音门闸限噪门启动电平
            ushort thresholdLevel = (ushort)(GlobalParameter.Instance.MicrophoneParameters[index].NoiseGateThresholdLevel + 90);
            // The noise gate threshold is shifted by 90, so -90 gives 0 and -40 gives 50.
            tmpData[mIndex] = (byte)(thresholdLevel & 0xff);
            tmpData[mIndex + 1] = (byte)(thresholdLevel >> 8);
            mIndex = 10;
            //限幅器启动电平
            ushort startupLevel = (ushort)(GlobalParameter.Instance.MicrophoneParameters[index].LimiterStartupLevel + 34);
            // The limiter level is shifted by 34 here, so -34 gives 0 and 0 gives 34. The output
            // channels shift their limiter level by 14 instead.
            tmpData[mIndex] = (byte)(startupLevel & 0xff);
            tmpData[mIndex + 1] = (byte)(startupLevel >> 8);
            //限幅器启动时间
            int time = GlobalParameter.Instance.MicrophoneParameters[index].LimiterStartTime;
            mIndex = 12;
            // Limiter start time, release time and ratio are sent as raw ints in two bytes each,
            // so they must lie between 0 and 65535.
            tmpData[mIndex] = (byte)(time & 0xff);
            tmpData[mIndex + 1] = (byte)(time >> 8);
            //限幅器释放时间
            time = GlobalParameter.Instance.MicrophoneParameters[index].LimiterRealseTime;
            mIndex = 14;
            tmpData[mIndex] = (byte)(time & 0xff);
            tmpData[mIndex + 1] = (byte)(time >> 8);
            //限幅器压缩比
            time = GlobalParameter.Instance.MicrophoneParameters[index].LimiterCompressionRatio;
            mIndex = 16;
            tmpData[mIndex] = (byte)(time & 0xff);
            tmpData[mIndex + 1] = (byte)(time >> 8);
            //低通切点类型
            mIndex = 18;
            // The L and H type and cutoff words come from AllEQParam[index2], not from
            // MicrophoneParameters.
            tmpData[mIndex] = (byte)(GlobalParameter.Instance.AllEQParam[index2].LType & 0xff);
            tmpData[mIndex + 1] = (byte)(GlobalParameter.Instance.AllEQParam[index2].LType >> 8);
            //低通截止频率
            int value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[index2].L_VAL, ValuesTab.FreqTable);
            mIndex = 20;
            tmpData[mIndex] = (byte)(value & 0xff);
            // The L_VAL cutoff is sent as the FindClosestIndex result against FreqTable. H_VAL at
            // offset 24 is handled the same way.
            tmpData[mIndex + 1] = (byte)(value >> 8);
            //高通切点类型
            mIndex = 22;
            tmpData[mIndex] = (byte)(GlobalParameter.Instance.AllEQParam[index2].HType & 0xff);
            tmpData[mIndex + 1] = (byte)(GlobalParameter.Instance.AllEQParam[index2].HType >> 8);
            //高通截止频率
            value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[index2].H_VAL, ValuesTab.FreqTable);
            mIndex = 24;
            tmpData[mIndex] = (byte)(value & 0xff);
            tmpData[mIndex + 1] = (byte)(value >> 8);
            //立体声同步
            mIndex = 26;
            // Inverted like the music sync, so a MicStereoSync of 0 becomes 1. The high byte is a
            // literal 0 because the value is only ever 0 or 1.
            int stereoSync = GlobalParameter.Instance.MicrophoneParameters[index].MicStereoSync == 0 ? 1 : 0;
            tmpData[mIndex] = (byte)stereoSync;
            tmpData[mIndex + 1] = 0;
            //混响开关
            mIndex = 28;
            // ByBass becomes 1 or 0 at offset 28, again with an explicit zero high byte.
            tmpData[mIndex] = (byte)(GlobalParameter.Instance.AllEQParam[index2].ByBass == true ? 1 : 0);
            tmpData[mIndex + 1] = 0;
            //20段参数初始化
            for (int i = 0; i < 20; i++)
            {
                // Band i fills offsets 30+10*i to 39+10*i. With 20 bands, the last one starts at
                // 220 and ends at 229. Within each pass, mIndex steps through the five words of
                // that band.
                mIndex = 30 + 10 * i;
                tmpData[mIndex] = (byte)(GlobalParameter.Instance.AllEQParam[index2].GFQT[i].PEQ_T & 0xff);
                tmpData[mIndex + 1] = (byte)(GlobalParameter.Instance.AllEQParam[index2].GFQT[i].PEQ_T >> 8);
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[index2].GFQT[i].Freq, ValuesTab.FreqTable);
                mIndex = 32 + 10 * i;
                tmpData[mIndex] = (byte)(value & 0xff);
                tmpData[mIndex + 1] = (byte)(value >> 8);
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[index2].GFQT[i].Gain, ValuesTab.EQ_GainTab);
                mIndex = 34 + 10 * i;
                tmpData[mIndex] = (byte)(value & 0xff);
                tmpData[mIndex + 1] = (byte)(value >> 8);
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[index2].GFQT[i].QValue, ValuesTab.EQ_QTab);
                mIndex = 36 + 10 * i;
                tmpData[mIndex] = (byte)(value & 0xff);
                tmpData[mIndex + 1] = (byte)(value >> 8);
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[index2].GFQT[i].SValue, ValuesTab.EQ_QTab);
                mIndex = 38 + 10 * i;
                tmpData[mIndex] = (byte)(value & 0xff);
                tmpData[mIndex + 1] = (byte)(value >> 8);
            }
        }

        /// <summary>
        /// 回声效果器通道初始化，audioChannels：ECHOA/ECHOB
        /// </summary>
        /// <param name="audioChannels"></param>
        public static void ReverseDataEchoInit(AudioChannels audioChannels)
        {
            //获取相关参数
            var tmpData = GlobalParameter.Instance.ChannelData[audioChannels];
            // ECHOA selects Effect1Parameters[0] and AllEQParam[5]. Any other channel selects
            // Effect1Parameters[1] and AllEQParam[6]. Offsets 0 to 97 are written in place, so the
            // list needs at least 98 bytes.
            int index = audioChannels == AudioChannels.ECHOA ? 0 : 1;
            int index2 = audioChannels == AudioChannels.ECHOA ? 5 : 6;
            int mIndex = 0;
            ushort data;
            //回声延迟音量
            data = (ushort)(GlobalParameter.Instance.Effect1Parameters[index].EchoVolume);
            tmpData[mIndex] = (byte)(data & 0xff);
            // The block opens with four words: echo volume and phase at 0 and 2, then direct-sound
            // volume and phase at 4 and 6. Each value goes through the ushort variable data before
            // it is split.
            tmpData[mIndex + 1] = (byte)(data >> 8);
            mIndex = 2;
            //延迟直达气压
            data = (ushort)GlobalParameter.Instance.Effect1Parameters[index].EchoPhase;
            tmpData[mIndex] = (byte)(data & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8);
            mIndex = 4;
            //回声直达音量
            data = (ushort)GlobalParameter.Instance.Effect1Parameters[index].EchoDirectSound;
            tmpData[mIndex] = (byte)(data & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8);
            mIndex = 6;
            //回声直达气压
            data = (ushort)GlobalParameter.Instance.Effect1Parameters[index].EchoDirectSoundPhase;
            tmpData[mIndex] = (byte)(data & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8);
            mIndex = 8;
            //回声预延时
            data = (ushort)(GlobalParameter.Instance.Effect1Parameters[index].EchoPreDelay);
            tmpData[mIndex] = (byte)(data & 0xff);
            // The echo pre-delay is stored unscaled, unlike the delay time at offset 10, which is
            // halved.
            tmpData[mIndex + 1] = (byte)(data >> 8);
            mIndex = 10;
            //回声间隔时间
            data = (ushort)(GlobalParameter.Instance.Effect1Parameters[index].EchoDelayTime / 2);
            // The delay time is halved before storing, and the result is truncated. For example,
            // 25 gives 12 and 200 gives 100.
            tmpData[mIndex] = (byte)(data & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8);
            mIndex = 12;
            //回声重复率
            data = (ushort)GlobalParameter.Instance.Effect1Parameters[index].EchoRepeatRatio;
            tmpData[mIndex] = (byte)(data & 0xff);
            // The repeat ratio and the right-channel pre-delay at offset 14 are both sent
            // unscaled.
            tmpData[mIndex + 1] = (byte)(data >> 8);
            mIndex = 14;
            //右声道预延时
            data = (ushort)GlobalParameter.Instance.Effect1Parameters[index].RightChannelPreDelay;
            tmpData[mIndex] = (byte)(data & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8);
            mIndex = 16;
            //右声道延时配置
            data = (ushort)(GlobalParameter.Instance.Effect1Parameters[index].RightChannelDelay + 50);
            // The right-channel delay is shifted by 50, so -50 gives 0, 0 gives 50 and 20 gives
            // 70.
            tmpData[mIndex] = (byte)(data & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8);
            mIndex = 18;
            //低通切点类型
            data = (ushort)GlobalParameter.Instance.AllEQParam[index2].LType;
            tmpData[mIndex] = (byte)(data & 0xff);
            // Offsets 18 to 25 follow the same L type, L cutoff, H type, H cutoff pattern as the
            // other channels. The cutoffs are FindClosestIndex results against FreqTable.
            tmpData[mIndex + 1] = (byte)(data >> 8);
            //低通截止频率
            int value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[index2].L_VAL, ValuesTab.FreqTable);
            mIndex = 20;
            tmpData[mIndex] = (byte)(value & 0xff);
            tmpData[mIndex + 1] = (byte)(value >> 8);
            mIndex = 22;
            //高通切点类型
            data = (ushort)GlobalParameter.Instance.AllEQParam[index2].HType;
            tmpData[mIndex] = (byte)(data & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8);
            //高通截止频率
            value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[index2].H_VAL, ValuesTab.FreqTable);
            mIndex = 24;
            tmpData[mIndex] = (byte)(value & 0xff);
            tmpData[mIndex + 1] = (byte)(value >> 8);
            mIndex = 26;
            //混响开关=混响输入开关和效果器输出开关的并列关系
            data = (ushort)(GlobalParameter.Instance.AllEQParam[index2].ByBass == true ? 1 : 0);
            tmpData[mIndex] = (byte)(data & 0xff);
            // The bypass word at offset 26 is 1 or 0, so its high byte is 0.
            tmpData[mIndex + 1] = (byte)(data >> 8);
            //7段参数初始化,根据DSP的要求去掉两个高弓形参数，7段参数
            for (int i = 0; i < 7; i++)
            {
                // Bands start at offset 28, ten bytes apart, so band 6 covers offsets 88 to 97.
                // Only the first seven GFQT entries are read.
                mIndex = 28 + 10 * i;
                data = (ushort)GlobalParameter.Instance.AllEQParam[index2].GFQT[i].PEQ_T;
                tmpData[mIndex] = (byte)(data & 0xff);
                tmpData[mIndex + 1] = (byte)(data >> 8);
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[index2].GFQT[i].Freq, ValuesTab.FreqTable);
                mIndex = 30 + 10 * i;
                tmpData[mIndex] = (byte)(value & 0xff);
                tmpData[mIndex + 1] = (byte)(value >> 8);
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[index2].GFQT[i].Gain, ValuesTab.EQ_GainTab);
                mIndex = 32 + 10 * i;
                tmpData[mIndex] = (byte)(value & 0xff);
                tmpData[mIndex + 1] = (byte)(value >> 8);
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[index2].GFQT[i].QValue, ValuesTab.EQ_QTab);
                mIndex = 34 + 10 * i;
                tmpData[mIndex] = (byte)(value & 0xff);
                tmpData[mIndex + 1] = (byte)(value >> 8);
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[index2].GFQT[i].SValue, ValuesTab.EQ_QTab);
                mIndex = 36 + 10 * i;
                tmpData[mIndex] = (byte)(value & 0xff);
                tmpData[mIndex + 1] = (byte)(value >> 8);
            }
        }

        /// <summary>
        /// 混响效果器通道初始化
        /// </summary>
        public static void ReverseDataReverbInit()
        {
            //获取相关参数
            int audioChannels = (int)AudioChannels.REVERB;
            // The REVERB enum value is also used as the AllEQParam index, and all effect settings
            // come from Effect2Parameters[0]. The list needs at least 92 bytes, because the seven
            // bands end at offset 91.
            var tmpData = GlobalParameter.Instance.ChannelData[AudioChannels.REVERB];
            int mIndex = 0;
            ushort data;
            //回声延迟音量
            data = (ushort)(GlobalParameter.Instance.Effect2Parameters[0].ReverbVolume);
            tmpData[mIndex] = (byte)(data & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8);
            mIndex = 2;
            //延迟直达气压
            tmpData[mIndex] = (byte)(GlobalParameter.Instance.Effect2Parameters[0].ReverbPhase & 0xff);
            // The phase and direct-sound fields are split straight from the properties, with no
            // intermediate ushort variable.
            tmpData[mIndex + 1] = (byte)(GlobalParameter.Instance.Effect2Parameters[0].ReverbPhase >> 8);
            mIndex = 4;
            //回声直达音量
            tmpData[mIndex] = (byte)(GlobalParameter.Instance.Effect2Parameters[0].ReverbDirectSound & 0xff);
            // After the shift, the 0xff mask leaves the same byte that a ushort shift already
            // gives.
            tmpData[mIndex + 1] = (byte)(((ushort)GlobalParameter.Instance.Effect2Parameters[0].ReverbDirectSound >> 8) & 0xff);
            mIndex = 6;
            //回声直达气压
            tmpData[mIndex] = (byte)(GlobalParameter.Instance.Effect2Parameters[0].ReverbDirectSoundPhase & 0xff);
            tmpData[mIndex + 1] = (byte)((ushort)(GlobalParameter.Instance.Effect2Parameters[0].ReverbDirectSoundPhase) >> 8);
            mIndex = 8;
            //回声预延时
            data = (ushort)(GlobalParameter.Instance.Effect2Parameters[0].ReverbPreDelay / 2);
            // The reverb pre-delay is halved and truncated before storing, like the echo delay
            // time. For example, 31 gives 15.
            tmpData[mIndex] = (byte)(data & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8);
            mIndex = 10;
            //混响延时
            data = (ushort)GlobalParameter.Instance.Effect2Parameters[0].ReverbTime;
            // The reverb time is sent unscaled at offsets 10 and 11.
            tmpData[mIndex] = (byte)(data & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8);
            mIndex = 12;
            //低通切点类型
            tmpData[mIndex] = (byte)(GlobalParameter.Instance.AllEQParam[audioChannels].LType & 0xff);
            tmpData[mIndex + 1] = (byte)(GlobalParameter.Instance.AllEQParam[audioChannels].LType >> 8);
            //低通截止频率
            mIndex = 14;
            int value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[audioChannels].L_VAL, ValuesTab.FreqTable);
            // The cutoffs at offsets 14 and 18 are FindClosestIndex results against FreqTable, and
            // the types at 12 and 16 are sent as is.
            tmpData[mIndex] = (byte)(value & 0xff);
            tmpData[mIndex + 1] = (byte)(value >> 8);
            //高通切点类型
            mIndex = 16;
            tmpData[mIndex] = (byte)(GlobalParameter.Instance.AllEQParam[audioChannels].HType & 0xff);
            tmpData[mIndex + 1] = (byte)(GlobalParameter.Instance.AllEQParam[audioChannels].HType >> 8);
            //高通截止频率
            mIndex = 18;
            value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[audioChannels].H_VAL, ValuesTab.FreqTable);
            tmpData[mIndex] = (byte)(value & 0xff);
            tmpData[mIndex + 1] = (byte)(value >> 8);
            //混响开关=混响输入开关和效果器输出开关的并列关系
            mIndex = 20;
            // ByBass is stored as 1 or 0 with an explicit zero high byte.
            tmpData[mIndex] = (byte)(GlobalParameter.Instance.AllEQParam[audioChannels].ByBass ? 1 : 0);
            tmpData[mIndex + 1] = 0;
            //7段参数初始化,根据DSP的要求去掉两个高弓形参数，7段参数
            for (int i = 0; i < 7; i++)
            {
                // Bands start at offset 22, so band i covers 22+10*i to 31+10*i and the last band
                // ends at 91.
                mIndex = 22 + 10 * i;
                tmpData[mIndex] = (byte)(GlobalParameter.Instance.AllEQParam[audioChannels].GFQT[i].PEQ_T & 0xff);
                tmpData[mIndex + 1] = (byte)(GlobalParameter.Instance.AllEQParam[audioChannels].GFQT[i].PEQ_T >> 8);
                mIndex = 24 + 10 * i;
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[audioChannels].GFQT[i].Freq, ValuesTab.FreqTable);
                tmpData[mIndex] = (byte)(value & 0xff);
                tmpData[mIndex + 1] = (byte)(value >> 8);
                mIndex = 26 + 10 * i;
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[audioChannels].GFQT[i].Gain, ValuesTab.EQ_GainTab);
                tmpData[mIndex] = (byte)(value & 0xff);
                tmpData[mIndex + 1] = (byte)(value >> 8);
                mIndex = 28 + 10 * i;
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[audioChannels].GFQT[i].QValue, ValuesTab.EQ_QTab);
                tmpData[mIndex] = (byte)(value & 0xff);
                tmpData[mIndex + 1] = (byte)(value >> 8);
                mIndex = 30 + 10 * i;
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[audioChannels].GFQT[i].SValue, ValuesTab.EQ_QTab);
                tmpData[mIndex] = (byte)(value & 0xff);
                tmpData[mIndex + 1] = (byte)(value >> 8);
            }
        }

        /// <summary>
        /// 输出声道初始化
        /// </summary>
        public static void ReverseDataOutPutInit(AudioChannels audioChannels)
        {
            //获取相关参数
            var tmpData = GlobalParameter.Instance.ChannelData[audioChannels];
            // The OutPutParameters index is the channel's enum value minus 8, while the AllEQParam
            // index is the value itself. For example, a channel whose value is 9 reads
            // OutPutParameters[1] and AllEQParam[9]. So the channel's value must be at least 8.
            int index = (byte)audioChannels - 8;
            int index2 = (byte)audioChannels;
            // The list is written in place up to offset 141, the end of the ten bands, so it must
            // hold at least 142 bytes.
            int mIndex = 0;
            ushort data;

            //左或右声道音乐音量
            tmpData[mIndex] = (byte)(GlobalParameter.Instance.OutPutParameters[index].MusicVolume & 0xff);
            tmpData[mIndex + 1] = (byte)(GlobalParameter.Instance.OutPutParameters[index].MusicVolume >> 8);
            mIndex = 2;
            //左或右声道音乐气压
            tmpData[mIndex] = (byte)(GlobalParameter.Instance.OutPutParameters[index].MusicPhase & 0xff);
            tmpData[mIndex + 1] = (byte)((ushort)(GlobalParameter.Instance.OutPutParameters[index].MusicPhase) >> 8);
            mIndex = 4;
            //左或右声道直达音量
            tmpData[mIndex] = (byte)(GlobalParameter.Instance.OutPutParameters[index].DirectSoundVolume & 0xff);
            tmpData[mIndex + 1] = (byte)(GlobalParameter.Instance.OutPutParameters[index].DirectSoundVolume >> 8);
            mIndex = 6;
            //左或右声道直达气压
            tmpData[mIndex] = (byte)(GlobalParameter.Instance.OutPutParameters[index].DirectSoundPhase & 0xff);
            tmpData[mIndex + 1] = (byte)((ushort)(GlobalParameter.Instance.OutPutParameters[index].DirectSoundPhase) >> 8);
            mIndex = 8;
            //回声A音量
            tmpData[mIndex] = (byte)(GlobalParameter.Instance.OutPutParameters[index].EchoAVolume & 0xff);
            tmpData[mIndex + 1] = (byte)(GlobalParameter.Instance.OutPutParameters[index].EchoAVolume >> 8);
            mIndex = 10;
            //回声A气压
            tmpData[mIndex] = (byte)(GlobalParameter.Instance.OutPutParameters[index].EchoAPhase & 0xff);
            tmpData[mIndex + 1] = (byte)((ushort)GlobalParameter.Instance.OutPutParameters[index].EchoAPhase >> 8);
            mIndex = 12;
            //回声B音量
            tmpData[mIndex] = (byte)(GlobalParameter.Instance.OutPutParameters[index].EchoBVolume & 0xff);
            tmpData[mIndex + 1] = (byte)(GlobalParameter.Instance.OutPutParameters[index].EchoBVolume >> 8);
            mIndex = 14;
            //回声B气压
            tmpData[mIndex] = (byte)(GlobalParameter.Instance.OutPutParameters[index].EchoBPhase & 0xff);
            tmpData[mIndex + 1] = (byte)((ushort)(GlobalParameter.Instance.OutPutParameters[index].EchoBPhase) >> 8);
            mIndex = 16;
            //混响音量
            tmpData[mIndex] = (byte)(GlobalParameter.Instance.OutPutParameters[index].ReverbVolume & 0xff);
            tmpData[mIndex + 1] = (byte)(GlobalParameter.Instance.OutPutParameters[index].ReverbVolume >> 8);
            mIndex = 18;
            //混响压力
            tmpData[mIndex] = (byte)(GlobalParameter.Instance.OutPutParameters[index].ReverbPhase & 0xff);
            tmpData[mIndex + 1] = (byte)((ushort)(GlobalParameter.Instance.OutPutParameters[index].ReverbPhase) >> 8);
            mIndex = 20;
            //延时时间 
            data = (ushort)Math.Round(GlobalParameter.Instance.OutPutParameters[index].Delay * 10.0);
            // Delay is scaled by 10 and rounded by Math.Round, whose default midpoint rule rounds
            // to the even neighbour. For example, 1.25 gives 12.5 and is stored as 12, while 3.75
            // gives 37.5 and is stored as 38.
            tmpData[mIndex] = (byte)(data & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8);

            mIndex = 22;
            tmpData[mIndex] = (byte)(GlobalParameter.Instance.OutPutParameters[index].Mute & 0xff);
            tmpData[mIndex + 1] = (byte)(GlobalParameter.Instance.OutPutParameters[index].Mute >> 8);
            // 限幅器启动电平
            mIndex = 24;
            // The limiter level is shifted by 14 here, so -14 gives 0 and 0 gives 14. The
            // microphone channels shift by 34 instead.
            tmpData[mIndex] = (byte)((GlobalParameter.Instance.OutPutParameters[index].LimiterStartupLevel + 14) & 0xff);
            tmpData[mIndex + 1] = (byte)((ushort)(GlobalParameter.Instance.OutPutParameters[index].LimiterStartupLevel + 14) >> 8);

            // 限幅器启动时间
            mIndex = 26;
            // The limiter times and ratio are read into ushort locals, so each already fits the
            // two bytes written for it.
            ushort LimiterStartTime = GlobalParameter.Instance.OutPutParameters[index].LimiterStartTime;
            tmpData[mIndex] = (byte)(LimiterStartTime & 0xff);
            tmpData[mIndex + 1] = (byte)((LimiterStartTime >> 8) & 0xff);

            // 限幅器释放时间
            mIndex = 28;
            ushort LimiterRealseTime = GlobalParameter.Instance.OutPutParameters[index].LimiterRealseTime;
            tmpData[mIndex] = (byte)(LimiterRealseTime & 0xff);
            tmpData[mIndex + 1] = (byte)((LimiterRealseTime >> 8) & 0xff);

            // 限幅器压缩比
            mIndex = 30;
            ushort LimiterCompressionRatio = GlobalParameter.Instance.OutPutParameters[index].LimiterCompressionRatio;
            tmpData[mIndex] = (byte)(LimiterCompressionRatio & 0xff);
            tmpData[mIndex + 1] = (byte)((LimiterCompressionRatio >> 8) & 0xff);

            // 低通切点类型
            mIndex = 32;
            // The L and H words come from AllEQParam[index2]. In LType >> 8 & 0xff the shift binds
            // tighter than the mask, so the result is the high byte.
            tmpData[mIndex] = (byte)(GlobalParameter.Instance.AllEQParam[index2].LType & 0xff);
            tmpData[mIndex + 1] = (byte)(GlobalParameter.Instance.AllEQParam[index2].LType >> 8 & 0xff);

            // 低通截止频率
            mIndex = 34;
            // The cutoff is the FindClosestIndex result against FreqTable, narrowed to ushort
            // before it is split.
            ushort L_VAL = (ushort)GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[index2].L_VAL, ValuesTab.FreqTable);
            tmpData[mIndex] = (byte)(L_VAL & 0xff);
            tmpData[mIndex + 1] = (byte)((L_VAL >> 8) & 0xff);

            // 高通切点类型
            mIndex = 36;
            tmpData[mIndex] = (byte)(GlobalParameter.Instance.AllEQParam[index2].HType & 0xff);
            tmpData[mIndex + 1] = (byte)(((ushort)(GlobalParameter.Instance.AllEQParam[index2].HType) >> 8) & 0xff);

            // 高通截止频率
            mIndex = 38;
            ushort H_VAL = (ushort)GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[index2].H_VAL, ValuesTab.FreqTable);
            tmpData[mIndex] = (byte)(H_VAL & 0xff);
            tmpData[mIndex + 1] = (byte)((H_VAL >> 8) & 0xff);

            // 混响开关
            mIndex = 40;
            tmpData[mIndex] = (byte)(GlobalParameter.Instance.AllEQParam[index2].ByBass ? 1 : 0);
            tmpData[mIndex + 1] = 0;

            // 10段参数初始化
            for (int i = 0; i < 10; i++)
            {
                // Bands begin at offset 42, so band 9 covers offsets 132 to 141. Gain, Q and S are
                // cast to double before the lookup, and each result is narrowed to ushort before
                // it is split.
                mIndex = 42 + 10 * i;
                tmpData[mIndex] = (byte)(GlobalParameter.Instance.AllEQParam[index2].GFQT[i].PEQ_T & 0xff);
                tmpData[mIndex + 1] = (byte)(GlobalParameter.Instance.AllEQParam[index2].GFQT[i].PEQ_T >> 8 & 0xff);
                mIndex = 44 + 10 * i;
                ushort Freq = (ushort)GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[index2].GFQT[i].Freq, ValuesTab.FreqTable);
                tmpData[mIndex] = (byte)(Freq & 0xff);
                tmpData[mIndex + 1] = (byte)((Freq) >> 8 & 0xff);
                mIndex = 46 + 10 * i;
                ushort Gain = (ushort)GlobalParameter.Instance.FindClosestIndex((double)(GlobalParameter.Instance.AllEQParam[index2].GFQT[i].Gain), ValuesTab.EQ_GainTab);
                tmpData[mIndex] = (byte)(Gain & 0xff);
                tmpData[mIndex + 1] = (byte)(((Gain) >> 8) & 0xff);
                mIndex = 48 + 10 * i;
                ushort QValue = (ushort)GlobalParameter.Instance.FindClosestIndex((double)(GlobalParameter.Instance.AllEQParam[index2].GFQT[i].QValue), ValuesTab.EQ_QTab);
                tmpData[mIndex] = (byte)(QValue & 0xff);
                tmpData[mIndex + 1] = (byte)(((QValue) >> 8) & 0xff);
                mIndex = 50 + 10 * i;
                ushort SValue = (ushort)GlobalParameter.Instance.FindClosestIndex((double)(GlobalParameter.Instance.AllEQParam[index2].GFQT[i].SValue), ValuesTab.EQ_QTab);
                tmpData[mIndex] = (byte)(SValue & 0xff);
                tmpData[mIndex + 1] = (byte)(((SValue) >> 8) & 0xff);
            }
        }

        /// <summary>
        /// 录音/评分界面初始化
        /// </summary>
        public static void DataRecordingScoringReverseInit()
        {
            //获取相关参数
            var tmpData = GlobalParameter.Instance.ChannelData[BlankApp.Enums.AudioChannels.RECORDINGSCORING];

            //通道编号,12通道:录音输出声道
            int index = 12;
            // This block takes its mix settings from OutPutParameters[20's partner index, 12] and
            // its filters and bands from AllEQParam[20]. Both indices are fixed rather than taken
            // from an enum value. It is written in place up to offset 63, so the RECORDINGSCORING
            // list needs at least 64 bytes.
            int index2 = 20;
            int mIndex = 0;
            //通道音乐音量
            ushort data = GlobalParameter.Instance.OutPutParameters[index].MusicVolume;
            tmpData[mIndex] = (byte)(data & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);

            mIndex = 2;
            // Phase values are cast to ushort, while volume values are assigned to data directly.
            data = (ushort)GlobalParameter.Instance.OutPutParameters[index].MusicPhase;
            tmpData[mIndex] = (byte)((data) & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
            mIndex = 4;
            data = GlobalParameter.Instance.OutPutParameters[index].DirectSoundVolume;
            tmpData[mIndex] = (byte)((data) & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
            mIndex = 6;
            data = (ushort)GlobalParameter.Instance.OutPutParameters[index].DirectSoundPhase;
            tmpData[mIndex] = (byte)((data) & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
            mIndex = 8;
            data = GlobalParameter.Instance.OutPutParameters[index].EchoAVolume;
            tmpData[mIndex] = (byte)((data) & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
            mIndex = 10;
            data = (ushort)GlobalParameter.Instance.OutPutParameters[index].EchoAPhase;
            tmpData[mIndex] = (byte)((data) & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
            mIndex = 12;
            data = GlobalParameter.Instance.OutPutParameters[index].EchoBVolume;
            tmpData[mIndex] = (byte)((data) & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
            mIndex = 14;
            data = (ushort)GlobalParameter.Instance.OutPutParameters[index].EchoBPhase;
            tmpData[mIndex] = (byte)((data) & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
            mIndex = 16;
            data = GlobalParameter.Instance.OutPutParameters[index].ReverbVolume;
            tmpData[mIndex] = (byte)((data) & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
            mIndex = 18;
            data = (ushort)GlobalParameter.Instance.OutPutParameters[index].ReverbPhase;
            tmpData[mIndex] = (byte)((data) & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
            mIndex = 20;
            // Unlike the output channels, which send one Mute word, this block sends separate
            // LMute and RMute words at offsets 20 and 22. It has no delay or limiter fields, so
            // the filters start at offset 24.
            data = GlobalParameter.Instance.OutPutParameters[index].LMute;
            tmpData[mIndex] = (byte)((data) & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
            mIndex = 22;
            data = GlobalParameter.Instance.OutPutParameters[index].RMute;
            tmpData[mIndex] = (byte)((data) & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
            mIndex = 24;
            // The L and H types and cutoffs fill offsets 24 to 31. The cutoffs are
            // FindClosestIndex results against FreqTable.
            data = (ushort)GlobalParameter.Instance.AllEQParam[index2].LType;
            tmpData[mIndex] = (byte)((data) & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
            mIndex = 26;
            var L_VAL = GlobalParameter.Instance.AllEQParam[index2].L_VAL;
            var value = GlobalParameter.Instance.FindClosestIndex(L_VAL, ValuesTab.FreqTable);
            tmpData[mIndex] = (byte)(value & 0xff);
            tmpData[mIndex + 1] = (byte)(value >> 8 & 0xff);
            mIndex = 28;
            data = (ushort)GlobalParameter.Instance.AllEQParam[index2].HType;
            tmpData[mIndex] = (byte)((data) & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
            mIndex = 30;
            var H_VAL = GlobalParameter.Instance.AllEQParam[index2].H_VAL;
            value = GlobalParameter.Instance.FindClosestIndex(H_VAL, ValuesTab.FreqTable);
            tmpData[mIndex] = (byte)(value & 0xff);
            tmpData[mIndex + 1] = (byte)(value >> 8 & 0xff);
            mIndex = 32;
            // ByBass becomes 1 or 0 at offset 32, and the high byte is written as 0.
            data = (ushort)(GlobalParameter.Instance.AllEQParam[index2].ByBass == true ? 1 : 0);
            tmpData[mIndex] = (byte)(data & 0xff);
            tmpData[mIndex + 1] = 0;
            //3段参数初始化
            for (int i = 0; i < 3; i++)
            {
                // Three bands start at offset 34, ten bytes each, and end at offset 63.
                mIndex = 34 + 10 * i;
                tmpData[mIndex] = (byte)(GlobalParameter.Instance.AllEQParam[index2].GFQT[i].PEQ_T & 0xff);
                tmpData[mIndex + 1] = (byte)(GlobalParameter.Instance.AllEQParam[index2].GFQT[i].PEQ_T >> 8 & 0xff);
                mIndex = 36 + 10 * i;
                data = (ushort)GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[index2].GFQT[i].Freq, ValuesTab.FreqTable);
                tmpData[mIndex] = (byte)((data) & 0xff);
                tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
                mIndex = 38 + 10 * i;
                data = (ushort)GlobalParameter.Instance.FindClosestIndex((double)GlobalParameter.Instance.AllEQParam[index2].GFQT[i].Gain, ValuesTab.EQ_GainTab);
                tmpData[mIndex] = (byte)((data) & 0xff);
                tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
                mIndex = 40 + 10 * i;
                data = (ushort)GlobalParameter.Instance.FindClosestIndex((double)GlobalParameter.Instance.AllEQParam[index2].GFQT[i].QValue, ValuesTab.EQ_QTab);
                tmpData[mIndex] = (byte)((data) & 0xff);
                tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
                mIndex = 42 + 10 * i;
                data = (ushort)GlobalParameter.Instance.FindClosestIndex((double)GlobalParameter.Instance.AllEQParam[index2].GFQT[i].SValue, ValuesTab.EQ_QTab);
                tmpData[mIndex] = (byte)((data) & 0xff);
                tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
            }
        }

        /// <summary>
        /// 低频强化初始化
        /// </summary>
        public static void DataBassMidHighBoostReverseInit()
        {
            // 获取相关参数
            int audioChannels = (int)(BlankApp.Enums.AudioChannels.MUSICBASSBHB);
            // Music bands come from AllEQParam at MUSICBASSBHB's value and microphone bands from
            // AllEQParam at MICBASSBHB's value. Both are written into the single MUSICBASSBHB
            // list, which needs at least 86 bytes.
            int audioChannels2 = (int)(BlankApp.Enums.AudioChannels.MICBASSBHB);   
            var tmpData = GlobalParameter.Instance.ChannelData[BlankApp.Enums.AudioChannels.MUSICBASSBHB];
         
            // 音乐低中高频强化运动步长
            int mIndex = 0;
            ushort data;
            // The gain step is a ushort stored unscaled at offsets 0 and 1.
            data = GlobalParameter.Instance.BassMidHighBoostParameters.GainStep;
            tmpData[mIndex] = (byte)(data & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
            // 6段均衡参数初始化
            for (int i = 0; i < 3; i++)
            {
                // Three music bands fill offsets 2 to 31, ten bytes each: type, then the
                // frequency, gain, Q and S lookups.
                mIndex = 2 + 10 * i;
                tmpData[mIndex] = (byte)(GlobalParameter.Instance.AllEQParam[audioChannels].GFQT[i].PEQ_T & 0xff);
                tmpData[mIndex + 1] = (byte)(GlobalParameter.Instance.AllEQParam[audioChannels].GFQT[i].PEQ_T >> 8 & 0xff);
                mIndex = 4 + 10 * i;
                int value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[audioChannels].GFQT[i].Freq, ValuesTab.FreqTable);
                tmpData[mIndex] = (byte)(value & 0xff);
                tmpData[mIndex + 1] = (byte)(value >> 8 & 0xff);
                mIndex = 6 + 10 * i;
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[audioChannels].GFQT[i].Gain, ValuesTab.EQ_GainTab);
                tmpData[mIndex] = (byte)(value & 0xff);
                tmpData[mIndex + 1] = (byte)(value >> 8 & 0xff);
                mIndex = 8 + 10 * i;
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[audioChannels].GFQT[i].QValue, ValuesTab.EQ_QTab);
                tmpData[mIndex] = (byte)(value & 0xff);
                tmpData[mIndex + 1] = (byte)(value >> 8 & 0xff);
                mIndex = 10 + 10 * i;
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[audioChannels].GFQT[i].SValue, ValuesTab.EQ_QTab);
                tmpData[mIndex] = (byte)(value & 0xff);
                tmpData[mIndex + 1] = (byte)(value >> 8 & 0xff);
            }
            // Three microphone bands follow at offsets 32 to 61, directly after the music bands
            // and in the same layout.
            for (int i = 0; i < 3; i++)
            {
                mIndex = 32 + 10 * i;
                tmpData[mIndex] = (byte)(GlobalParameter.Instance.AllEQParam[audioChannels2].GFQT[i].PEQ_T & 0xff);
                tmpData[mIndex + 1] = (byte)(GlobalParameter.Instance.AllEQParam[audioChannels2].GFQT[i].PEQ_T >> 8 & 0xff);
                mIndex = 34 + 10 * i;
                int value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[audioChannels2].GFQT[i].Freq, ValuesTab.FreqTable);
                tmpData[mIndex] = (byte)(value & 0xff);
                tmpData[mIndex + 1] = (byte)(value >> 8 & 0xff);
                mIndex = 36 + 10 * i;
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[audioChannels2].GFQT[i].Gain, ValuesTab.EQ_GainTab);
                tmpData[mIndex] = (byte)(value & 0xff);
                tmpData[mIndex + 1] = (byte)(value >> 8 & 0xff);
                mIndex = 38 + 10 * i;
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[audioChannels2].GFQT[i].QValue, ValuesTab.EQ_QTab);
                tmpData[mIndex] = (byte)(value & 0xff);
                tmpData[mIndex + 1] = (byte)(value >> 8 & 0xff);
                mIndex = 40 + 10 * i;
                value = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.AllEQParam[audioChannels2].GFQT[i].SValue, ValuesTab.EQ_QTab);
                tmpData[mIndex] = (byte)(value & 0xff);
                tmpData[mIndex + 1] = (byte)(value >> 8 & 0xff);
            }
            // 音乐低开频强化动态衰减量
            mIndex = 62;
            // Each of the twelve boost limits is stored as value*5+120. For example, -24 gives 0,
            // 0 gives 120 and 3 gives 135. If the value is fractional, 1.5 gives 127.5, which the
            // ushort cast truncates to 127. Values below -24 fall outside the non-negative
            // encoding.
            data = (ushort)(GlobalParameter.Instance.BassMidHighBoostParameters.MusicLowBoostMaxGain * 5 + 120 );
            tmpData[mIndex] = (byte)(data & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
            // 音乐低频强化动态最大衰减
            mIndex = 64;
            // Each band has a gain word followed by an attenuation word, so the music limits run
            // low, mid, high at offsets 62 to 73.
            data = (ushort)(GlobalParameter.Instance.BassMidHighBoostParameters.MusicLowBoostMaxAttenuation * 5 + 120);
            tmpData[mIndex] = (byte)(data & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
            // 音乐中频强化动态衰减值
            mIndex = 66;
            data = (ushort)(GlobalParameter.Instance.BassMidHighBoostParameters.MusicMidBoostMaxGain * 5 + 120 );
            tmpData[mIndex] = (byte)(data & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
            // 音乐中开频强化动态最大衰减
            mIndex = 68;
            data = (ushort)(GlobalParameter.Instance.BassMidHighBoostParameters.MusicMidBoostMaxAttenuation * 5 + 120);
            tmpData[mIndex] = (byte)(data & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
            // 音乐高频强化动态衰减值
            mIndex = 70;
            data = (ushort)(GlobalParameter.Instance.BassMidHighBoostParameters.MusicHighBoostMaxGain * 5 + 120);
            tmpData[mIndex] = (byte)(data & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
            // 音乐高频强化动态最大衰减
            mIndex = 72;
            data = (ushort)(GlobalParameter.Instance.BassMidHighBoostParameters.MusicHighBoostMaxAttenuation * 5 + 120);
            tmpData[mIndex] = (byte)(data & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
            // 话筒低频强化动态衰减值
            mIndex = 74;
            // The microphone limits at offsets 74 to 85 follow the music limits, using the same
            // low, mid, high order and the same value*5+120 encoding.
            data = (ushort)(GlobalParameter.Instance.BassMidHighBoostParameters.MicLowBoostMaxGain *5 + 120);
            tmpData[mIndex] = (byte)(data & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
            // 话筒低频强化动态最大衰减
            mIndex = 76;
            data = (ushort)(GlobalParameter.Instance.BassMidHighBoostParameters.MicLowBoostMaxAttenuation * 5 + 120);
            tmpData[mIndex] = (byte)(data & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
            // 话筒中频强化动态衰减值
            mIndex = 78;
            data = (ushort)(GlobalParameter.Instance.BassMidHighBoostParameters.MicMidBoostMaxGain *5 + 120);
            tmpData[mIndex] = (byte)(data & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
            // 话筒中频强化动态最大衰减
            mIndex = 80;
            data = (ushort)(GlobalParameter.Instance.BassMidHighBoostParameters.MicMidBoostMaxAttenuation * 5 + 120);
            tmpData[mIndex] = (byte)(data & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
            // 话筒高频强化动态衰减值
            mIndex = 82;
            data = (ushort)(GlobalParameter.Instance.BassMidHighBoostParameters.MicHighBoostMaxGain *5 + 120);
            tmpData[mIndex] = (byte)(data & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
            // 话筒高频强化动态最大衰减
            mIndex = 84;
            // The high-frequency attenuation at offsets 84 and 85 is the last word of the block.
            data = (ushort)(GlobalParameter.Instance.BassMidHighBoostParameters.MicHighBoostMaxAttenuation * 5 + 120);
            tmpData[mIndex] = (byte)(data & 0xff);
            tmpData[mIndex + 1] = (byte)(data >> 8 & 0xff);
        }

    }
}
