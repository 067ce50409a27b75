/*
 * The serial link: one named port at 115200 baud, 8 data bits, no parity, one stop bit.
 */
using BlankApp.Enums;
using System.IO.Ports;

namespace BlankApp.Link
{
    public class SerialPortCommunication : Communication
    {
        private const int BaudRate = 115200;
        private readonly SerialPort port;

        public override ConnectionType Type => ConnectionType.SerialPort;

        public SerialPortCommunication(string portName)
        {
            port = new SerialPort(portName, BaudRate, Parity.None, 8, StopBits.One);
        }

        protected override void Open()
        {
            port.Open();
            stream = port.BaseStream;
        }

        protected override void CloseTransport()
        {
            port.Close();
        }
    }
}
