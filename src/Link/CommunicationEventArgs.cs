/*
 * What a link reports: the kind of link, a received packet, and a timeout.
 */
using System;

namespace BlankApp.Link
{
    /// <summary>
    /// The kind of link CommunicationFactory creates. Its values follow ConnectionType's.
    /// </summary>
    public enum CommunicationType
    {
        Usb,
        SerialPort,
        Tcp,
    }

    /// <summary>
    /// One received packet without its framing: [method][module][register][payload].
    /// </summary>
    public class DataHandleEventArgs : EventArgs
    {
        public byte[] Packet { get; }

        public DataHandleEventArgs(byte[] packet)
        {
            Packet = packet;
        }
    }

    /// <summary>
    /// IsOnline true: an established link was lost. False: the attempt to connect failed.
    /// </summary>
    public class TimeOutEventArgs : EventArgs
    {
        public bool IsOnline { get; }
        public CommunicationType Type { get; }

        public TimeOutEventArgs(bool isOnline, CommunicationType type)
        {
            IsOnline = isOnline;
            Type = type;
        }
    }
}
