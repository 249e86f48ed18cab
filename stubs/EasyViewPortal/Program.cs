// The EasyView portal stand-in as its own program: EasyViewPortal.exe <port> <folder> <user> <password>. It listens on
// 127.0.0.1:<port>, knows that one account and stores what is published in <folder>, until the process is stopped
// (Ctrl+C). The password is compared in the encrypted form the publisher sends (AccessTokenModel.EncryptPassword).
using System;
using System.Threading;
using EasyView.Api.V1;

namespace EasyViewPortal
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            using (var portal = new LocalEasyViewPortal(int.Parse(args[0]), args[1], args[2], AccessTokenModel.EncryptPassword(args[3])))
            {
                Console.WriteLine(portal.BaseUrl);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
