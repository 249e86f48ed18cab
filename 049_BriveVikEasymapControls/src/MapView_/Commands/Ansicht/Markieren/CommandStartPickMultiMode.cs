/*
 * Starts the multi-pick mouse mode, in which a click picks every object at that point. It plugs a
 * SelectMultiMode into the shared start logic of CommandStartSelectMouseModeBase.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Mouse;
using Keys = BriveVik.Common.UIElements.Keys;

namespace BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Markieren
{
	[CommandOrdinal(151)]
	[Category(@"Edit\Mark")]
	public class CommandStartPickMultiMode : CommandStartSelectMouseModeBase
	{
		public CommandStartPickMultiMode(IContainer c) : base(c, MapView_Command_Resources.CommandStartPickMultiMode_Text) { }

		protected override Keys DefaultShortcutKeys => Keys.T | Keys.Control;
		protected override string GetXamlImageContent()
		{
			return Common.Resources.SelectAllAtPoint;
		}

		protected override IMouseMode CreateSelectionMode(WindowlessHostControl whc) { return new SelectMultiMode(whc); }
		/// <summary>
		/// SelectMulti is compared with MapView.CurrentMode to show the command as checked while
		/// this mode is active.
		/// </summary>
		protected override MapView.CurrentModeEnum GetMouseModeEnumValue() { return MapView.CurrentModeEnum.SelectMulti; }
		/// <summary>
		/// The body is empty, so this mode receives no bitmap cursor even when one is built from
		/// its image.
		/// </summary>
		protected override void ApplyBitmapCursor(Cursor cursor) { }
	}
}
