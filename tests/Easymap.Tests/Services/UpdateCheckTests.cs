using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BriveVik.Services.Api.Update;
using Xunit;

namespace Easymap.Tests.Services
{
    public class UpdateCheckTests
    {
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public async Task UpdateCheckPostsTheProgramVersionToTheServerAndReadsTheAnswer()
        {
            // The program takes the server from its setting ServerUrl (Easymap.exe.config); under Mono a test host
            // (no entry assembly) reads application settings from System.dll.config, so the URL is given here.
            string url = "http://127.0.0.1:" + FreePort() + "/";
            using (var server = new HttpListener())
            {
                server.Prefixes.Add(url);
                server.Start();
                Task<string> answered = Task.Run(() =>
                {
                    HttpListenerContext context = server.GetContext();
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream))
                        body = reader.ReadToEnd();
                    byte[] answer = System.Text.Encoding.UTF8.GetBytes(@"<?xml version=""1.0""?>
<UpdateResult><ProductName>EM</ProductName><ProductVersion>1.0</ProductVersion><CurrentVersion>2.0</CurrentVersion>
<DownloadUrl>http://127.0.0.1/download</DownloadUrl><VersionDate>2026-01-15T00:00:00</VersionDate></UpdateResult>");
                    context.Response.ContentType = "application/xml";
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                    context.Response.Close();
                    return context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + body;
                });

                UpdateResult result = await new UpdateClient(url).CheckUpdatesAsync(new UpdateRequest { ProductName = "EM", ProductVersion = "1.0", Locale = "de" });

                string request = await answered;
                Assert.StartsWith("POST /check ", request);
                Assert.Contains("<ProductVersion>1.0</ProductVersion>", request);
                Assert.Equal("2.0", result.CurrentVersion);
                Assert.Equal("http://127.0.0.1/download", result.DownloadUrl);
                Assert.Equal(new System.DateTime(2026, 1, 15), result.VersionDate);
            }
        }
    }
}
