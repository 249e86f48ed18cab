/*
 * Switches the small-icon view to list layout with checkboxes and no columns, so each described
 * object shows as a checkable row.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.UIElements
{
    public class TypeDescriptionCheckListView : TypeDescriptionSmallIconView
    {
        public TypeDescriptionCheckListView()
        {
            View = View.List;
            Columns.Clear();
            CheckBoxes = true;
        }
    }
}
