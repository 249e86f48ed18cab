/*
 * A property-page editor for EMVectorTileFeatureComponent that supplies only a general settings
 * page. CreateSpecificPage returns null, so no specific page object is produced.
 */
namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
using BriveVik.Common.Winforms.ComponentModel;

internal class EMVectorTileFeatureComponentEditor : BaseWinformsPropertyPageEditor<EMVectorTileFeatureComponent>
{
    public EMVectorTileFeatureComponentEditor()
    { }

    protected override object CreatePageAllgemein(EMVectorTileFeatureComponent t)
    {
        return new VectorTileFeatureComponentEinstellungen(t);
    }

    protected override object CreateSpecificPage(EMVectorTileFeatureComponent t)
    {
        return null;
    }
}
