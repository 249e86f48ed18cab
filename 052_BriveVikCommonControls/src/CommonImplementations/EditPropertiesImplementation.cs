/*
 * Shows the edited objects in a property grid on a single-page wizard dialog titled with the page
 * caption.
 */
using BriveVik.Common.Controls.Wizard.Special;
using BriveVik.Common.UIElements;
using BriveVik.Common.UIServices;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Winforms;

using System.Windows.Forms;
namespace BriveVik.Common.Controls.CommonImplementations
	{
	class EditPropertiesImplementation : IEditProperties
		{
		#region IEditProperties Members

		public DlgResult ShowPropertyDialog(EditPropertiesArgs e)
			{
			WizardDialog dlg = new WizardDialog();
            dlg.UsePageCaptionAsTitle = true;

			PageProperties page = new PageProperties();
			page.SelectedObjects = e.EditedObjects;
			page.Caption = e.Caption;
			page.Description = e.Description;

			// NoSort keeps the grid's properties in the order they are retrieved, not sorted
			// alphabetically or by category.
			page.PropertyGrid.PropertySort = System.Windows.Forms.PropertySort.NoSort;

			dlg.Pages.Add(page);

			// The WinForms DialogResult is converted to DlgResult by numeric value.
			return (BriveVik.Common.UIElements.DlgResult)dlg.ShowDialog(e.Owner.ToWin32());
			}
		#endregion
		}
	}
