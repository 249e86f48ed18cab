/*
 * Offers the map-view command that marks objects from a list, bound to Ctrl+H by default and shown
 * with the list-selection image. It wraps CommandMarkierungNachListe, built from the map
 * container.
 */
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
using BriveVik.Easymap.Controls.MapViewHelper.Markierung.Commands;

namespace BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Markieren
{
	[CommandOrdinal(155)]
	[Category(@"Edit\Mark")]
	public class CommandMVMarkierungNachListe : MapViewWrappedCommand
	{
		public CommandMVMarkierungNachListe(IContainer c) : base(c, MapView_Command_Resources.CommandMVMarkierungNachListe_Text) { }


		protected override Keys DefaultShortcutKeys => Keys.H | Keys.Control;
		protected override string GetXamlImageContent()
		{
			return Common.Resources.ListSelection;
		}

		protected override Command CreateTemplate() { return new CommandMarkierungNachListe(MapContainer); }
		protected override object[] GetConstructionArgs() { return new object[] {MapContainer}; }


		protected override void OnUpdate()
		{
			base.OnUpdate();
			// The command is disabled when GetAnzahlKarten reports zero; any other count leaves
			// the state set by base.OnUpdate.
			if(GetAnzahlKarten() == 0)
			{
				Enabled = false;
				return;
			}
		}
	}
}
