// The chat service stand-in as its own program: ChatService.exe <port>. It listens on 127.0.0.1:<port> until the process
// is stopped (Ctrl+C).
using System;
using System.Threading;

namespace ChatService
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            using (var service = new LocalChatService(int.Parse(args[0])))
            {
                Console.WriteLine(service.BaseUrl);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
