/*
 * Runs the licence client and the licence manager's serial page against a local server that
 * refuses requests. Each test checks that the refusal surfaces as an error and that exactly one
 * request was sent.
 */
using System;
using System.Configuration;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Services.Api.Licenses;
using BriveVik.Services.Web;
using LicenseServer;
using Xunit;

namespace Easymap.Tests.Services
{
    public class LicenseServerTests
    {
        private static int FreePort()
        {
            // Port 0 lets the system pick a free loopback port. The listener is stopped again so
            // the server can bind that port itself.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public async Task ALicenceRequestIsRefusedByTheServerAndReportedAsSuch()
        {
            using (var server = new RefusingLicenseServer(FreePort()))
            {
                var client = new LicensingClient(server.BaseUrl);

                // The refusal must come back as an HttpClientResponseException that carries the
                // response, and that response's status is checked next.
                var error = await Assert.ThrowsAsync<HttpClientResponseException>(() => client.GetLicenseAsync(new LicenseRequest { Serial = "ABC" }));

                Assert.Equal(HttpStatusCode.Forbidden, error.ResponseMessage.StatusCode);
                // One request means the client did not send the refused licence request again.
                Assert.Equal(1, server.RequestCount);
            }
        }

        [Fact]
        public void ASerialEnteredInTheLicenceManagerGoesToTheServerAndItsRefusalIsShown()
        {
            // LicenseManager.exe, started by "Lizenz eingeben", asks for the serial; Next sends it to the licence
            // server (setting ServerUrl). Not interactive, the error dialog is traced instead of waiting for a click.
            var services = (SettingsBase)typeof(BriveVik.Services.Licenses.License).Assembly
                .GetType("BriveVik.Services.Properties.Settings").GetProperty("Default").GetValue(null);
            // The settings and the interactive flag are global, so their old values are kept here
            // and put back in the finally block for the tests that follow.
            object serverUrl = services["ServerUrl"];
            bool interactive = GlobalConfig.UserInteractiveExclusive;
            string shown = null;
            // The trace event passes the message as its sender, and this handler keeps it for the
            // check at the end.
            EventHandler traced = (s, e) => shown = (string)s;
            using (var server = new RefusingLicenseServer(FreePort()))
            {
                services["ServerUrl"] = server.BaseUrl;
                GlobalConfig.UserInteractiveExclusive = false;
                TraceHelper.TracingError += traced;
                try
                {
                    var page = new LicenseManager.PageEnterLicense();
                    page.Controls.Find("txtSerial", true)[0].Text = "ABCD-1234";

                    // Next must report failure for the refused serial.
                    Assert.False(page.Next());
                }
                finally
                {
                    TraceHelper.TracingError -= traced;
                    GlobalConfig.UserInteractiveExclusive = interactive;
                    services["ServerUrl"] = serverUrl;
                }
                // This is still inside the using block, so the count is read before the server is
                // disposed.
                Assert.Equal(1, server.RequestCount);
                Assert.Contains("LicenseCommunicationException", shown);
            }
        }
    }
}
