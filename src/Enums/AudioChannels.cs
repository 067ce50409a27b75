/*
 * Module numbers of the device. Each channel block is read and written under its number, and the
 * number is also the block's key in GlobalParameter.ChannelData and, for most blocks, its slot in
 * AllEQParam. Several names stand for one module: the decoder, the encoder and the read chain each
 * use their own, so the aliases share a value.
 */
namespace BlankApp.Enums
{
    public enum AudioChannels : byte
    {
        MusicLeft = 0,
        LEFTMUSIC = MusicLeft,
        LeftMusicEq = MusicLeft,
        MusicRight = 1,
        RIGHTMUSIC = MusicRight,
        RightMusicEq = MusicRight,
        DynamicEqualizer = 2,
        DYNAMICEQ = DynamicEqualizer,
        DSEE = DynamicEqualizer,
        MIC1 = 3,
        MIC2 = 4,
        ECHOA = 5,
        ECHOB = 6,
        REVERB = 7,
        ReverberationArg = REVERB,
        // Outputs 8..19: the output slot is the value less 8, the EQ slot the value itself.
        MainOutputLeftKaraoke = 8,
        MainOutputLeftDance = 9,
        MainOutputRightKaraoke = 10,
        MainOutputRightDance = 11,
        SurroundLeftKaraoke = 12,
        SurroundLeftDance = 13,
        SurroundRightKaraoke = 14,
        SurroundRightDance = 15,
        CenterKaraoke = 16,
        CenterDance = 17,
        SubwooferKaraoke = 18,
        SubwooferDance = 19,
        RecordingScoring = 20,
        RECORDINGSCORING = RecordingScoring,
        LowMidHighBoost = 21,
        BassMidHighBoost = LowMidHighBoost,
        MUSICBASSBHB = LowMidHighBoost,
        // Hidden blocks 22..24 keep their EQ one slot higher; MICBASSBHB is only the EQ slot 22.
        MusicHidden = 22,
        MICBASSBHB = MusicHidden,
        MICAHidden = 23,
        MICBHidden = 24,
        VolumeSettings = 25,
        SYSVOLUME = VolumeSettings,
        SysVolDef99 = VolumeSettings,
        /// <summary>Settings registers (names, modes, lock, password, block transfer).</summary>
        DeviceSettings = 30,
        /// <summary>Meter reads; the reply carries one raw level byte per meter.</summary>
        VolumeIndicator = 31,
        /// <summary>EQ reset writes; the register names the block to reset.</summary>
        EqualizerReset = 32,
    }
}
