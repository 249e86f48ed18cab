/*
 * Third wizard page, choosing a sort order; it clears the column and direction choices when the
 * provider's database or table differs from the last activation, otherwise it revalidates the
 * existing choice.
 */
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Data.Providers.Common;

namespace BriveVik.Data.Providers.SQLServerDataProvider
{
	public partial class SQLServerDataProviderPage3 : PageChooseOrder
	{
		string oldDatabaseName;
		string oldTablename;

		public SQLServerDataProviderPage3()
		{
			InitializeComponent();
			CaptionXamlImageDefinition = Properties.Resources.SQLDB;
		}

		public override void Activate()
		{
			SQLServerDataProvider provider = (SQLServerDataProvider)Provider;

			// Either a new database or a new table makes the previous order columns meaningless,
			// so both are compared.
			if (provider.DatabaseName != oldDatabaseName ||
				 provider.TableName != oldTablename)
			{
				this.lstItems.Items.Clear();
				this.cmbColumns.SelectedIndex = -1;
				cmbDirection.SelectedIndex = 0;
				oldDatabaseName = provider.DatabaseName;
				oldTablename = provider.TableName;
			}
			else
				ValidatePage(false);
			base.Activate();
		}
	}
}
