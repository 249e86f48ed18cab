/*
 * Checks that a request holding a derived distance mode round-trips through JSON by a "$type"
 * discriminator, and that an unknown discriminator falls back to the declared type.
 */
using CYRINO.XServer.Client;
using Newtonsoft.Json;
using Xunit;

namespace Easymap.Tests.Models
{
    public class XServerJsonTests
    {
        [Fact]
        public void RequestWithInheritedTypesRoundTripsThroughTheDiscriminator()
        {
            RequestBase request = new PlanToursRequest { DistanceMode = new ExistingDistanceMatrix { Id = "matrix-1" } };

            // The settings set nothing, so the "$type" asserted below is not asked for by them.
            string json = JsonConvert.SerializeObject(request, typeof(RequestBase), new JsonSerializerSettings());
            var read = JsonConvert.DeserializeObject<RequestBase>(json);

            Assert.StartsWith("{\"$type\":\"PlanToursRequest\"", json);
            var planTours = Assert.IsType<PlanToursRequest>(read);
            Assert.Equal("matrix-1", Assert.IsType<ExistingDistanceMatrix>(planTours.DistanceMode).Id);
            // An unknown discriminator reads as the declared type.
            Assert.IsType<DistanceMode>(JsonConvert.DeserializeObject<DistanceMode>("{\"$type\":\"Unknown\"}"));
        }
    }
}
