using System;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Easymap.App.Document.Licenses;

namespace BriveVik.Easymap.App.Dialogs.AppInfo
{
	/// <summary>
	/// Entry dialog for a feature licence: the user picks the feature and enters the licence key
	/// (and the company it was issued to, if any). The input is handed to the licence classes
	/// (FeatureLicenseItem.FromSerial checks the key, FeatureLicenses.AddLicense stores it); the
	/// dialog itself neither makes nor accepts any key. OK closes only after the key was accepted.
	/// </summary>
	public class frmAddLicense : Form
	{
		private readonly ComboBox cbFeature;
		private readonly TextBox txtSerial;
		private readonly TextBox txtCompany;
		private readonly Label lblError;
		private readonly Button btnOK;
		private readonly Button btnCancel;

		public frmAddLicense()
		{
			Text = "Funktion freischalten";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			AutoScaleMode = AutoScaleMode.Font;

			TableLayoutPanel layout = new TableLayoutPanel
			{
				Dock = DockStyle.Fill,
				ColumnCount = 2,
				RowCount = 5,
				Padding = new Padding(10),
				AutoSize = true
			};
			layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

			cbFeature = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDown };
			txtSerial = new TextBox { Dock = DockStyle.Fill };
			txtCompany = new TextBox { Dock = DockStyle.Fill };
			lblError = new Label { AutoSize = true, ForeColor = System.Drawing.Color.Firebrick };

			layout.Controls.Add(new Label { Text = "Funktion:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
			layout.Controls.Add(cbFeature, 1, 0);
			layout.Controls.Add(new Label { Text = "Lizenzschlüssel:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
			layout.Controls.Add(txtSerial, 1, 1);
			layout.Controls.Add(new Label { Text = "Firma (falls angegeben):", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 2);
			layout.Controls.Add(txtCompany, 1, 2);
			layout.Controls.Add(lblError, 0, 3);
			layout.SetColumnSpan(lblError, 2);

			FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill, AutoSize = true };
			btnCancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, AutoSize = true };
			btnOK = new Button { Text = "OK", AutoSize = true };
			btnOK.Click += btnOK_Click;
			buttons.Controls.Add(btnCancel);
			buttons.Controls.Add(btnOK);
			layout.Controls.Add(buttons, 0, 4);
			layout.SetColumnSpan(buttons, 2);

			Controls.Add(layout);
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			ClientSize = new System.Drawing.Size(460, 170);

			// Each known feature is registered under two names; the plain (shorter) one is offered.
			foreach (string name in FeatureLicenses.Current.KnownFeatures.OrderBy(n => n.Length).ThenBy(n => n))
			{
				if (!cbFeature.Items.Cast<string>().Any(n => name.StartsWith(n, StringComparison.OrdinalIgnoreCase)))
				{
					cbFeature.Items.Add(name);
				}
			}
			if (cbFeature.Items.Count > 0)
			{
				cbFeature.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// The licence added with OK, or null.
		/// </summary>
		public FeatureLicenseItem License { get; private set; }

		private void btnOK_Click(object sender, EventArgs e)
		{
			lblError.Text = string.Empty;
			string feature = cbFeature.Text?.Trim();
			string serial = txtSerial.Text?.Trim();
			if (string.IsNullOrEmpty(feature) || string.IsNullOrEmpty(serial))
			{
				lblError.Text = "Bitte Funktion und Lizenzschlüssel angeben.";
				return;
			}
			try
			{
				FeatureLicenseItem item = FeatureLicenseItem.FromSerial(feature, serial, string.IsNullOrWhiteSpace(txtCompany.Text) ? null : txtCompany.Text);
				FeatureLicenses.Current.AddLicense(item);
				License = item;
				DialogResult = DialogResult.OK;
				Close();
			}
			catch (InvalidFeatureLicenseException)
			{
				lblError.Text = "Der Lizenzschlüssel ist für diese Funktion nicht gültig.";
			}
			catch (FormatException)
			{
				lblError.Text = "Der Lizenzschlüssel ist für diese Funktion nicht gültig.";
			}
		}
	}
}
