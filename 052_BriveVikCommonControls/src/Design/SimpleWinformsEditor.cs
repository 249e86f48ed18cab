using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Winforms.ComponentModel;

namespace BriveVik.Common.Controls.Design
{
    /// <summary>
    /// Property page editor for plain settings objects: one page with a property grid bound to the
    /// single selected object.
    /// </summary>
    public class SimpleWinformsEditor : WinformsPropertyPageEditor
    {
        protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            var instance = args.Instances.FirstOrDefault();
            if (instance == null)
                return CreatePropertyPagesResult.Empty;

            var grid = new CommitablePropertyGrid { SelectedObject = instance };
            grid.Name = "Allgemein";
            grid.Size = new System.Drawing.Size(200, 400);
            return new CreatePropertyPagesResult(new List<Control> { grid }, true);
        }
    }
}
