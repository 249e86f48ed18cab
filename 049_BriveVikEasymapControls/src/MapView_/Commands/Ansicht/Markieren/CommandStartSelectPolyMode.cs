/*
 * Starts the polygonal selection mouse mode, bound to Ctrl+U by default, through the shared start
 * logic of CommandStartSelectMouseModeBase. It creates a PolygonalSelectionMode on the host
 * control, reports Polygon as its mode for the checked state, and hands a built bitmap cursor to
 * the mode type.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.UIElements;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Mouse;
using Keys = BriveVik.Common.UIElements.Keys;

namespace BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Markieren
{
	[Common.CommandSupport.CommandOrdinal(154)]
	[Category(@"Edit\Mark")]
	public class CommandStartSelectPolyMode : CommandStartSelectMouseModeBase
	{
		public CommandStartSelectPolyMode(IContainer c) : base(c, MapView_Command_Resources.CommandStartSelectPolyMode_Text) { }

		protected override Keys DefaultShortcutKeys => Keys.U | Keys.Control;
		protected override string GetXamlImageContent()
		{
			return Common.Resources.PolygonalSelection;
		}

		protected override IMouseMode CreateSelectionMode(WindowlessHostControl whc)
		{
			PolygonalSelectionMode psm = new PolygonalSelectionMode(whc);
			return psm;
		}

		protected override MapView.CurrentModeEnum GetMouseModeEnumValue() { return MapView.CurrentModeEnum.Polygon; }
		/// <summary>
		/// DefaultCursor is set on the type rather than on an instance, so the cursor applies to
		/// polygonal selection modes created afterwards.
		/// </summary>
		protected override void ApplyBitmapCursor(Cursor cursor) { PolygonalSelectionMode.DefaultCursor = cursor; }
	}
}
