/*
 * The TCP link to the controller at NLogConfig.ControlerIP and ControlerPort. An attempt that does
 * not connect within 3 seconds fails.
 */
using BlankApp.Common;
using BlankApp.Enums;
using System;
using System.Net.Sockets;

namespace BlankApp.Link
{
    public class NetCommunication : Communication
    {
        private const int ConnectTimeout = 3000;
        private TcpClient client;

        public override ConnectionType Type => ConnectionType.TCP;

        protected override void Open()
        {
            client = new TcpClient();
            if (!client.ConnectAsync(NLogConfig.ControlerIP, NLogConfig.ControlerPort).Wait(ConnectTimeout))
            {
                throw new TimeoutException("No answer from " + NLogConfig.ControlerIP);
            }
            stream = client.GetStream();
        }

        protected override void CloseTransport()
        {
            client?.Close();
        }
    }
}
