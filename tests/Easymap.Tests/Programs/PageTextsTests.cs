using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.InstallManagement;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using Xunit;

namespace Easymap.Tests.Programs
{
    public class PageTextsTests
    {
        private static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        [Fact]
        public void PropertyPagesShowTheNamesOfTheirRowsAndCategories()
        {
            // The pages as the program makes them: the classification editor's Vorgegeben, proportional and uniform
            // pages, the placement command's page and the Boston grid's page.
            var pages = new Control[] { new BriveVik.Classify.WinForms.TabbedEditCtrl.DirectKlassifizierungCtrl(), new BriveVik.Classify.WinForms.TabbedEditCtrl.ProportionalKlassifizierung(),
                new BriveVik.Classify.WinForms.TabbedEditCtrl.UniformKlassifizierungCtrl(), new BriveVik.Easymap.App.ControlUI.CommonCommands.PageAttachPlacementSettings(),
                new BriveVik.Maps.Analysis.PropertyPages.PageBostonGrid() };
            using (var form = new Form())
            {
                form.Controls.AddRange(pages);
                form.Show();
                Application.DoEvents();
                foreach (Control page in pages)
                {
                    // Each row's caption (a category's after its ▼/► sign) beside its value.
                    var captions = All(page).OfType<SettingsGrid>().SelectMany(All).Where(c => c.GetType().Name == "Row")
                        .Select(r => r.Controls.OfType<Label>().First().Text.TrimStart('▼', '►', ' ')).ToArray();
                    Assert.True(captions.Length > 0, page.GetType().Name);
                    Assert.All(captions, c => Assert.NotEqual("", c));
                }
                Assert.Equal("Vorkommende Farben", All(pages[0]).OfType<HorizontalRule>().Single().Text);
            }
        }

        [Fact]
        public void AnUnsignedLicenceKeyIsRefusedWithAGermanMessage()
        {
            string file = Path.Combine(Path.GetTempPath(), "unsigned" + Guid.NewGuid().ToString("N") + ".lic");
            File.WriteAllText(file, "<LicKey><License Guid=\"" + Guid.NewGuid() + "\" /></LicKey>");
            try
            {
                // The licence manager reading a key file, as for its single user and network modes.
                var ex = Assert.Throws<InvalidLicXException>(() => ClientLicenseManager.App.Current.ReadLicFile(file));
                Assert.Equal("Der Lizenzschlüssel ist nicht signiert.", ex.Message);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
