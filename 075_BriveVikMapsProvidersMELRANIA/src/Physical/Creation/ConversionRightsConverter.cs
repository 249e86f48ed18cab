/*
 * Maps the three ConversionRights values to their resource display texts. Each value is paired
 * with the string at the same position in the two arrays.
 */
using BriveVik.Common;
using BriveVik.Common.TypeConverter;
using BriveVik.BrinoVik;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Creation
{
    class ConversionRightsConverter : KlartextTypeConverter
    {
        public ConversionRightsConverter() : base(new object[] { ConversionRights.AllowConversion, ConversionRights.AllowAggregateConversion, ConversionRights.ForbidConversion }, new string[] { Physical_Creation_Resources.ConversionRights_AllowConversion, Physical_Creation_Resources.ConversionRights_AllowAggregateConversion, Physical_Creation_Resources.ConversionRights_ForbidConversion })
        { }
    }
}
