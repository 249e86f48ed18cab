/*
 * Edits a union view item modally: it shows a PageAddUnion wizard page and, on OK, either creates
 * a new UnionViewItem or updates the existing one. It needs an editor service, a view editor host
 * and a type descriptor from the provider, and returns the value unchanged if any of them is
 * missing. The host's view supplies the candidate data sources and becomes the View of newly
 * created items. The dialog is disposed after it closes.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms.Design;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.TypeEditors;
using BriveVik.Data.Common.Views;
using BriveVik.Data.Common.Views.Editors;
using BriveVik.Drawing.Design;

namespace BriveVik.Data.Common.Winforms.TypeEditors
{
    [BaseTypeEditorAttribute(typeof(UnionViewItemTypeEditor))]
    public class UnionViewItemTypeEditorWinforms : UnionViewItemTypeEditor
    {
		public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return LTTypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService editorService = provider.GetService<IWindowsFormsEditorService>();
			IViewEditorHost host = provider.GetService<IViewEditorHost>();
			UITypeDescriptor descriptor = provider.GetService<UITypeDescriptor>();
			if ((editorService == null) || (host == null) || (descriptor == null))
			{
				return value;
			}
			
			UnionViewItem currentItem = value as UnionViewItem;


			WizardDialog frm = new WizardDialog();
			PageAddUnion page = new PageAddUnion();

			page.Descriptor = descriptor;
			page.DataSource = host.View.DataSources;
			frm.SetHelpProvider("Dialog_Join");

			if (currentItem != null)
			{
				page.LeftSource = currentItem.LeftChild.GetIDataSource();
				page.RightSource = currentItem.RightChild.GetIDataSource();

				// vorhandene Zuordnungen belassen
				IDataSource ds = currentItem.GetIDataSource();
				// Passing the existing union columns to the page keeps their current mappings
				// while the item is being edited.
				page.InitialColumns = ds.Columns.OfType<UnionColumn>().ToList();
			}

			frm.Pages.Add(page);
			frm.Text = page.Caption;

			if (editorService.ShowDialog(frm) == System.Windows.Forms.DialogResult.OK)
			{
				if (currentItem == null)
				{
					SourceItem leftChild = new SourceItem(page.LeftSource)
					{
						View = host.View
					};
					SourceItem rightChild = new SourceItem(page.RightSource)
					{
						View = host.View
					};
					currentItem = new UnionViewItem(leftChild, rightChild) { View = host.View };
                }
                else
                {
                    // evtl. Children neu anlegen
					SourceItem leftSourceItem = currentItem.LeftChild as SourceItem;
					// A side is replaced only when it is a SourceItem whose data source differs by
					// reference from the page's choice; children of other kinds are left
					// unchanged.
					if ((leftSourceItem != null) && ((object)leftSourceItem.GetDataSource() != (object)page.LeftSource))
					{
						currentItem.LeftChild = new SourceItem(page.LeftSource);
					}
                    SourceItem rightSourceItem = currentItem.RightChild as SourceItem;
                    if ((rightSourceItem != null) && ((object)rightSourceItem.GetDataSource() != (object)page.RightSource))
                    {
                        currentItem.RightChild = new SourceItem(page.RightSource);
                    }
                }


                // Columns are reinitialized from the page for both new and existing items, while
                // Cancel returns the original value untouched.
                currentItem.InitializeDataSource(page.Columns);
                value = currentItem;
			}

			frm.Dispose();
			return value;
		}
	}
}
