/*
 * A property-page editor for VirtualSpoke whose general page wraps the spoke in
 * VirtualSpokeSurrogateEinstellungen. CreateSpecificPage returns null, so it produces no specific
 * page.
 */
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
using BriveVik.Maps.Analysis.Layers.Elements;
using BriveVik.Common.Winforms.ComponentModel;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;
internal class EMVirtualSpokeEditor : BaseWinformsPropertyPageEditor<VirtualSpoke>
{
    public EMVirtualSpokeEditor()
    { }

    protected override object CreatePageAllgemein(VirtualSpoke t)
    {
        return new VirtualSpokeSurrogateEinstellungen(t);
    }

    protected override object CreateSpecificPage(VirtualSpoke t)
    {
        return null;
    }
}
