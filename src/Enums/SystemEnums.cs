/*
 * Registers of the DeviceSettings module. DeviceModeName must be 0 (the name step of the read
 * chain runs only while the marker is 0), IsShowSync is the L/R register 3 and PanelLockPassword
 * the password register 5; user names are written to register 1 and hidden names to 33.
 */
namespace BlankApp.Enums
{
    public enum SystemEnums : byte
    {
        DeviceModeName = 0,
        SaveDeviceMode = 1,
        IsShowSync = 3,
        LoadDeviceMode = 4,
        PanelLockPassword = 5,
        HideLoadDeviceMode = 6,
        ShowHiddenView = 7,
        ShowRecordingScoringView = 8,
        MusicSourceNumber = 9,
        PanelLock = 10,
        /// <summary>Read of 25 registers of a block; data is {module, start register}.</summary>
        LoadDeviceDataToPC = 11,
        /// <summary>Write of block bytes; data is {module, start register, one byte per word...}.</summary>
        DownPCDataToDevice = 12,
        HideDeviceModeName = 32,
        /// <summary>Marker after the read chain; no reply carries it.</summary>
        None = 255,
    }

    /// <summary>
    /// Byte 0 of every packet.
    /// </summary>
    public enum ReadWriteEnums : byte
    {
        ReadCtl = 1,
        WriteCtl = 2,
    }

    /// <summary>
    /// Which link the current communication runs on.
    /// </summary>
    public enum ConnectionType
    {
        USB,
        SerialPort,
        TCP,
    }
}
