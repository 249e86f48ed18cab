using BriveVik.Common.TypeConverter;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.LegendBuilders;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendEinstellungen
{
    /// <summary>
    /// Shows the sort criteria of a legend builder as readable captions (number or name), the
    /// same captions the area legend uses for its own sort criteria.
    /// </summary>
    public class SortCriteriaConverter : KlartextTypeConverter
    {
        public SortCriteriaConverter()
            : base(new object[] { SortCriteria.SortByKey, SortCriteria.SortByName },
                   new[] { global::BriveVik.WindowlessComponents.Special.Properties.Resources.Nummer,
                           global::BriveVik.WindowlessComponents.Special.Properties.Resources.Name })
        {
        }
    }
}
