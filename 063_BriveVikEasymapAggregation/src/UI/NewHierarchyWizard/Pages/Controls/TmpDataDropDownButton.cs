 /*
  * A drop-down button that lets the user add a temporary data source to a wizard in one of three
  * ways: importing temporary data, importing a table from the clipboard, or linking data. Each
  * menu click calls the matching wizard method, and a non-null result is handed to DataSourceAdded
  * subscribers. The wizard comes from UseThisWizard if it is set, otherwise from Page when Page is
  * a NewHierarchyWizardPage. Without either, clicks do nothing. The clipboard entry is re-enabled
  * or disabled each time the menu opens.
  */
 using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Controls
{
    public partial class TmpDataDropDownButton : BriveVik.Common.Controls.Buttons.XamlDropDownButton
    {
        public TmpDataDropDownButton()
        {
            this.InitializeComponent();
            this.UseDefaultButtonDisplayStyle = true;
            // This image is the default that ShouldSerializeXamlImageDefinition compares against,
            // so the designer writes the image only when it has been changed.
            this.XamlImageDefinition = BriveVik.Common.Resources.Hinzufuegen_16x;
        }

        protected override void Dispose( bool disposing )
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing) DataSourceAdded = null;
            base.Dispose( disposing );
        }

        protected override bool ShouldSerializeXamlImageDefinition()
        {
            return this.XamlImageDefinition != BriveVik.Common.Resources.Hinzufuegen_16x;
        }
        protected override bool ShouldSerializeImage()
        {
            return false;
        }
        /// <summary>
        /// These return false so the designer never persists the image, the button or the drop-down
        /// items. The constructor and InitializeComponent rebuild them each time.
        /// </summary>
        protected override bool ShouldSerializeButton()
        {
            return false;
        }
        protected override bool ShouldSerializeDropDownItems()
        {
            return false;
        }

        [DefaultValue(true)]
        public bool ShowImportClipboard
        {
            // Available rather than Visible, so the value reflects the setting even while the
            // drop-down is closed.
            get { return toolImportClipboardData.Available; }
            set { toolImportClipboardData.Available = value; }
        }

        #region event handlers
        /// <summary>
        /// Clicking the main part of the button does nothing; only the drop-down items act.
        /// </summary>
        private void TmpDataDropDownButton_ButtonClick( object sender, EventArgs e )
        {
            
        }

        private void TmpDataDropDownButton_DropDownItemClicked( object sender, ToolStripItemClickedEventArgs e )
        {
            if ((NewHierarchyWizard == null))
                return;
            
            if (e.ClickedItem == toolImportTempData) { ImportTempData(); return; }
            if (e.ClickedItem == toolImportClipboardData) { ImportClipboardTempData(); return; }

            // Any item other than the two above, which in practice is toolLinkNewData, ends up
            // here.
            LinkTempData();
        }

        private void TmpDataDropDownButton_DropDownOpening( object sender, EventArgs e )
        {
            // The item is disabled first, so an exception while reading the clipboard, which the
            // empty catch swallows, leaves it disabled.
            toolImportClipboardData.Enabled = false;
            try
            {
                if (Clipboard.ContainsText())
                {
                    // The text must contain both a newline and a tab: "a\tb\n1\t2" enables the
                    // item, while a single line "a\tb" does not.
                    string s = Clipboard.GetText();
                    // wir erkennen hier Excel-Tabellendaten
                    // einfach uns naiv auf Newlines (\n) und Tabs (\t)
                    // testen sinnvoll wäre an dieser Stelle eigentlich
                    // eine Analyse im DataSourceFactory
                    if (s.Contains('\n') && s.Contains('\t'))
                        toolImportClipboardData.Enabled = true;

                }
            }
            catch { }
        }
        #endregion

        public Control Page { get; set; }

        private NewHierarchyWizard NewHierarchyWizard
        {
            get
            {
                // UseThisWizard takes precedence over the wizard found through Page.
                if (UseThisWizard != null) return UseThisWizard;
                else if (Page is NewHierarchyWizardPage)
                    return ((NewHierarchyWizardPage) Page).ParentWizard;
                else
                    return null;
            }
        }

        /// <summary>
        /// Hidden from designer serialization, so it can only be set in code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal NewHierarchyWizard UseThisWizard { get; set; }

        #region tmpdata handlers

        private void ImportTempData()
        {
            BriveVik.Data.Common.DataSource ds = NewHierarchyWizard.AddTemporaryDataSource(false);
            RaiseDataSourceAdded(ds);
        }
        private void ImportClipboardTempData()
        {
            BriveVik.Data.Common.DataSource ds = NewHierarchyWizard.AddTemporaryClipboardDataSource();
            // One column by five rows or two columns by one row still passes; only a source that
            // is at most one by one is dropped, and then no event is raised.
            if (ds!= null && (ds.Columns.Count <= 1) && (ds.Rows.Count<=1)) ds = null; // hat keine Werte
            RaiseDataSourceAdded(ds);
        }
        private void LinkTempData()
        {
            BriveVik.Data.Common.DataSource ds = NewHierarchyWizard.AddLinkedDataSource();
            RaiseDataSourceAdded(ds);
        }

        private void RaiseDataSourceAdded(BriveVik.Data.Common.DataSource ds)
        {
            // The event is skipped when the wizard returned no source or when nobody is
            // subscribed.
            if ((ds == null) || (DataSourceAdded == null)) return;
            DataSourceAddedEventArgs ev = new DataSourceAddedEventArgs();
            ev.DataSource = ds;
            DataSourceAdded(this, ev);
        }
        /// <summary>
        /// Event arguments that carry the data source the wizard just created.
        /// </summary>
        public class DataSourceAddedEventArgs : EventArgs
        {
            public BriveVik.Data.Common.DataSource DataSource;
        }
        public event EventHandler<DataSourceAddedEventArgs> DataSourceAdded;
        #endregion
    }
}
