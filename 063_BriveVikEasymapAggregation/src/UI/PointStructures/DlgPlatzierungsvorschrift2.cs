/*
 * A one-page jump-mode wizard with a geocoder chooser page. The page asks whether points are
 * placed by coordinates or by assignment to areas. The dialog starts at its minimum size and takes
 * the page caption as its title.
 */
using BriveVik.Easymap.App.Dialogs.GeocoderSettings;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Easymap.Aggregation.UI.PointStructures
{
	public class DlgPlatzierungsvorschrift2 : WizardDialog
	{
		public DlgPlatzierungsvorschrift2()
		{
			EMPageGeocoderChooser pageGeocoderChooser = new EMPageGeocoderChooser();
			pageGeocoderChooser.Caption = "Platzierungsvorgaben";
			pageGeocoderChooser.Description = "Wählen Sie hier, ob die Punkte anhand geografischer Koordinaten in der Karte platziert werden sollen oder indirekt über Zuordnung zu Gebieten.";
			Pages.Add(pageGeocoderChooser);

			WizardMode = WizardModes.WizardJump;

			this.Size = this.MinimumSize;
			this.Text = pageGeocoderChooser.Caption;
		}

		/// <summary>
		/// Returns the first page cast to the chooser type; it is null if that page is another
		/// type.
		/// </summary>
		public EMPageGeocoderChooser EMPageGeocoderChooser { get { return Pages[0] as EMPageGeocoderChooser; } }
	}
}
