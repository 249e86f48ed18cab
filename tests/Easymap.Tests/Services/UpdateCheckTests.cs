/*
 * Checks the update client and the program's update check against a local HttpListener on a free
 * port. The first test serves one request on a background task, records the method, path and body
 * it received, and answers with a fixed UpdateResult. The second points the update and feed
 * settings at the listener through reflection, serves two requests, waits for the feed helper's
 * FeedChanged event and then reads the HTML page it wrote. Global settings and the interactive
 * flag are saved first and restored in finally blocks, because other tests share them.
 */
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BriveVik.Common;
using BriveVik.Easymap.App;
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
            // HttpListener prefixes must end in a slash, which the URL built above does.
            using (var server = new HttpListener())
            {
                server.Prefixes.Add(url);
                server.Start();
                // GetContext blocks until a request arrives, so the server side runs on its own
                // task while the test makes the call. The task returns the method, path and body
                // for the assertions.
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

                // This is awaited after the client has returned, so the recorded request is
                // complete.
                string request = await answered;
                // The trailing space separates the path from the body, so the path must be exactly
                // /check.
                Assert.StartsWith("POST /check ", request);
                Assert.Contains("<ProductVersion>1.0</ProductVersion>", request);
                Assert.Equal("2.0", result.CurrentVersion);
                Assert.Equal("http://127.0.0.1/download", result.DownloadUrl);
                // The VersionDate element of the answer is parsed into a DateTime.
                Assert.Equal(new System.DateTime(2026, 1, 15), result.VersionDate);
            }
        }

        private static SettingsBase Settings(string typeName)
        {
            // Each settings class is looked up by name in the application assembly, and its static
            // Default instance is read. A wrong type name makes GetType return null, so the next
            // call fails with a NullReferenceException.
            return (SettingsBase)typeof(EMApplication).Assembly.GetType(typeName).GetProperty("Default").GetValue(null);
        }

        [Fact]
        public void NewsFeedShowsTheNewBuildAndTheProgramsNewsFromTheServer()
        {
            // "Nach Updates suchen" asks the update server (setting ServerUrl) and reads the news feed (setting FeedUrl);
            // both point at a local server here. The feed runs only for an interactive user.
            string url = "http://127.0.0.1:" + FreePort() + "/";
            SettingsBase services = Settings("BriveVik.Services.Properties.Settings");
            SettingsBase app = Settings("BriveVik.Easymap.App.Properties.Settings1");
            object serverUrl = services["ServerUrl"], feedUrl = app["FeedUrl"];
            services["ServerUrl"] = url;
            app["FeedUrl"] = url + "feed";
            // The wanted category joins the product prefix with the UI language's two-letter code.
            // With a German UI, for example, it ends in -de.
            string category = "EasyMap-" + CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            // Only the first of the three items should reach the page. The second also carries a
            // Test category, and the third carries another product's category, as the assertions
            // at the end expect.
            string rss = "<rss><channel>"
                + "<item><title>Neue Karten 2027</title><link>http://127.0.0.1/karten</link><category>" + category + "</category><pubDate>Mon, 07 Dec 2026 10:00:00 GMT</pubDate><description>Mehr Daten</description></item>"
                + "<item><title>Nur ein Test</title><category>" + category + "</category><category>Test</category></item>"
                + "<item><title>Anderes Produkt</title><category>Other-" + CultureInfo.CurrentUICulture.TwoLetterISOLanguageName + "</category></item>"
                + "</channel></rss>";
            var changed = new System.Threading.ManualResetEventSlim();
            System.Type helperType = typeof(EMApplication).Assembly.GetType("BriveVik.Easymap.App.Feed.FeedHelper");
            object helper = helperType.GetProperty("Current").GetValue(null);
            System.Reflection.EventInfo feedChanged = helperType.GetEvent("FeedChanged");
            // The event is reached through reflection and only signals the wait below. The handler
            // is added before the check starts, so an early change is not missed.
            System.EventHandler<BriveVik.Easymap.App.Feed.FeedChangedArgs> onChanged = (s, e) => changed.Set();
            bool interactive = GlobalConfig.UserInteractiveExclusive;
            using (var server = new HttpListener())
            {
                server.Prefixes.Add(url);
                server.Start();
                Task serving = Task.Run(() =>
                {
                    // Exactly two requests are served, the feed and the update check, in whichever
                    // order they arrive. The path /feed chooses which answer is sent.
                    for (int i = 0; i < 2; i++)
                    {
                        HttpListenerContext context = server.GetContext();
                        bool feed = context.Request.Url.AbsolutePath == "/feed";
                        byte[] answer = System.Text.Encoding.UTF8.GetBytes(feed ? rss : @"<?xml version=""1.0""?>
<UpdateResult><ProductName>EM</ProductName><CurrentVersion>999.0.0.0</CurrentVersion><DownloadUrl>http://127.0.0.1/download</DownloadUrl></UpdateResult>");
                        context.Response.ContentType = "application/xml";
                        context.Response.OutputStream.Write(answer, 0, answer.Length);
                        context.Response.Close();
                    }
                });
                feedChanged.AddEventHandler(helper, onChanged);
                try
                {
                    GlobalConfig.UserInteractiveExclusive = true;
                    EMApplication.CheckUpdates(null, true);
                    // Waits at most 30000 ms for FeedChanged. On a timeout the test fails with the
                    // given message.
                    Assert.True(changed.Wait(30000), "the feed was not updated");
                }
                finally
                {
                    GlobalConfig.UserInteractiveExclusive = interactive;
                    feedChanged.RemoveEventHandler(helper, onChanged);
                    services["ServerUrl"] = serverUrl;
                    app["FeedUrl"] = feedUrl;
                }
                // The feed page is written to the user's local application data folder as feed-
                // plus the language code plus .html, so there is one page per UI language.
                string page = File.ReadAllText(Path.Combine(System.Windows.Forms.Application.LocalUserAppDataPath, "feed-" + CultureInfo.CurrentUICulture.TwoLetterISOLanguageName + ".html"));
                // The download link from the update answer must appear with its link text.
                Assert.Contains("http://127.0.0.1/download'>Update herunterladen</a>", page);
                Assert.Contains("<a href='http://127.0.0.1/karten'>Neue Karten 2027</a>", page);
                // The two items left out by the filter must not appear on the page.
                Assert.DoesNotContain("Nur ein Test", page);
                Assert.DoesNotContain("Anderes Produkt", page);
                Assert.True((bool)helperType.GetProperty("IsNewBuildAvailable").GetValue(helper));
            }
        }
    }
}
