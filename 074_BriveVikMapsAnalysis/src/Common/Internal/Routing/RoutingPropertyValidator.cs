using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BriveVik.Maps.Services;
using Guid = System.Guid;

namespace BriveVik.Maps.Analysis.Common.Internal.Routing
{
    /// <summary>
    /// Keeps RangeType and TransportMode on a pair listed in AllowedCombinations. It does nothing
    /// until the combinations are loaded.
    /// </summary>
    internal class RoutingPropertyValidator
    {
        /// <summary>
        /// Above zero while this class assigns a property itself, so nested validation calls return
        /// at once.
        /// </summary>
        int _validating = 0;
        public RoutingPropertyValidator(GraphanalyseImplementationProperties graphanalyseImplementationProperties)
        {
            Properties = graphanalyseImplementationProperties;
        }

        public GraphanalyseImplementationProperties Properties { get; private set; }
        public IEnumerable<SupportedTransportation> AllowedCombinations { get; set; }

        /// <summary>
        /// Loaded once, and later calls keep the first result. A new CancellationToken() can never
        /// be cancelled.
        /// </summary>
        internal async Task SetAllowedCombinationsAsync()
        {
            if (AllowedCombinations != null)
                return;

            var allowedCombinations = await RouteCalculation.Instance.GetAllowedCombinationsAsync(new System.Threading.CancellationToken());
            AllowedCombinations = allowedCombinations;
        }

        public void ValidateRangeTypeChanged()
        {
            if (AllowedCombinations == null || _validating > 0)
                return;

            // Fürs restliche Property-Grid: Im Fall, dass die aktuelle Fortbewegungsart 
            // in Kombination mit der aktuellen Reichweitenart nicht möglich ist: 
            // Ändere Fortbewegungsart auf die erste mögliche Fortbewegungsart für diesen Modus
            if (AllowedCombinations.Any(_e => _e.RangeType == Properties.RangeType && string.Equals(_e.TransportMode, Properties.TransportMode, StringComparison.OrdinalIgnoreCase)))
                return;

            _validating++;
            try
            {
                // If no combination has this range type, FirstOrDefault sets the transport mode to
                // null. Modes are compared case-insensitively.
                Properties.TransportMode = AllowedCombinations.Where(_cmb => _cmb.RangeType == Properties.RangeType).Select(_cmb => _cmb.TransportMode).FirstOrDefault();
            }
            finally
            {
                _validating--;
            }
        }

        public void ValidateTransportModeChanged()
        {
            if (AllowedCombinations == null || _validating > 0)
                return;

            // Fürs restliche Property-Grid: Im Fall, dass die aktuelle Reichweitenart 
            // in Kombination mit der aktuellen Fortbewegungsart nicht möglich ist: 
            // Ändere Reichweitenart auf die erste mögliche Reichweitenart für diesen Modus
            if (AllowedCombinations.Any(_e => _e.RangeType == Properties.RangeType && string.Equals(_e.TransportMode, Properties.TransportMode, StringComparison.OrdinalIgnoreCase)))
                return;

            _validating++;
            try
            {
                // If no combination has this mode, the range type falls back to its default value.
                Properties.RangeType = AllowedCombinations.Where(_cmb => string.Equals(_cmb.TransportMode, Properties.TransportMode, StringComparison.OrdinalIgnoreCase)).Select(_cmb => _cmb.RangeType).FirstOrDefault();
            }
            finally
            {
                _validating--;
            }
        }
    }

    /// <summary>
    /// Two requests are equal when their formatted key strings are equal. Coordinates are rounded
    /// to five decimals: X values 7.123456 and 7.123459 both give 7.12346 and so share a key. A
    /// null on either side is never equal, even if both are null.
    /// </summary>
    public class RoutingRequestEqualityComparer : IEqualityComparer<BriveVik.GeocoderService.Models.Routing.RouteRequest>
    {
        public bool Equals(BriveVik.GeocoderService.Models.Routing.RouteRequest x, BriveVik.GeocoderService.Models.Routing.RouteRequest y)
        {
            if (x == null || y == null)
                return false;

            return string.Equals(Describe(x), Describe(y), StringComparison.Ordinal);
        }

        public int GetHashCode(BriveVik.GeocoderService.Models.Routing.RouteRequest obj)
        {
            return Describe(obj).GetHashCode();
        }

        private static string Describe(BriveVik.GeocoderService.Models.Routing.RouteRequest obj)
        {
            // InvariantCulture keeps the decimal point independent of locale, so keys rebuilt from
            // a project match the keys built at runtime. A null Profile or coordinate formats as
            // empty text.
            return
                string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0};{1};{2};{3};{4:F5};{5:F5};{6:F5};{7:F5}",
                    obj.Provider, obj.Details, obj.Profile?.RangeType, obj.Profile?.TransportMode, obj.Start?.X, obj.Start?.Y, obj.End?.X, obj.End?.Y);
        }
    }
}
