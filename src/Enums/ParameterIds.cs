/*
 * Register numbers inside the channel blocks. A register is the byte offset of its word in the
 * block divided by 2, the same rule the block reads and the decoders in GlobalParameter follow.
 */
namespace BlankApp.Enums
{
    /// <summary>Registers of the MusicLeft block (module 0).</summary>
    public enum MusicLeftParameterId : byte
    {
        InputGain = 0,
        PitchShift = 3,
        MusicLRSync = 8,
        AutoManualSelection = 85,
        SingDanceSelection = 86,
        MusicInputChoice = 88,
        MainOutputLRSync = 89,
        SurroundLRSync = 90,
    }

    /// <summary>Registers of the echo blocks (modules 5 and 6).</summary>
    public enum EchoParameterId : byte
    {
        EchoAVolume = 0,
        EchoADirectSound = 2,
        EchoAPreDelay = 4,
        EchoADelayTime = 5,
        EchoARepeatRatio = 6,
        RightChannelPreDelay = 7,
        RightChannelDelay = 8,
    }

    /// <summary>Registers of the reverb block (module 7).</summary>
    public enum ReverbParameterId : byte
    {
        ReverbVolume = 0,
        ReverbDirectSound = 2,
        ReverbPreDelay = 4,
        ReverbTime = 5,
    }

    /// <summary>Registers of the microphone blocks (modules 3 and 4).</summary>
    public enum MICParameterId : byte
    {
        SyncToMICB = 13,
    }

    /// <summary>Registers of the bass/mid/high boost block (module 21).</summary>
    public enum LowMidHighBoostParameterId : byte
    {
        GainStep = 0,
    }

    /// <summary>Registers of the DeviceSettings module (30) written by the settings page.</summary>
    public enum DeviceSettingsParameterId : byte
    {
        RecordingScoreInterfaceDisplay = 13,
    }

    /// <summary>
    /// Dynamic EQ band registers: band n uses the value plus 10·n, in the order enable, type,
    /// frequency, gain, Q, S, threshold, attack, release, ratio.
    /// </summary>
    public enum PeqGain
    {
        Switch = 2,
        F = 3,
        Gain = 4,
        Q = 5,
        S = 6,
    }

    public enum DynamicType
    {
        Start = 1,
        Threshold = 7,
        Attack = 8,
        Release = 9,
        Ratio = 10,
    }

    /// <summary>
    /// Filter type of an EQ point, as GFQModel.PEQ_T holds it.
    /// </summary>
    public enum PEQType
    {
        Cut = 0,
        Standard = 1,
        LS = 2,
        HS = 3,
    }
}
