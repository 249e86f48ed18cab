using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Easymap.Controls.Kopplung.EditController;
using GeocoderChooserControl = BriveVik.Easymap.Controls.Kopplung.GeocoderChooser.UI.GeocoderChooser;
using GeocoderTypeIcon = BriveVik.Easymap.Controls.Kopplung.GeocoderChooser.UI.GeocoderTypeIcon;

namespace BriveVik.Easymap.App.Kopplung.UI
{
	/// <summary>
	/// Wizard page that defines a coupling between a table and the map: the user picks a table and
	/// how its rows are placed (geocoder).
	/// </summary>
	public class PageAddKopplung : WizardPage
	{
		private readonly GeocoderChooserControl m_chooser;
		private IEMEditingController m_editingController;

		public PageAddKopplung()
		{
			m_chooser = new GeocoderChooserControl { Dock = DockStyle.Fill };
			Controls.Add(m_chooser);
		}

		public GeocoderChooserControl GeocoderChooser
		{
			get { return m_chooser; }
		}

		/// <summary>
		/// When set, only this table can be coupled.
		/// </summary>
		public ILTComponent ForcedTable { get; set; }

		public IEMEditingController AnalysisEditingController
		{
			get { return m_editingController; }
			set
			{
				m_editingController = value;
				m_chooser.EditingController = value;
				if (ForcedTable != null)
				{
					m_chooser.Table = ForcedTable;
					m_chooser.AllowChangeTable = false;
				}
			}
		}

		/// <summary>
		/// Offers placing the rows by their address as well.
		/// </summary>
		public void EnableAdressGeocoder()
		{
			var page = new AdressGeocoderSettingsPage();
			m_chooser.AddCustomGeocoder(page, "Adresse",
				new XamlImageIconProvider(GeocoderTypeIcon.GetGeocoderIconXaml(GeocoderTypeIcon.GeocoderTypes.AdressGeocoder)));
		}
	}
}
