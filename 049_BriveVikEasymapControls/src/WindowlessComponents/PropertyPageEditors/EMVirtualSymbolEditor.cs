/*
 * A property-page editor for VirtualSymbol whose general page wraps the symbol in
 * VirtualSymbolSurrogateEinstellungen. CreateSpecificPage returns null, so no specific page is
 * produced.
 */
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
using BriveVik.Maps.Analysis.Layers.Elements;
using BriveVik.Common.Winforms.ComponentModel;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;
internal class EMVirtualSymbolEditor : BaseWinformsPropertyPageEditor<VirtualSymbol>
{
    public EMVirtualSymbolEditor()
    { }

    protected override object CreatePageAllgemein(VirtualSymbol t)
    {
        return new VirtualSymbolSurrogateEinstellungen(t);
    }

    protected override object CreateSpecificPage(VirtualSymbol t)
    {
        return null;
    }
}
