/*
 * Offers Points and MetersOnEarth with their resource captions, paired by position. This matches
 * UnitsConverter's standard values.
 */
using BriveVik.Common.Graphics.TypeEditors;

namespace BriveVik.Maps.Layout.Styles
{
    public class UnitsEditor : GenericXamlPictureEditor
    {

        public UnitsEditor() :
            base(new object[]
            {
                Maps.Layout.Styles.Units.Points,
                Maps.Layout.Styles.Units.MetersOnEarth
            },
            new string[]
            {
                 Common.Resources.PointInLayout,
                 Common.Resources.MetersOnEarth
            })
        { }
    }
}
