/*
 * Lists the feature licenses the app holds, plus a credits quota row fetched from the licensing
 * service when the current license has that kind, and lets the user add or remove feature
 * licenses. Each page activation, add and delete rebuilds the list through FillLicensesAsync,
 * which ends by re-evaluating whether the delete button may be enabled. Feature license rows carry
 * their license object in Tag while the quota row carries none, and that difference keeps the
 * quota row from being deleted.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Common.Controls.HighDPI;
using BriveVik.Common.Logging;
using BriveVik.Easymap.App.Document.Licenses;
using BriveVik.Services;
using BriveVik.Services.Api.Licenses;

namespace BriveVik.Easymap.App.Dialogs.AppInfo
{
	public class PageManageFeatures : BriveVik.Common.Controls.Wizard.WizardPage
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnActivateFunction;
		private BriveVik.Common.Controls.HighDPI.ErrorProvider errorProvider1;
		private BriveVik.Common.Controls.Buttons.XamlImageButton btnDelete;
		private System.Windows.Forms.ListView lstFunctions;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextErrCouldNotDelete;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel panel4;

		/// <summary>
		/// Set when Shift is held as the page activates; nothing in this class clears it, so the
		/// add and delete buttons stay visible on later activations too.
		/// </summary>
		static bool ShowInvisibleFunctions;

		public PageManageFeatures()
		{
			//
			// Erforderlich für Windows Form-Designer-Unterstützung
			//
			InitializeComponent();

			var gr = this.GetAutoScaleFactor();
			lstFunctions.ScaleControl(gr);
		}

		protected override AutoScaleMode DefaultAutoScaleMode => AutoScaleMode.Inherit;

		private async void btnActivateFunction_Click(object sender, EventArgs e)
		{
			var frm = new frmAddLicense();
			if (frm.ShowDialog(this) == DialogResult.OK)
			{
				await FillLicensesAsync();
			}
		}

		async Task FillLicensesAsync()
		{
			// The list is rebuilt from scratch each time, so rows for removed licenses disappear
			// and rows are not duplicated.
			this.lstFunctions.Items.Clear();

			foreach (var lizenz in FeatureLicenses.Current.ValidLicenses)
			{
				string sDesc = string.IsNullOrEmpty(lizenz.Description) ? AppSettingsResources.Unknown : lizenz.Description;
				var lvi = new ListViewItem(sDesc);
				// DateTime.MaxValue marks a license without expiry, which gets the plain valid
				// text instead of a date.
				if (lizenz.Timeout != System.DateTime.MaxValue)
				{
					lvi.SubItems.Add(string.Format(AppSettingsResources.ValidTil, lizenz.Timeout));
				}
				else
				{
					lvi.SubItems.Add(AppSettingsResources.Valid);
				}
				// The Tag is how the enable check and btnDelete_Click find the license behind a
				// row.
				lvi.Tag = lizenz;
				this.lstFunctions.Items.Add(lvi);
			}
			// Credits-Licenses
			try
			{
				if (EMApplication.Current.License?.LicenseInfo?.HasLicXLicense == true)
				{
					var client = LicensingClient.Create();
					var quota = await client.GetLicenseQuotaAsync(new LicenseQuotaRequest
					{
						IncludeLicenseData = false,
						LicenseID = EMApplication.Current.License?.LicenseInfo?.ID,
						ProductID = EmProCreditsHelper.Instance.CreditsLicenseKey
					});

					if (quota != null)
					{
						var lvi = new ListViewItem(AppSettingsResources.ProKontingent);
						string sDesc = "";
						if (quota.ValidUntil.HasValue)
						{
							sDesc = string.Format(AppSettingsResources.ValidTil, quota.ValidUntil.Value);
						}
						else
						{
							sDesc = AppSettingsResources.Valid;
						}

						// Negative remaining counts are shown as zero, e.g. -3 remaining of 100
						// reads as 0 of 100.
						int remaining = Math.Max(0, quota.TransactionsRemaining);
						sDesc += ", " + string.Format(AppSettingsResources.ProKontingentDescription, remaining, quota.TransactionsTotal);

						lvi.SubItems.Add(sDesc);
						this.lstFunctions.Items.Add(lvi);
					}
				}
			}
			catch (Exception ex)
			{
				// A failed quota request is reported, and the feature license rows already added
				// stay in the list.
				TraceHelper.TraceAndReportError(ex, true, true);
			} 

			// Clearing the list drops the selection, so the delete button state is refreshed here.
			lstFunctions_SelectedIndexChanged(null, EventArgs.Empty);
		}

		private async void PageManageFeatures_PageActivating(object sender, EventArgs e)
		{
			if (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Shift)
			{
				ShowInvisibleFunctions = true;
			}
			btnActivateFunction.Visible = ShowInvisibleFunctions;
			btnDelete.Visible = ShowInvisibleFunctions;
			await FillLicensesAsync();

			//
			// Telemetry: Open PageManageFeatureLicense
			//
			Telemetry.LogAction("PageManageFeatureLicense");
		}

		private void lstFunctions_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Delete is allowed only when every selected row has a FeatureLicenseItem Tag, so any
			// selection that includes the quota row disables it.
			this.btnDelete.Enabled = this.lstFunctions.SelectedIndices.Count > 0 && this.lstFunctions.SelectedItems.OfType<ListViewItem>().All(itm => itm.Tag is FeatureLicenseItem);
		}

		private async void btnDelete_Click(object sender, EventArgs e)
		{
			int n = this.lstFunctions.Items.Count;
			int nDel = 0;
			// Licenses are removed only from FeatureLicenses.Current while the list stays
			// untouched until the refill, so the selected indices remain valid throughout the
			// loop.
			for (int i = 0; i < this.lstFunctions.SelectedIndices.Count; ++i)
			{
				int nIdx = this.lstFunctions.SelectedIndices[i];
				var license = this.lstFunctions.Items[nIdx].Tag as FeatureLicenseItem;
				if (license != null)
				{
					FeatureLicenses.Current.RemoveLicense(license);
					++nDel;
				}
			}

			await FillLicensesAsync();

			int newCount = this.lstFunctions.Items.Count;
			// After the refill the list should be shorter by the number removed, e.g. 5 rows with
			// 2 deleted should leave 3; any other count shows the warning.
			if (newCount != n - nDel)
			{
				MessageBox.Show(this, this.localizedTextErrCouldNotDelete.UnescapedValue, this.Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

		}
		/// <summary>
		/// Bereinigen der verwendeten Ressourcen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageManageFeatures));
			this.btnActivateFunction = new System.Windows.Forms.Button();
			this.errorProvider1 = new BriveVik.Common.Controls.HighDPI.ErrorProvider(this.components);
			this.btnDelete = new BriveVik.Common.Controls.Buttons.XamlImageButton();
			this.lstFunctions = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.localizedTextErrCouldNotDelete = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel4 = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.panel1.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel4.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnActivateFunction
			// 
			resources.ApplyResources(this.btnActivateFunction, "btnActivateFunction");
			this.btnActivateFunction.Name = "btnActivateFunction";
			this.btnActivateFunction.UseVisualStyleBackColor = true;
			this.btnActivateFunction.Click += new System.EventHandler(this.btnActivateFunction_Click);
			// 
			// errorProvider1
			// 
			this.errorProvider1.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.AlwaysBlink;
			this.errorProvider1.ContainerControl = this;
			this.errorProvider1.XamlImageDefinition = resources.GetString("errorProvider1.XamlImageDefinition");
			// 
			// btnDelete
			// 
			resources.ApplyResources(this.btnDelete, "btnDelete");
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.UseVisualStyleBackColor = true;
			this.btnDelete.XamlImageDefinition = BriveVik.Common.Resources.Delete;
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// lstFunctions
			// 
			this.lstFunctions.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.lstFunctions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeader1,
			this.columnHeader2});
			resources.ApplyResources(this.lstFunctions, "lstFunctions");
			this.lstFunctions.FullRowSelect = true;
			this.lstFunctions.HideSelection = false;
			this.lstFunctions.Name = "lstFunctions";
			this.lstFunctions.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.lstFunctions.TileSize = new System.Drawing.Size(460, 35);
			this.lstFunctions.UseCompatibleStateImageBehavior = false;
			this.lstFunctions.View = System.Windows.Forms.View.Tile;
			this.lstFunctions.SelectedIndexChanged += new System.EventHandler(this.lstFunctions_SelectedIndexChanged);
			// 
			// localizedTextErrCouldNotDelete
			// 
			resources.ApplyResources(this.localizedTextErrCouldNotDelete, "localizedTextErrCouldNotDelete");
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.panel3);
			this.panel1.Controls.Add(this.panel2);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// panel3
			// 
			this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel3.Controls.Add(this.lstFunctions);
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.Name = "panel3";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.btnDelete);
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.btnActivateFunction);
			resources.ApplyResources(this.panel4, "panel4");
			this.panel4.Name = "panel4";
			// 
			// PageManageFeatures
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.panel4);
			this.Name = "PageManageFeatures";
			this.ShowCancel = false;
			this.PageActivating += new System.EventHandler(this.PageManageFeatures_PageActivating);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

	}
}
