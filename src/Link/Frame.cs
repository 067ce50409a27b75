/*
 * The framing shared by the USB, serial and TCP links and the device: A5 5A, the packet length as
 * a little-endian 16-bit number, the packet, and the 8-bit sum of the packet bytes. A packet is
 * [method][module][register][payload]. FrameReader finds frames in a byte stream that may split
 * or join them and skips whatever does not form a frame with a good sum.
 */
using System.Collections.Generic;

namespace BlankApp.Link
{
    public static class Frame
    {
        public const byte Head1 = 0xA5;
        public const byte Head2 = 0x5A;
        /// <summary>
        /// Longest packet accepted; the largest sent is a whole MIC block download (3 + 232·2).
        /// </summary>
        public const int MaxLength = 1024;

        public static byte[] Encode(byte[] packet)
        {
            byte[] frame = new byte[packet.Length + 5];
            frame[0] = Head1;
            frame[1] = Head2;
            frame[2] = (byte)packet.Length;
            frame[3] = (byte)(packet.Length >> 8);
            packet.CopyTo(frame, 4);
            frame[frame.Length - 1] = Sum(packet, 0, packet.Length);
            return frame;
        }

        public static byte Sum(IList<byte> data, int offset, int count)
        {
            byte sum = 0;
            for (int i = offset; i < offset + count; i++)
            {
                sum += data[i];
            }
            return sum;
        }
    }

    public class FrameReader
    {
        private readonly List<byte> buffer = new List<byte>();

        /// <summary>
        /// Adds received bytes and returns the packets of every frame they complete.
        /// </summary>
        public List<byte[]> Push(byte[] data, int count)
        {
            for (int i = 0; i < count; i++)
            {
                buffer.Add(data[i]);
            }
            List<byte[]> packets = new List<byte[]>();
            while (buffer.Count >= 4)
            {
                if (buffer[0] != Frame.Head1 || buffer[1] != Frame.Head2)
                {
                    buffer.RemoveAt(0);
                    continue;
                }
                int length = buffer[2] | buffer[3] << 8;
                if (length < 3 || length > Frame.MaxLength)
                {
                    buffer.RemoveAt(0);
                    continue;
                }
                if (buffer.Count < length + 5)
                {
                    break;
                }
                if (Frame.Sum(buffer, 4, length) != buffer[length + 4])
                {
                    buffer.RemoveAt(0);
                    continue;
                }
                packets.Add(buffer.GetRange(4, length).ToArray());
                buffer.RemoveRange(0, length + 5);
            }
            return packets;
        }
    }
}
