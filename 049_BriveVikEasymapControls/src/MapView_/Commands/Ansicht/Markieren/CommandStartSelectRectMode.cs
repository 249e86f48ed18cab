/*
 * Starts the rectangular selection mouse mode, bound to Ctrl+R by default, through the shared
 * start logic of CommandStartSelectMouseModeBase. It creates a RectangularSelectionMode on the
 * host control, reports Rectangle as its mode for the checked state, and hands a built bitmap
 * cursor to the mode type.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.UIElements;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Mouse;
using Keys = BriveVik.Common.UIElements.Keys;

namespace BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Markieren
{
	[Common.CommandSupport.CommandOrdinal(153)]
	[Category(@"Edit\Mark")]
	public class CommandStartSelectRectMode : CommandStartSelectMouseModeBase
	{
		public CommandStartSelectRectMode(IContainer c) : base(c, MapView_Command_Resources.CommandStartSelectRectMode_Text) { }

		protected override Keys DefaultShortcutKeys => Keys.R | Keys.Control;
		protected override string GetXamlImageContent()
		{
			return Common.Resources.RectangularSelection;
		}

		protected override IMouseMode CreateSelectionMode(WindowlessHostControl whc)
		{
			RectangularSelectionMode rsm = new RectangularSelectionMode(whc);
			return rsm;
		}

		protected override MapView.CurrentModeEnum GetMouseModeEnumValue() { return MapView.CurrentModeEnum.Rectangle; }
		/// <summary>
		/// DefaultCursor is set on the type rather than on an instance, so the cursor applies to
		/// rectangular selection modes created afterwards.
		/// </summary>
		protected override void ApplyBitmapCursor(Cursor cursor) { RectangularSelectionMode.DefaultCursor = cursor; }
	}
}
