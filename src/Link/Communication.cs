/*
 * One link to the device. Connect opens the transport on a worker thread and sends the first read
 * of the load chain; from then on the worker sends the queued packets one at a time, each framed,
 * and waits for the device's answer (a read reply or a write acknowledgement) before the next,
 * trying each packet three times. A reader thread raises DataHandleEventHandler for every packet
 * that arrives; the first one makes the link online. A failed open, or a packet left unanswered,
 * raises TimeOutEventHandler once, with IsOnline saying whether the link had been online, and ends
 * the link; Close ends it without raising anything.
 */
using BlankApp.Enums;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;

namespace BlankApp.Link
{
    public abstract class Communication
    {
        private const int ReplyTimeout = 1000;
        private const int Attempts = 3;
        private const int PollPeriod = 500;

        public event EventHandler<TimeOutEventArgs> TimeOutEventHandler;
        public event EventHandler<DataHandleEventArgs> DataHandleEventHandler;
        /// <summary>
        /// Raised when the last queued DownPCDataToDevice write has been acknowledged.
        /// </summary>
        public event EventHandler FinishDownLoadPCDataToDeviceEvent;

        private volatile bool isOnline;
        public bool IsOnline => isOnline;
        public abstract ConnectionType Type { get; }

        /// <summary>
        /// The open transport; HID overrides Write and Read around it.
        /// </summary>
        protected Stream stream;
        private readonly BlockingCollection<byte[]> sendQueue = new BlockingCollection<byte[]>();
        private readonly AutoResetEvent replied = new AutoResetEvent(false);
        private Timer pollTimer;
        private int pollPending;
        private int downLoadPending;
        private int ended;
        private volatile bool closed;

        /// <summary>
        /// Opens the transport, or throws.
        /// </summary>
        protected abstract void Open();

        protected virtual void Write(byte[] frame)
        {
            stream.Write(frame, 0, frame.Length);
            stream.Flush();
        }

        /// <summary>
        /// Blocks until bytes arrive; 0 or an exception means the transport has ended.
        /// </summary>
        protected virtual int Read(byte[] buffer)
        {
            return stream.Read(buffer, 0, buffer.Length);
        }

        protected virtual void CloseTransport()
        {
            stream?.Dispose();
        }

        public void Connect()
        {
            new Thread(Run) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Ends the link without raising TimeOut. Packets still queued are dropped.
        /// </summary>
        public void Close()
        {
            closed = true;
            End();
        }

        /// <summary>
        /// Starts the meter poll: a VolumeIndicator read every half second, which also keeps
        /// checking that the device answers. A poll is queued only when the last one has gone.
        /// </summary>
        public void StartTimer()
        {
            if (pollTimer != null) return;
            pollTimer = new Timer(_ =>
            {
                if (Interlocked.Exchange(ref pollPending, 1) == 0)
                {
                    SendCommand(AudioChannels.VolumeIndicator, (byte)0, null, ReadWriteEnums.ReadCtl);
                }
            }, null, PollPeriod, PollPeriod);
        }

        /// <summary>
        /// Queues one packet: [rw][module][register], then each data word low byte first. Null
        /// data sends none. Safe from any thread; a packet for an ended link is dropped.
        /// </summary>
        public void SendCommand<TModule, TRegister>(TModule module, TRegister register, ushort[] data, ReadWriteEnums rw = ReadWriteEnums.WriteCtl)
            where TModule : IConvertible where TRegister : IConvertible
        {
            int count = data == null ? 0 : data.Length;
            byte[] packet = new byte[3 + count * 2];
            packet[0] = (byte)rw;
            packet[1] = module.ToByte(null);
            packet[2] = register.ToByte(null);
            for (int i = 0; i < count; i++)
            {
                packet[3 + i * 2] = (byte)data[i];
                packet[4 + i * 2] = (byte)(data[i] >> 8);
            }
            if (IsDownLoad(packet))
            {
                Interlocked.Increment(ref downLoadPending);
            }
            try
            {
                sendQueue.Add(packet);
            }
            catch (InvalidOperationException)
            {
                // The link has ended.
            }
        }

        private static bool IsDownLoad(byte[] packet)
        {
            return packet[0] == (byte)ReadWriteEnums.WriteCtl && packet[1] == (byte)AudioChannels.DeviceSettings
                && packet[2] == (byte)SystemEnums.DownPCDataToDevice;
        }

        private void Run()
        {
            try
            {
                Open();
                new Thread(Receive) { IsBackground = true }.Start();
                SendCommand(AudioChannels.DeviceSettings, SystemEnums.LoadDeviceDataToPC, new ushort[] { 0, 0 }, ReadWriteEnums.ReadCtl);
                foreach (byte[] packet in sendQueue.GetConsumingEnumerable())
                {
                    if (!Exchange(Frame.Encode(packet)))
                    {
                        break;
                    }
                    if (packet[1] == (byte)AudioChannels.VolumeIndicator)
                    {
                        pollPending = 0;
                    }
                    if (IsDownLoad(packet) && Interlocked.Decrement(ref downLoadPending) == 0 && !closed)
                    {
                        FinishDownLoadPCDataToDeviceEvent?.Invoke(this, EventArgs.Empty);
                    }
                }
            }
            catch (Exception)
            {
                // The transport would not open or broke while writing.
            }
            Fail();
        }

        /// <summary>
        /// Sends one frame and waits for any packet back, up to Attempts times.
        /// </summary>
        private bool Exchange(byte[] frame)
        {
            for (int i = 0; i < Attempts && !closed; i++)
            {
                replied.Reset();
                Write(frame);
                if (replied.WaitOne(ReplyTimeout))
                {
                    return true;
                }
            }
            return false;
        }

        private void Receive()
        {
            byte[] buffer = new byte[1024];
            FrameReader reader = new FrameReader();
            try
            {
                int count;
                while ((count = Read(buffer)) > 0)
                {
                    foreach (byte[] packet in reader.Push(buffer, count))
                    {
                        if (closed) return;
                        isOnline = true;
                        DataHandleEventHandler?.Invoke(this, new DataHandleEventArgs(packet));
                        replied.Set();
                    }
                }
            }
            catch (Exception)
            {
                // The transport was closed or broke.
            }
            Fail();
        }

        /// <summary>
        /// Ends the link and, unless Close ended it, reports the timeout once.
        /// </summary>
        private void Fail()
        {
            bool wasOnline = isOnline;
            if (End() && !closed)
            {
                ThreadPool.QueueUserWorkItem(_ => TimeOutEventHandler?.Invoke(this, new TimeOutEventArgs(wasOnline, (CommunicationType)Type)));
            }
        }

        /// <summary>
        /// Returns true only for the call that ended the link.
        /// </summary>
        private bool End()
        {
            if (Interlocked.Exchange(ref ended, 1) == 1) return false;
            isOnline = false;
            pollTimer?.Dispose();
            sendQueue.CompleteAdding();
            try
            {
                CloseTransport();
            }
            catch (Exception)
            {
                // Already broken.
            }
            return true;
        }
    }
}
