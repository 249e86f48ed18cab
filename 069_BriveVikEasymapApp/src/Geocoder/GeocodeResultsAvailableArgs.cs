/*
 * Carries one completed batch of geocode requests, keyed by request Id, to ResultsAvailable
 * handlers; the constructor stores the given dictionary reference.
 */
using System;
using System.Collections.Generic;

namespace BriveVik.Easymap.App.Geocoder
{
    internal class GeocodeResultsAvailableArgs : EventArgs
    {
        public GeocodeResultsAvailableArgs(IDictionary<string, GeocodeRequest> results)
        {
            Results = results;
        }

        /// <summary>
        /// Gets the items that are done
        /// </summary>
        public IDictionary<string, GeocodeRequest> Results { get; private set; }
    }
}
