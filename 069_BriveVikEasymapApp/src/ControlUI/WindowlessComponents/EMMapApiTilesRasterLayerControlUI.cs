/*
 * Binds a tiles raster layer control to its component and, only when that component is an
 * EMMapApiTilesRasterLayer, adds a reset command recorded through the document's undo manager.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.ControlUI.CommonCommands.GeographicLayerCommands;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents
{
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class EMMapApiTilesRasterLayerControlUI : UserDefinedMercatorRasterLayerControlUI
	{
		public override void Bind(ILTComponent o)
		{
			EMMapApiTilesRasterLayer layer = o as EMMapApiTilesRasterLayer;
			base.Bind(o);
			// Any other component gets just the base binding, with no extra command.
			if (layer != null)
			{
				layer.Commands.Add(new EMCommandReset(layer, this.Document.UndoManager));
				BindCommandProgress();
			}
		}
	}
}
