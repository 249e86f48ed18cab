/*
 * Lists the provider's entity sets, stores the selected one in Provider.TableName and shows a
 * preview of it. Activate clears the list only when the service address differs from the one seen
 * at the last activation. FillList fetches the names again only for a new combo index.
 * ValidatePage turns off Next and Finish when the preview cannot be shown.
 */
using Resources = BriveVik.Data.Providers.OData.Properties.Resources;
using System;
using System.Windows.Forms;

using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Data.Providers.Common;
using BriveVik.Data.Providers.OData.Properties;

namespace BriveVik.Data.Providers.OData
{
	/// <summary>
	/// Second page of the OData wizard: the entity set to read, with a preview of its first rows.
	/// The list is read again when the service address changed.
	/// </summary>
	public class ODataProviderPage2 : PageChooseTable
	{
		/// <summary>
		/// A value of -1 means no list is loaded, so resetting it makes the next FillList fetch the
		/// names again.
		/// </summary>
		private int oldComboIndex = -1;
		/// <summary>
		/// Starts as null, so the first Activate clears the list unless the provider's Url is null
		/// as well.
		/// </summary>
		private string oldUrl;

		public ODataProviderPage2()
		{
			CaptionXamlImageDefinition = Resources.OData1;
			this.chkUseSpaltenbeschriftungen.Visible = false;
			this.comboTyp.Items.Clear();
			// The combo box holds a single entry, so every combo index is 0.
			this.comboTyp.Items.Add(Resources.Tabelle);
		}

		private ODataProvider ODataProvider
		{
			// Throws InvalidCastException if Provider is not an ODataProvider.
			get { return (ODataProvider)Provider; }
		}

		public override void Activate()
		{
			if (ODataProvider.Url != oldUrl)
			{
				this.lstItems.Items.Clear();
				oldComboIndex = -1;
				if (this.comboTyp.Items.Count > 0)
					this.comboTyp.SelectedIndex = 0;
				oldUrl = ODataProvider.Url;
			}
			else
				ValidatePage(false);

			base.Activate();
		}

		protected override void FillList(int comboIndex)
		{
			if (comboIndex == oldComboIndex)
				return;
			oldComboIndex = comboIndex;
			lstItems.Items.Clear();
			using (new WaitCursor())
			{
				foreach (var name in ODataProvider.GetTableNames())
					lstItems.Items.Add(name);
				if (lstItems.Items.Count > 0)
					lstItems.SelectedIndex = 0;
			}
			base.FillList(comboIndex);
		}

		public override bool ValidatePage(bool MessageAllowed)
		{
			// The cast yields null when nothing is selected, and ShowPreview then returns false.
			Provider.TableName = (string)lstItems.SelectedItem;
			if (!ShowPreview(comboTyp.SelectedIndex, lstItems.SelectedIndex))
			{
				CanNext = false;
				CanFinish = false;
				return false;
			}
			return base.ValidatePage(MessageAllowed);
		}

		protected override bool ShowPreview(int comboIndex, int listIndex)
		{
			using (new WaitCursor())
			{
				// The grid is emptied first, so a failed or missing preview leaves it blank rather
				// than showing the previous table.
				gridPreview.DataSource = null;
				gridPreview.Columns.Clear();
				if (string.IsNullOrEmpty(Provider.TableName))
					return false;
				try
				{
					gridPreview.DataSource = Provider.Preview;
					gridPreview.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
				}
				catch (Exception ex)
				{
					TraceHelper.DisplayError(this.ToIWindow(), ex);
					return false;
				}
			}
			return true;
		}
	}
}
