using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.License
{
	/// <summary>
	/// Shows one licence of a licence group: its name, the customer, the expiry and the number of
	/// seats, each on its own line.
	/// </summary>
	public class LicXLicenseViewer : UserControl
	{
		private readonly Label lblName = new Label { AutoSize = true, Font = new System.Drawing.Font(Control.DefaultFont, System.Drawing.FontStyle.Bold) };
		private readonly Label lblDetails = new Label { AutoSize = true, Top = 20 };

		public LicXLicenseViewer()
		{
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.lblDetails);
		}

		/// <summary>
		/// The licence group shown; null clears the viewer.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BriveVik.Common.LicenseManager.LicXLicense LicXLicense
		{
			get { return this._LicXLicense; }
			set
			{
				this._LicXLicense = value;
				this.Enabled = true;
				if (value == null)
					this.UpdateFromLicense(null, null, DateTime.MinValue, null);
				else
					this.UpdateFromLicense(value.Title ?? value.Name, value.Company, value.ValidUntil ?? DateTime.MinValue, value.Count);
			}
		}
		private BriveVik.Common.LicenseManager.LicXLicense _LicXLicense;

		/// <summary>
		/// Shows only the edition name, greyed: the licence file holds no licence for it.
		/// </summary>
		public void SetDisabled(string editionName)
		{
			this._LicXLicense = null;
			this.UpdateFromLicense(editionName, null, DateTime.MinValue, null);
			this.Enabled = false;
		}

		/// <summary>
		/// Shows a licence; DateTime.MinValue stands for no expiry, a null count for no seat limit.
		/// </summary>
		public void UpdateFromLicense(string name, string companyName, DateTime validUntil, int? count)
		{
			this.lblName.Text = name ?? string.Empty;
			string details = companyName ?? string.Empty;
			if (validUntil != DateTime.MinValue)
				details += Environment.NewLine + validUntil.ToShortDateString();
			if (count.HasValue)
				details += Environment.NewLine + count.Value.ToString();
			this.lblDetails.Text = details;
		}
	}
}
