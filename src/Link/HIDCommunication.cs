/*
 * The USB link: the device's HID interface (VID 0x1984, PID 0x0419), found through HidSharp. The
 * frames travel in 64-byte reports behind report ID 0, zero-padded; a large frame spans several.
 */
using BlankApp.Enums;
using HidSharp;
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace BlankApp.Link
{
    public class HIDCommunication : Communication
    {
        public const int VendorID = 0x1984;
        public const int ProductID = 0x0419;
        private const int ReportLength = 64;

        public override ConnectionType Type => ConnectionType.USB;

        protected override void Open()
        {
            HidDevice device = DeviceList.Local.GetHidDevices(VendorID, ProductID).FirstOrDefault();
            if (device == null)
            {
                throw new IOException("No USB device");
            }
            HidStream hidStream = device.Open();
            hidStream.ReadTimeout = Timeout.Infinite;
            stream = hidStream;
        }

        protected override void Write(byte[] frame)
        {
            for (int offset = 0; offset < frame.Length; offset += ReportLength)
            {
                byte[] report = new byte[ReportLength + 1];
                Array.Copy(frame, offset, report, 1, Math.Min(ReportLength, frame.Length - offset));
                stream.Write(report, 0, report.Length);
            }
        }

        /// <summary>
        /// Reads one report and returns its bytes after the report ID.
        /// </summary>
        protected override int Read(byte[] buffer)
        {
            byte[] report = new byte[ReportLength + 1];
            int count = stream.Read(report, 0, report.Length);
            if (count <= 1) return 0;
            Array.Copy(report, 1, buffer, 0, count - 1);
            return count - 1;
        }
    }
}
