using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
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

                var error = await Assert.ThrowsAsync<HttpClientResponseException>(() => client.GetLicenseAsync(new LicenseRequest { Serial = "ABC" }));

                Assert.Equal(HttpStatusCode.Forbidden, error.ResponseMessage.StatusCode);
                Assert.Equal(1, server.RequestCount);
            }
        }
    }
}
