/*
 * Wizard page for saving a map format to a refx2 file, adding a caption, category and subcategory
 * combo box and a dependency checkbox to the base file-save page. The constructor fills the three
 * combo boxes with recent entries read from the registry under DistrictManager. Applying the page
 * writes the current entries back, so each save grows the shared recent lists that the next
 * instance shows. Callers preset or read the entries through the Map properties. The chosen
 * directory is kept separately in the static LastDirectory.
 */
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Registry;
using BriveVik.Common.Controls.Wizard.Special;
using BriveVik.Data.Aggregation;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Easymap.Aggregation.Kartenformat;

namespace BriveVik.Easymap.Aggregation.UI.Dialogs.Kartenformat
{
    public partial class PageSaveKartenformat : FileSaveWizardPage
    {
        public PageSaveKartenformat()
        {
            // btnFolder already exists from the base page here; its size is captured before
            // InitializeComponent applies this page's resources and restored afterwards, so the
            // folder button keeps the base layout size.
            var btnSize = btnFolder.Size;
            InitializeComponent();
                        btnFolder.Size = btnSize;

            DefaultExtension = "refx2";
            // Must run after InitializeComponent, because it adds items to combo boxes created
            // there.
            SetCustomSources();
            fileDialog.Filter = BriveVik.Easymap.Aggregation.Kartenformat.Kartenformat_Resources.Refx2Filefilter;
        }

        public static string LastDirectory
        {
            // Static, so every instance shares it; null is passed as the fallback for a missing
            // value.
            get { return Registry.Default.ReadValue("DistrictManager", "LastRefx2Directory", (string)null); }
            set { Registry.Default.WriteValue("DistrictManager", "LastRefx2Directory", value); }
        }

        public string MapCaption
        {
            get { return cbBezeichnung.Text; }
            set
            {
                cbBezeichnung.Text = value;
                // A caption set from code is also added to the drop-down list unless it is empty
                // or already listed, so it stays selectable; the category and subcategory setters
                // work the same way.
                if (!string.IsNullOrEmpty(value) && !cbBezeichnung.Items.Contains(value))
                {
                    cbBezeichnung.Items.Add(value);
                }
            }
        }

        public string MapCategory
        {
            get { return cbThema.Text; }
            set
            {
                cbThema.Text = value;
                if (!string.IsNullOrEmpty(value) && !cbThema.Items.Contains(value))
                    cbThema.Items.Add(value);
            }
        }

        public string MapSubCategory
        {
            get { return cbZeitstand.Text; }
            set
            {
                cbZeitstand.Text = value;
                if (!string.IsNullOrEmpty(value) && !cbZeitstand.Items.Contains(value))
                    cbZeitstand.Items.Add(value);
            }
        }

        public bool IncludeDependentStructures
        {
            get { return checkBoxIncludeDependencies.Checked; }
            set { checkBoxIncludeDependencies.Checked = value; }
        }

        /// <summary>
        /// Each of the three registry values is split on ';', and each piece is added to its combo
        /// box only if it is not already listed, so a duplicate in the stored string appears once.
        /// </summary>
        private void SetCustomSources()
        {
            string[] tempSource = Registry.Default
                .ReadValue("DistrictManager", "RecentMapNames", "")
                .Split(new [] { ';' });
            foreach (string recentMapName in tempSource)
            {
                if (!cbBezeichnung.Items.Contains(recentMapName))
                    cbBezeichnung.Items.Add(recentMapName);
            }
            tempSource = Registry.Default
                .ReadValue("DistrictManager", "RecentCategories", "")
                .Split(new [] { ';' });
            foreach (string recentCategory in tempSource)
            {
                if (!cbThema.Items.Contains(recentCategory))
                    cbThema.Items.Add(recentCategory);
            }
            tempSource = Registry.Default
                .ReadValue("DistrictManager", "RecentSubCategories", "")
                .Split(new [] { ';' });
            foreach (string recentSubCategory in tempSource)
            {
                if (!cbZeitstand.Items.Contains(recentSubCategory))
                    cbZeitstand.Items.Add(recentSubCategory);
            }
        }

        private void SaveCustomSources()
        {
            SeparatedList separatedList = new SeparatedList();
            // Each of the three lists follows the same steps: read the stored value, split on ';',
            // drop duplicates with Distinct, append the current combo text if it is non-empty and
            // new, and write back the string SeparatedList.Calc produces. Example: stored A;B;A
            // with text C gives the list A, B, C; with text B it gives A, B.
            List<string> recentMapNames = Registry.Default.ReadValue("DistrictManager", "RecentMapNames", "").Split(new[] { ';' }).Distinct().ToList();
            if (!string.IsNullOrEmpty(cbBezeichnung.Text) && !recentMapNames.Contains(cbBezeichnung.Text))
            {
                recentMapNames.Add(cbBezeichnung.Text);
            }
            Registry.Default.WriteValue("DistrictManager", "RecentMapNames", separatedList.Calc(recentMapNames).ToString());
            List<string> recentCategories =
                Registry.Default.ReadValue("DistrictManager", "RecentCategories", "")
                    .Split(new char[]
                    {
                        ';'
                    })
                    .Distinct()
                    .ToList();
            if (!string.IsNullOrEmpty(cbThema.Text) && !recentCategories.Contains(cbThema.Text))
            {
                recentCategories.Add(cbThema.Text);
            }
            Registry.Default.WriteValue("DistrictManager", "RecentCategories", separatedList.Calc(recentCategories).ToString());
            List<string> recentSubCategories =
                Registry.Default.ReadValue("DistrictManager", "RecentSubCategories", "")
                    .Split(new char[]
                    {
                        ';'
                    })
                    .Distinct()
                    .ToList();
            if (!string.IsNullOrEmpty(cbZeitstand.Text) && !recentSubCategories.Contains(cbZeitstand.Text))
            {
                recentSubCategories.Add(cbZeitstand.Text);
            }
            Registry.Default.WriteValue("DistrictManager", "RecentSubCategories", separatedList.Calc(recentSubCategories).ToString());
        }

        private void OnApply()
        {
            SaveCustomSources();
        }

        /// <summary>
        /// The recent lists are saved on every apply, whatever the reason r, before the base page
        /// handles the apply; the base result is returned unchanged.
        /// </summary>
        protected override bool OnPageApply(WizardPage.ApplyReasons r)
        {
            OnApply();
            return base.OnPageApply(r);
        }

        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit dispose and only when it has been set.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
