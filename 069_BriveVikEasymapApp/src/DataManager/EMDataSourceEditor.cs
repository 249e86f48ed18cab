/*
 * Offers a property page only when exactly one EMDataSource is selected, and builds it as a single
 * CommitablePropertyGrid named after that table's caption.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Winforms.ComponentModel;

namespace BriveVik.Easymap.App.DataManager {
    /// <summary>
    /// Property page of a table of the document: one property grid on the EMDataSource.
    /// </summary>
    public class EMDataSourceEditor : WinformsPropertyPageEditor {
        protected override bool InternalSupportsPropertyPages(PropertyPageEditorArgs args) {
            return args.Instances.Count() == 1 && args.Instances.First() is EMDataSource;
        }

        protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args) {
            // When the first instance is not an EMDataSource, the empty result is returned instead
            // of a grid.
            var ds = args.Instances.FirstOrDefault() as EMDataSource;
            if (ds == null)
                return CreatePropertyPagesResult.Empty;

            var grid = new CommitablePropertyGrid() { Name = ds.Caption };
            grid.SelectedObject = ds;
            return new CreatePropertyPagesResult(new List<Control> { grid }, true);
        }
    }
}
