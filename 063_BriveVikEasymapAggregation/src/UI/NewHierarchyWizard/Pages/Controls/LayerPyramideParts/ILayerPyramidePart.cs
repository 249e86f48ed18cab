/*
 * Internal interface whose only member is a settable System.Drawing Color called BackColor.
 */
using System.Drawing;


namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Controls.LayerPyramideParts
{
	internal interface ILayerPyramidePart
	{
		Color BackColor { get; set; }
	}
}
