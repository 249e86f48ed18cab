// The B2BSelect shop and data API stand-in as its own program: B2BSelectServer.exe <port> <licence ID> [password]
// [data.json]. It listens on 127.0.0.1:<port> until the process is stopped (Ctrl+C). The data file holds the shop's
// purchases and the data API's tables, as AddPurchase and AddTable take them:
// {"Purchases":[{"CartID":..,"SelectionID":..,"Description":..,"Rows":[{..}]}],
//  "Tables":[{"Category":..,"Name":..,"Description":..,"Rows":[{..}]}]}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace B2BSelectServer
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            using (var server = new LocalB2BSelectServer(int.Parse(args[0]), args[1], args.Length > 2 && args[2] != "" ? args[2] : null))
            {
                if (args.Length > 3)
                {
                    JObject data = JObject.Parse(File.ReadAllText(args[3]));
                    foreach (JObject p in (JArray)data["Purchases"] ?? new JArray())
                        server.AddPurchase((Guid)p["CartID"], (Guid)p["SelectionID"], (string)p["Description"], p["Rows"].ToObject<List<Dictionary<string, object>>>());
                    foreach (JObject t in (JArray)data["Tables"] ?? new JArray())
                        server.AddTable((string)t["Category"], (string)t["Name"], (string)t["Description"], t["Rows"].ToObject<List<Dictionary<string, object>>>());
                }
                Console.WriteLine(server.BaseUrl);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
