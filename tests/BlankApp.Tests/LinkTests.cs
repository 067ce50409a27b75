using BlankApp.Common;
using BlankApp.Enums;
using BlankApp.Link;
using Device;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BlankApp.Tests
{
    /// <summary>
    /// The program's link against the device stand-in over loopback TCP.
    /// </summary>
    public class LinkTests : IDisposable
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
        private readonly DeviceServer device = new DeviceServer(0);
        private readonly BlockingCollection<byte[]> packets = new BlockingCollection<byte[]>();
        private readonly BlockingCollection<TimeOutEventArgs> timeOuts = new BlockingCollection<TimeOutEventArgs>();

        public LinkTests()
        {
            device.Start();
            NLogConfig.ControlerIP = IPAddress.Loopback.ToString();
            NLogConfig.ControlerPort = device.Port;
        }

        public void Dispose()
        {
            CommunicationFactory.communication.Close();
            device.Stop();
        }

        private Communication Connect(CommunicationType type, string portName = null)
        {
            CommunicationFactory.CreateCommunication(type, portName);
            Communication link = CommunicationFactory.communication;
            link.DataHandleEventHandler += (s, e) => packets.Add(e.Packet);
            link.TimeOutEventHandler += (s, e) => timeOuts.Add(e);
            link.Connect();
            return link;
        }

        private byte[] Next()
        {
            Assert.True(packets.TryTake(out byte[] packet, Wait), "no packet");
            return packet;
        }

        [Fact]
        public void Connect_ReceivesFirstBlockOfReadChain()
        {
            Communication link = Connect(CommunicationType.Tcp);

            byte[] packet = Next();
            // Connecting starts a read of the device. The first reply has a three-byte header
            // (read control, MusicLeft, 0), followed by the first 50 bytes of the device's first
            // image block.
            Assert.Equal(new byte[] { (byte)ReadWriteEnums.ReadCtl, (byte)AudioChannels.MusicLeft, 0 }, packet.Take(3));
            Assert.Equal(device.Image[0].Take(50), packet.Skip(3));
            Assert.True(link.IsOnline);
        }

        [Fact]
        public void DownLoadWrites_AreReadBackAndFinishOnce()
        {
            Communication link = Connect(CommunicationType.Tcp);
            int finished = 0;
            link.FinishDownLoadPCDataToDeviceEvent += (s, e) => Interlocked.Increment(ref finished);
            // Takes the packet that connecting triggers, so the takes below see only the replies
            // to these four commands.
            Next();

            link.SendCommand(AudioChannels.DeviceSettings, SystemEnums.DownPCDataToDevice, new ushort[] { 3, 0, 0x11, 0x22 });
            link.SendCommand(AudioChannels.DeviceSettings, SystemEnums.DownPCDataToDevice, new ushort[] { 3, 1, 0x33 });
            link.SendCommand((byte)3, (byte)3, new ushort[] { 0x1234 });
            link.SendCommand(AudioChannels.DeviceSettings, SystemEnums.LoadDeviceDataToPC, new ushort[] { 3, 0 }, ReadWriteEnums.ReadCtl);

            // The four commands give four replies in order. Only the first write acknowledgment
            // and the final read-back are checked.
            Assert.Equal(new byte[] { (byte)ReadWriteEnums.WriteCtl, 30, (byte)SystemEnums.DownPCDataToDevice }, Next());
            Next();
            Next();
            byte[] reply = Next();
            // After its header, the read-back holds 0x11, 0x22, 0x33, three zeros, then 0x1234
            // with the low byte first.
            Assert.Equal(new byte[] { 0x11, 0x22, 0x33, 0, 0, 0, 0x34, 0x12 }, reply.Skip(3).Take(8));
            // The two download writes raise the finish event only once. Interlocked is used
            // because the event fires off the test thread.
            Assert.Equal(1, finished);
        }

        [Fact]
        public void FailedConnect_TimesOutOfflineWithItsType()
        {
            device.Stop();
            // Usb with no port, a serial port that does not exist, and Tcp to the stopped device
            // must each time out. Each must report that it was never online and give its own type.
            foreach ((CommunicationType type, string port) in new[] { (CommunicationType.Usb, (string)null), (CommunicationType.SerialPort, "/dev/no-such-port"), (CommunicationType.Tcp, null) })
            {
                Communication link = Connect(type, port);
                Assert.True(timeOuts.TryTake(out TimeOutEventArgs e, Wait), type + " did not time out");
                Assert.False(e.IsOnline);
                Assert.Equal(type, e.Type);
                Assert.False(link.IsOnline);
            }
        }

        [Fact]
        public void LostLink_TimesOutOnline()
        {
            Communication link = Connect(CommunicationType.Tcp);
            Next();

            // The link was online when the device went away. So the time-out reports IsOnline
            // true, while the link itself goes offline.
            device.Stop();

            Assert.True(timeOuts.TryTake(out TimeOutEventArgs e, Wait));
            Assert.True(e.IsOnline);
            Assert.Equal(CommunicationType.Tcp, e.Type);
            Assert.False(link.IsOnline);
        }

        [Fact]
        public void FrameWithWrongSum_IsDropped()
        {
            device.Stop();
            // A bare listener replaces the device so the test can write raw bytes to the link;
            // port 0 lets the system pick a free port.
            TcpListener fake = new TcpListener(IPAddress.Loopback, 0);
            fake.Start();
            NLogConfig.ControlerPort = ((IPEndPoint)fake.LocalEndpoint).Port;
            Connect(CommunicationType.Tcp);
            using TcpClient client = fake.AcceptTcpClient();
            byte[] bad = Frame.Encode(new byte[] { 1, 0, 0, 9 });
            bad[bad.Length - 1]++;
            byte[] good = Frame.Encode(new byte[] { 1, 0, 0, 7 });
            // The last byte of the first frame is raised by one, which breaks its sum. Both frames
            // go out in one write, so the good frame must still be decoded right after the dropped
            // one.
            client.GetStream().Write(bad.Concat(good).ToArray());

            Assert.Equal(new byte[] { 1, 0, 0, 7 }, Next());
            // Nothing more may arrive within 500 ms, which shows the bad frame is not delivered in
            // any form.
            Assert.False(packets.TryTake(out _, 500));
            fake.Stop();
        }
    }
}
