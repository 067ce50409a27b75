/*
 * Stand-in for the DSP device (not the real hardware). It listens on a loopback TCP port and
 * answers the link protocol from its own memory: the 26 channel blocks, 16 user and 16 hidden mode
 * names and the settings registers. Reads are answered from that memory, writes change it and are
 * acknowledged with [WriteCtl, module, register]. It keeps one image for every mode and only
 * records which mode is chosen. It makes no sound, so its meters read silence.
 */
using BlankApp.Enums;
using BlankApp.Link;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Device
{
    public class DeviceServer
    {
        /// <summary>
        /// Byte length of each channel block, modules 0 to 25.
        /// </summary>
        public static readonly int[] BlockLengths =
        {
            190, 150, 62, 230, 230, 98, 98, 92,
            142, 142, 142, 142, 142, 142, 142, 142, 142, 142, 142, 142,
            64, 86, 52, 52, 52, 22,
        };
        private const int BlockRead = 50;
        private const byte HideModeNameWrite = 33;

        public readonly byte[][] Image = BlockLengths.Select(n => new byte[n]).ToArray();
        public readonly string[] ModeNames = Enumerable.Range(1, 16).Select(i => "UserMode" + i.ToString("D2")).ToArray();
        public readonly string[] HideModeNames = Enumerable.Range(1, 16).Select(i => "HideMode" + i.ToString("D2")).ToArray();
        /// <summary>
        /// Single-byte settings registers and their values.
        /// </summary>
        public readonly Dictionary<SystemEnums, byte> Settings = new Dictionary<SystemEnums, byte>
        {
            [SystemEnums.LoadDeviceMode] = 0,
            [SystemEnums.HideLoadDeviceMode] = 0,
            [SystemEnums.IsShowSync] = 1,
            [SystemEnums.ShowHiddenView] = 1,
            [SystemEnums.ShowRecordingScoringView] = 1,
            [SystemEnums.MusicSourceNumber] = 5,
            [SystemEnums.PanelLock] = 0,
        };
        public string Password = "1234";
        public int InitialMode;

        private readonly TcpListener listener;
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private readonly object gate = new object();

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public DeviceServer(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            // Pitch shift register 3 of MusicLeft: 7 is no shift.
            Image[0][6] = 7;
        }

        public void Start()
        {
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stops listening and drops every connection.
        /// </summary>
        public void Stop()
        {
            listener.Stop();
            lock (gate)
            {
                clients.ForEach(c => c.Close());
                clients.Clear();
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    lock (gate) clients.Add(client);
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                // Stopped.
            }
        }

        private void Serve(TcpClient client)
        {
            FrameReader reader = new FrameReader();
            byte[] buffer = new byte[1024];
            try
            {
                NetworkStream stream = client.GetStream();
                int count;
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    foreach (byte[] packet in reader.Push(buffer, count))
                    {
                        byte[] reply = Frame.Encode(Handle(packet));
                        stream.Write(reply, 0, reply.Length);
                    }
                }
            }
            catch (Exception)
            {
                // Connection gone.
            }
            client.Close();
        }

        /// <summary>
        /// Applies one request and returns the answer packet.
        /// </summary>
        public byte[] Handle(byte[] packet)
        {
            lock (gate)
            {
                ReadWriteEnums method = (ReadWriteEnums)packet[0];
                byte module = packet[1];
                byte register = packet[2];
                ushort[] words = new ushort[(packet.Length - 3) / 2];
                for (int i = 0; i < words.Length; i++)
                {
                    words[i] = (ushort)(packet[3 + i * 2] | packet[4 + i * 2] << 8);
                }
                if (method == ReadWriteEnums.ReadCtl && module == (byte)AudioChannels.DeviceSettings && register == (byte)SystemEnums.LoadDeviceDataToPC)
                {
                    // A block read is answered under the block's own module and start register.
                    return Reply(method, (byte)words[0], (byte)words[1], Block(words[0], words[1]));
                }
                if (method == ReadWriteEnums.ReadCtl)
                {
                    return Reply(method, module, register, Read(module, register, words));
                }
                Write(module, register, words);
                return Reply(method, module, register, new byte[0]);
            }
        }

        private static byte[] Reply(ReadWriteEnums method, byte module, byte register, byte[] payload)
        {
            return new byte[] { (byte)method, module, register }.Concat(payload).ToArray();
        }

        private byte[] Read(byte module, byte register, ushort[] words)
        {
            if (module == (byte)AudioChannels.VolumeIndicator)
            {
                // Meters 0..9 silent; byte 10 is the current pitch shift.
                byte[] levels = new byte[12];
                levels[10] = Image[0][6];
                return levels;
            }
            if (module < BlockLengths.Length)
            {
                return Block(module, register);
            }
            if (module != (byte)AudioChannels.DeviceSettings)
            {
                return new byte[0];
            }
            SystemEnums setting = (SystemEnums)register;
            switch (setting)
            {
                case SystemEnums.DeviceModeName:
                    return Name(ModeNames[words[0] % 16], words[0]);
                case SystemEnums.HideDeviceModeName:
                    return Name(HideModeNames[words[0] % 16], words[0]);
                case SystemEnums.PanelLockPassword:
                    return Encoding.ASCII.GetBytes(Password);
                default:
                    return Settings.TryGetValue(setting, out byte value) ? new[] { value } : new byte[0];
            }
        }

        /// <summary>
        /// Up to 25 registers of a block from the start register on.
        /// </summary>
        private byte[] Block(int module, int register)
        {
            if (module >= Image.Length) return new byte[0];
            byte[] block = Image[module];
            int start = Math.Min(register * 2, block.Length);
            return block.Skip(start).Take(BlockRead).ToArray();
        }

        /// <summary>
        /// 20 space-padded ASCII bytes and the name's index.
        /// </summary>
        private static byte[] Name(string name, ushort index)
        {
            return Encoding.ASCII.GetBytes(name.PadRight(20).Substring(0, 20)).Append((byte)index).ToArray();
        }

        private static string Text(ushort[] words, int from)
        {
            return new string(words.Skip(from).Select(w => (char)(w & 0xFF)).ToArray());
        }

        private void Write(byte module, byte register, ushort[] words)
        {
            if (module < BlockLengths.Length)
            {
                byte[] block = Image[module];
                for (int i = 0; i < words.Length && register * 2 + i * 2 + 1 < block.Length; i++)
                {
                    block[register * 2 + i * 2] = (byte)words[i];
                    block[register * 2 + i * 2 + 1] = (byte)(words[i] >> 8);
                }
                return;
            }
            if (module != (byte)AudioChannels.DeviceSettings || words.Length == 0)
            {
                // EqualizerReset and anything unknown is only acknowledged.
                return;
            }
            switch (register)
            {
                case (byte)SystemEnums.DownPCDataToDevice:
                    if (words[0] >= Image.Length) return;
                    byte[] target = Image[words[0]];
                    for (int i = 2; i < words.Length && words[1] * 2 + i - 2 < target.Length; i++)
                    {
                        target[words[1] * 2 + i - 2] = (byte)words[i];
                    }
                    break;
                case (byte)SystemEnums.SaveDeviceMode:
                    ModeNames[words[0] % 16] = Text(words, 2).TrimEnd();
                    break;
                case HideModeNameWrite:
                    HideModeNames[words[0] % 16] = Text(words, 2).TrimEnd();
                    break;
                case (byte)SystemEnums.PanelLockPassword:
                    Password = Text(words, 0);
                    break;
                case (byte)DeviceSettingsParameterId.RecordingScoreInterfaceDisplay:
                    InitialMode = words[0];
                    break;
                default:
                    if (Settings.ContainsKey((SystemEnums)register))
                    {
                        Settings[(SystemEnums)register] = (byte)words[0];
                    }
                    break;
            }
        }
    }
}
