// The licence server stand-in as its own program: LicenseServer.exe <port>. It listens on 127.0.0.1:<port> and refuses
// every request until the process is stopped (Ctrl+C), and prints each request it refuses (method, path, body).
using System;
using System.Threading;

namespace LicenseServer
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            using (var server = new RefusingLicenseServer(int.Parse(args[0])))
            {
                Console.WriteLine(server.BaseUrl);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
