/*
 * Tabbed wizard dialog that lists every format setting of FormatProvider and shows the chosen
 * one's configuration control in panelFormat. FormatProvider and SelectedProvider should be set
 * before the dialog loads, because the list is filled only in the Load handler.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Data {
	public partial class FormatSettingsDialog : WizardDialog {
		protected IFormatSetting m_SelectedProvider = null;

		protected FormatSettingsProvider m_FormatProvider = FormatSettingsProvider.Current;


		public FormatSettingsDialog() {
			InitializeComponent();
		}


		public FormatSettingsProvider FormatProvider {
			get {
				return m_FormatProvider;
			}
			set {
				m_FormatProvider = value;

			}
		}

		public IFormatSetting SelectedProvider {
			get {
				return m_SelectedProvider;
			}
			set {
				m_SelectedProvider = value;
			}
		}

		#region Private fields

		private void FormatSettingsDialog_Load(object sender, EventArgs e) {
			lstFormats.Items.Clear();
			foreach(IFormatSetting fs in FormatProvider.FormatSettings) {
				lstFormats.Items.Add(fs);
			}

			lstFormats.DisplayMember = "Name";
			// The preselected object is matched against the listed instances. Setting it raises
			// SelectedIndexChanged, which fills the panel.
			if(m_SelectedProvider != null) lstFormats.SelectedItem = m_SelectedProvider;
		}

		#endregion

		private void lstFormats_SelectedIndexChanged(object sender, EventArgs e) {
			m_SelectedProvider = (IFormatSetting)lstFormats.SelectedItem;

			if(m_SelectedProvider != null) {
				panelFormat.Controls.Clear();
				// A setting without an IFormatSettingUI control gets a placeholder, so the panel
				// is not left empty once something is selected.
				Control conf = (m_SelectedProvider as BriveVik.Data.Common.Winforms.IFormatSettingUI)?.SettingsControl;
				if(conf == null) conf = new FormatSettings.NoSettingsControl();
				panelFormat.Controls.Add(conf);
				conf.Dock = DockStyle.Fill;
			}
		}

	}
}
