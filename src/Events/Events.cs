/*
 * The events the views and view models exchange through the event aggregator, with their
 * payloads.
 */
using BlankApp.Models;
using Prism.Events;
using System;

namespace BlankApp.Events
{
    /// <summary>
    /// A dialog window was closed; the payload names the dialog ("SysPanel").
    /// </summary>
    public class CloseDialogEvent : PubSubEvent<string>
    {
    }

    /// <summary>
    /// A mode load from the device has started; the main window shows its progress.
    /// </summary>
    public class LoadingEvent : PubSubEvent<bool>
    {
    }

    /// <summary>
    /// The spectrum display was switched on (true) or off.
    /// </summary>
    public class ShowSpectrumEvent : PubSubEvent<bool>
    {
    }

    /// <summary>
    /// The EQ of the named view changed; its chart redraws.
    /// </summary>
    public class UpdateChatViewEvent : PubSubEvent<string>
    {
    }

    /// <summary>
    /// A new spectrum frame from the sound capture.
    /// </summary>
    public class UpdateSoundViewEvent : PubSubEvent<SoundModel>
    {
    }

    /// <summary>
    /// The Auto/Sing/Disco choice changed on the settings page.
    /// </summary>
    public class UpdataAutoSingDiscoEvent : PubSubEvent<bool>
    {
    }

    /// <summary>
    /// A download of PC data to the device starts (IsShow) or ends with Message.
    /// </summary>
    public class UpdataDeviceEvent : PubSubEvent<PCLoadMode>
    {
    }

    /// <summary>
    /// A menu entry was chosen; the page whose view the entry names refreshes from the stored data.
    /// </summary>
    public class UpdateParametersEvent : PubSubEvent<MenuModel>
    {
    }

    public class PCLoadMode
    {
        public bool IsShow { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// One spectrum frame, in dB per frequency bin, for the charts whose EQ name contains ModuleName.
    /// </summary>
    public class SoundModel
    {
        public string ModuleName { get; set; }
        public double[] SoundSources { get; set; }
    }

    /// <summary>
    /// The raw meter bytes of a VolumeIndicator reply.
    /// </summary>
    public class UpdateLevelEventArgs : EventArgs
    {
        public byte[] Level { get; set; }
    }
}
