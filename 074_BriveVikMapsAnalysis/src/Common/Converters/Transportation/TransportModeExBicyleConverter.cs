/*
 * Converter limited to two transport modes, car and pedestrian, handing the base class these
 * values together with their resource texts.
 */
using BriveVik.Common.TypeConverter;
using BriveVik.GeocoderService.Models.Common.Transportation;

namespace BriveVik.Maps.Analysis.Common.Converters.Transportation
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class TransportModeExBicyleConverter : KlartextTypeConverter
    {
        /// <summary>
        /// Both arrays list car first, then pedestrian, so each value shares its index with its
        /// text.
        /// </summary>
        public TransportModeExBicyleConverter()
            : base(new object[] { TransportModes.Car, TransportModes.Pedestrian },
                   new[] { Common_Converters_Resources.TransportModes_Car, Common_Converters_Resources.TransportModes_Pedestrian })
        {
        }
    }
}
