/*
 * Wraps the helper's edit-properties command and passes it the objects to edit, with Alt+Enter as
 * the shortcut. It passes the current selection or, when nothing is selected, the drawing surface.
 * The same argument list is used both for the template and as the construction arguments.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;

namespace BriveVik.Easymap.Controls.MapView_.Commands.Edit
{
	[CommandOrdinal(189)]
	[Category(@"Edit\Rest")]
	public class CommandMVEditProperties : MapViewWrappedCommand
	{
		public CommandMVEditProperties(IContainer c)
			: base(c, MapView_Command_Resources.CommandMVEditProperties_Text)
		{
		}

		protected override Keys DefaultShortcutKeys => Keys.Alt | Keys.Enter;

		protected override string GetXamlImageContent()
		{
			return Common.Resources.Properties;
		}

		private IEnumerable<object> GetSelectedObjectArgs()
		{
			var sc = MapContainer?.SelectedObjects;
			IEnumerable<object> selected = MapContainer?.SelectedObjects;
			// A null selection, an empty one, or one whose first item is null falls back to a
			// single-element array holding Zeichenflaeche. If MapContainer itself is null, that
			// array holds null.
			if (selected?.FirstOrDefault() == null) selected = new[] { (object)MapContainer?.Zeichenflaeche };
			// ToArray copies the references, so later changes to the selection do not alter
			// arguments already handed out.
			return selected.ToArray();
		}
		protected override Command CreateTemplate()
		{
			return new MapViewHelper.CommandEditProperties(null, GetSelectedObjectArgs());
		}

		protected override object[] GetConstructionArgs()
		{
			return new object[] {GetSelectedObjectArgs()};
		}
	}
}
