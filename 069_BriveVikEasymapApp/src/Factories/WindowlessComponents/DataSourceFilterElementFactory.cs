/*
 * Creates a data source filter element by letting the user pick a data source in a one-page wizard
 * dialog, then binds that source to the element once creation is finished. Create must run before
 * Finish, because Finish reads the DataSource that Create stored on the element and uses its name
 * as the binding source. Cancelling the dialog makes Create return null.
 */
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Common.Graphics;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Easymap.App.DataBinding.WindowlessComponents;
using BriveVik.Easymap.App.Properties;
using BriveVik.WindowlessComponents;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Special;
using Text = BriveVik.Drawing.Text;

using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.UIDescriptors;



namespace BriveVik.Easymap.App.Factories.WindowlessComponents
{
    public class DataSourceFilterElementFactory : EMElementFactory<EMDataSourceFilterElement, WindowlessComponentControlUI>
    {
        
        public override object Create(WindowlessComponentFactory factory)
        {
            // The base factory builds the element; this override only adds choosing its data
            // source.
            var filterElement = (EMDataSourceFilterElement)base.Create(factory);

            var dialog = new WizardDialog();
            dialog.AutoFillCaption = false;
            dialog.Title = "Filter";
            
            var page = new PageTypeDescriptionTreeView();
            page.Caption = "Filter";
            page.Descriptor = TableUIDescriptor.Default;
            // The page lists the document's data sources, described by the default table
            // descriptor.
            page.DataSource = Document.DataSources;

            dialog.Pages.Add(page);

            // Any result other than OK counts as cancelling; the dialog is disposed on both paths.
            if (dialog.ShowDialog(Document.Form) != DialogResult.OK)
            {
                dialog.Dispose();
                return null;
            }

            // The selection is read before the dialog is disposed.
            filterElement.DataSource = page.SelectedItem;
            dialog.Dispose();
            
            return filterElement;
        }

        protected override void InitWithAppDefaults(WindowlessComponent wc)
        {
            base.InitWithAppDefaults(wc);
        }

        public override void Finish(object[] createdObjects)
        {
            base.Finish(createdObjects);
            // Only the first created object is bound, and its DataSource must be an ILTComponent
            // so that its Name can serve as the binding source.
            var filterElement = (EMDataSourceFilterElement)createdObjects[0];
            var binding = new FilterElementBinding();
            binding.BindFrom = ((ILTComponent)filterElement.DataSource).Name;
            binding.BindTo = filterElement.Name;
            binding.Document = Document;
            // The binding is registered with the document's manager before Bind is called, so it
            // is bound right away.
            Document.DataBindingManager.Items.Add(binding);
            binding.Bind();
        }

    }
}
