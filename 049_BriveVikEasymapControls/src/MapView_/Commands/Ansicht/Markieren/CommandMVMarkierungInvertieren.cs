using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
using BriveVik.WindowlessComponents.Special.Predefined.Markierung.Commands;

namespace BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Markieren
{
	[CommandOrdinal(159)]
	[Category(@"Edit\Mark")]
	public class CommandMVMarkierungInvertieren : MapViewWrappedCommand
	{
		/// <summary>
		/// Wraps the mark-inversion command for the map view; the wrapped command is built against
		/// the current map container.
		/// </summary>
		public CommandMVMarkierungInvertieren(IContainer c) : base(c, MapView_Command_Resources.CommandMVMarkierungInvertieren_Text) { }

		protected override Keys DefaultShortcutKeys => Keys.I | Keys.Control;

		protected override Command CreateTemplate() { return new CommandMarkierungInvertieren(MapContainer); }
		/// <summary>
		/// Must match the argument list passed to the constructor in CreateTemplate.
		/// </summary>
		protected override object[] GetConstructionArgs() { return new object[] {MapContainer}; }
	}
}
