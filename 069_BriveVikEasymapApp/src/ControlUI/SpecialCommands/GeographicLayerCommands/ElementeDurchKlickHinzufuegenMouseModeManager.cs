/*
 * Limits click-to-insert to the map of one geographic layer on the document's active page. A click
 * counts only if it lands on that layer's geographic area and the layer's logical layer can add
 * elements there. Document must be set before use, because the active page is read without a null
 * check.
 */
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.MapViewHelper.InsertElementMouseMode;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.ControlUI.SpecialCommands.GeographicLayerCommands
{
internal class ElementeDurchKlickHinzufuegenMouseModeManager : InsertElementMouseModeManager
{
public EMDocument Document;
public GeographicLayer Layer;

protected override MapView GetCurrentMapView()
{
return Document.ActivePage;
}

protected override bool IsMapAllowed(GeographicArea ga)
{
return Layer != null && Layer.GeographicArea == ga;
}

protected override bool OnCheckClickAllowed(PointF pt)
{
if (Layer?.GeographicArea == null) return false;
var ga = GetMapFromPoint(pt);
if (ga != Layer.GeographicArea) return false;
var iax = Layer.LogicalLayer as ISupportsAddElements;
if (iax == null) return false;
// Maps the click through the layer's inverse composite transform, so CanAddElement gets a point in
// the layer's own coordinates.
var pt2 = pt.TransformPoint(Layer.InverseCompositeTransform);
var r1 = iax.CanAddElement(pt2);
return r1;
}
}
}
