/*
 * Decides which of the following wizard pages are shown once the user leaves the page that asks
 * for given location data. On exit it sets Skip on the placement page and on the reference page.
 * Those flags depend on whether a district data source was chosen, how the page was left and how
 * many elements the root structure has. It then points the wizard's NextPage past any skipped
 * pages. It also turns off Finish while external data is in use, unless only properties are being
 * updated.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Maps.Aggregation.Physical;


using BriveVik.Maps.Providers;
using BriveVik.Geometry;
using BriveVik.Data.Common;
using BriveVik.Maps.Providers.Data;
using BriveVik.Maps.Aggregation;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Common;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Naming;

namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.DistrictLocations
{
    public partial class PageAskGivenLocationData : PageAskGivenDistrictData
    {
        public PageAskGivenLocationData()
        {
            InitializeComponent();
            TraceHelper.Assert(this.AutoScaleMode == DefaultAutoScaleMode, false);
            ApplyAutoScaleModeFont(typeof(PageAskGivenLocationData));
        }

        protected override void OnExitPage(ExitPageModes m)
        {
            base.OnExitPage(m);
            PageAskGivenLocationReference pageReference = ParentWizard.GetTypedPage<PageAskGivenLocationReference>();
            PageAskLocationPlatzierung pagePlatzierung = ParentWizard.GetTypedPage<PageAskLocationPlatzierung>();


            // The reference page is shown only when a district data source exists and the root
            // structure has more than one element. This flag holds that combined condition, and
            // its inverse becomes the reference page's Skip.
            bool bShouldSkipRestOfData = ThisStructureCreationInfo.DistrictDataDataSource != null;
            bShouldSkipRestOfData &= CreationInfo.RootStructure.Elements.Count > 1;

            bool bShouldUpdateNextPage = false;

            if (pagePlatzierung != null)
            {
                // Placement is skipped when there is no district data source, or when the page is
                // left by any mode other than Next.
                pagePlatzierung.Skip = (ThisStructureCreationInfo.DistrictDataDataSource == null || m != ExitPageModes.Next);
                bShouldUpdateNextPage |= pagePlatzierung.Skip;
            }

            if (pageReference != null)
            {
                pageReference.Skip = !bShouldSkipRestOfData;
                bShouldUpdateNextPage |= pageReference.Skip;
            }

            // Starts from the page directly after this one, or null when this is the last page.
            int nMe = ParentWizard.Pages.IndexOf(this);
            ParentWizard.NextPage = (nMe + 1 < ParentWizard.Pages.Count) ? ParentWizard.Pages[nMe + 1] : null;
            
            if (bShouldUpdateNextPage)
            {
                // Walks forward past every consecutive page with Skip set, not only the two set
                // above. Example: with pages [this, reference, placement, summary] and both of
                // those skipped, NextPage moves from reference to placement to summary. If all
                // remaining pages skip, it ends as null.
                while (ParentWizard.NextPage != null && ParentWizard.NextPage.Skip)
                {
                    var nNext = ParentWizard.Pages.IndexOf(ParentWizard.NextPage) + 1;
                    ParentWizard.NextPage = (nNext < ParentWizard.Pages.Count) ? ParentWizard.Pages[nNext] : null;
                }
            }
        }


        protected override void OnEnterPage()
        {
            base.OnEnterPage();
        }

        protected override void OnSelectedTableChanged()
        {
            base.OnSelectedTableChanged();
        }

        #region Controls Handling

        bool UpdatePropertiesOnly { get { return ThisStructureCreationInfo.UpdateMode == UpdateModes.PropertiesOnly; } }

        protected override void EnableControls()
        {
            base.EnableControls();
            
            // Finish is turned off while external data is used. In properties-only update mode,
            // CanFinish keeps the value base.EnableControls gave it.
            bool bUseExternalData = UseExternalData() && !UpdatePropertiesOnly;

            if (bUseExternalData)
                CanFinish = false;
        }

        #endregion

    }
}
