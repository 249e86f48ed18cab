using System;
using System.Reflection;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.Dialogs.AppInfo
{
    /// <summary>
    /// The program information: product with edition, version and date, licensee and licence,
    /// copyright; buttons open the licence pages (licence, features) and the list of loaded modules.
    /// </summary>
    public class Info : WizardPage
    {
        public Info(EMDocument doc)
        {
            Document = doc;
            Caption = "Info";
            Description = EMApplication.ProductNameAndVersion;
            ShowBack = false;
            ShowNext = false;
            ShowFinish = false;
            ShowApply = false;

            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, AutoSize = true, Padding = new Padding(8) };

            table.Controls.Add(new Label { AutoSize = true, Text = EMApplication.GetProductNameLong(doc), Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold) });
            table.Controls.Add(new Label { AutoSize = true, Text = string.Format("Version {0} vom {1:d}", EMApplication.VersionString, EMApplication.VersionDate) });

            EMApplication.LicenseInfo li = EMApplication.Current?.GetLicenseInfo(doc);
            if (li != null)
            {
                if (li.IsDemoVersion)
                {
                    table.Controls.Add(new Label { AutoSize = true, Text = AppInfoResources.TrialVersionText });
                }
                if (!string.IsNullOrEmpty(li.LicenseCompany))
                {
                    table.Controls.Add(new Label { AutoSize = true, Text = "Lizenziert für: " + li.LicenseCompany });
                }
                if (!string.IsNullOrEmpty(li.LicenseId))
                {
                    table.Controls.Add(new Label { AutoSize = true, Text = "Lizenz: " + li.LicenseId });
                }
            }

            string copyright = GetCopyright();
            if (!string.IsNullOrEmpty(copyright))
            {
                table.Controls.Add(new Label { AutoSize = true, Text = copyright });
            }

            FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true };
            Button license = new Button { AutoSize = true, Text = "Lizenz..." };
            license.Click += (s, e) => ShowPage(new PageDisplayLicense(Document), new PageManageFeatures());
            Button modules = new Button { AutoSize = true, Text = "Module..." };
            modules.Click += (s, e) => ShowPage(new ModuleInfo());
            buttons.Controls.Add(license);
            buttons.Controls.Add(modules);
            table.Controls.Add(buttons);

            Controls.Add(table);
            // The dialog grows to the page's minimum size, so the page asks for what its lines and
            // buttons need.
            MinimumSize = table.GetPreferredSize(System.Drawing.Size.Empty);
        }

        public EMDocument Document { get; private set; }

        private static string GetCopyright()
        {
            Assembly asm = Assembly.GetEntryAssembly() ?? typeof(Info).Assembly;
            AssemblyCopyrightAttribute attr = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(asm, typeof(AssemblyCopyrightAttribute));
            return attr?.Copyright;
        }

        /// <summary>
        /// Shows the pages in a dialog with one Close button; several pages (the licence and its
        /// features: credits, added licences) as tabs.
        /// </summary>
        private void ShowPage(params WizardPage[] pages)
        {
            using (WizardDialog dlg = new WizardDialog())
            {
                if (pages.Length > 1)
                    dlg.WizardMode = WizardModes.Tabbed;
                foreach (WizardPage page in pages)
                    dlg.Pages.Add(page);
                // The window is titled by the first page's caption ("Lizenz", "Module").
                dlg.Title = pages[0].Caption;
                dlg.SetShowCloseOnly();
                dlg.ShowDialog(this);
            }
        }
    }
}
