// The geocoding and routing server stand-in as its own program: XServer.exe <port> [data.json]. It listens on
// 127.0.0.1:<port> until the process is stopped (Ctrl+C). The data file gives what LocalXServer answers from, under its
// property names: {"Addresses":[{"Street":..,"Housenumber":..,"Postal":..,"City":..,"Country":..,"Lat":..,"Lon":..}],
// "SpeedsKmh":{"car":80}, "DefaultSpeedKmh":50, "GeocodeQuota":1000, "IsolineQuota":1000}.
using System;
using System.IO;
using System.Threading;
using Newtonsoft.Json;

namespace XServer
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            using (var server = new LocalXServer(int.Parse(args[0])))
            {
                if (args.Length > 1)
                    JsonConvert.PopulateObject(File.ReadAllText(args[1]), server);
                Console.WriteLine(server.BaseUrl);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
