/*
 * Maps each of the three Units values to a localized text through the base converter. Only Points
 * and MetersOnEarth are offered as standard choices.
 */
using BriveVik.Common.TypeConverter;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers.Styles;

namespace BriveVik.Maps.Layout.Styles
{
    public class UnitsConverter : KlartextTypeConverter
    {

        #region Instance


        /// <summary>
        /// Signleton-Accessor
        /// </summary>
        public static UnitsConverter Instance { get; } = new UnitsConverter();


        #endregion Instance


        /// <summary>
        /// The two arrays pair by position, so Coordinates belongs to Units_Coordinates and so on;
        /// their order must stay aligned.
        /// </summary>
        public UnitsConverter() :
            base(new object[]
            {
                Maps.Layout.Styles.Units.Coordinates,
                Maps.Layout.Styles.Units.MetersOnEarth,
                Maps.Layout.Styles.Units.Points
            },
            new string[]
            {
                
                UnitsConverter_Resources.Units_Coordinates,
                UnitsConverter_Resources.Units_MetersOnEarth,
                UnitsConverter_Resources.Units_Points
            })
        {

        }

        /// <summary>
        /// Coordinates is left out of the picker list, but it still converts to and from text
        /// because the base converter knows it.
        /// </summary>
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
        {
            return new System.ComponentModel.TypeConverter.StandardValuesCollection(new object[] 
            {
                Maps.Layout.Styles.Units.Points,
                Maps.Layout.Styles.Units.MetersOnEarth
            });
        }

    }
}
