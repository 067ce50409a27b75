/*
 * Stand-in for the DSP device: dotnet run --project stubs/Device -- <port>
 * Serves the link protocol on 127.0.0.1:<port> until stopped.
 */
using System;
using System.Threading;

namespace Device
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            DeviceServer server = new DeviceServer(args.Length > 0 ? int.Parse(args[0]) : 5000);
            server.Start();
            Console.WriteLine($"Device stand-in listening on 127.0.0.1:{server.Port}");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
