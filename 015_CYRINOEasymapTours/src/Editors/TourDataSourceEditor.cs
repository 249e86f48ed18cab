/*
 * Supplies one property grid page when exactly one tour or visit data source is selected. A visit
 * data source is first resolved to the tour data source it names in the document's data manager.
 * The grid then edits a surrogate of that tour source, and the page title follows its plan mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Easymap.App.DataManager;
using CYRINO.Easymap.Tours.Data;

namespace CYRINO.Easymap.Tours.Editors
{
    internal class TourDataSourceEditor : WinformsPropertyPageEditor
    {
        protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            if (args.Instances.FirstOrDefault() is not EMDataSource ds)
                return CreatePropertyPagesResult.Empty;

            TourDataSource? td;
            // Lookup is by name; a missing entry, or one of another type, leaves td null and no
            // page is shown.
            if (ds is VisitDataSource vds)
                td = ((LTContainer)ds.Document.DataManager).Items.FindLocal(vds.TourDataSourceName) as TourDataSource;
            else
                td = ds as TourDataSource;

            if (td == null) return CreatePropertyPagesResult.Empty;

            // Workload mode gets the workload title; every other mode gets the utilization title.
            var table = new CommitablePropertyGrid() { Name = td?.TourPlanSettings?.Mode == TourPlanMode.Workload ? Properties.Resources.pageWorkload : Properties.Resources.pageUtilization }!;
            table.SelectedObject = new TourDataSourceSurrogate(td);

            return new CreatePropertyPagesResult(new List<Control> { table }, true);
        }

        protected override bool InternalSupportsPropertyPages(PropertyPageEditorArgs args) => 
            args.Instances.Count() == 1 && 
            args.Instances.First() is TourDataSource or VisitDataSource;
    }
}
