// Stand-in for the geocoding and routing servers (see LocalXServer): one entry of the address table the local
// geocoder answers from. The real geocoder's address data can't be had; the test or try hands these to the server.
namespace XServer
{
    public sealed class KnownAddress
    {
        public string Street { get; set; }

        public string Housenumber { get; set; }

        public string Postal { get; set; }

        public string City { get; set; }

        public string District { get; set; }

        /// <summary>Country code as the requests send it, e.g. "de".</summary>
        public string Country { get; set; }

        public double Lat { get; set; }

        public double Lon { get; set; }
    }
}
