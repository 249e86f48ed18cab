/*
 * Multiselect cell that takes its type editor from the TypeEditorColumn it sits in.
 */
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.DataGridView
{
    [DataGridViewMultiSelectEditable]
    public class TypeEditorCell : GenericMultiselectCell
    {
        public TypeEditorCell()
        {
        }

        protected override LTTypeEditor GetTypeEditor()
        {
            // A null Column covers both a cell detached from any grid and a cell in a column of
            // another type; either way no editor is returned.
            if (Column != null)
            {
                return Column.TypeEditor;    
            }
            return null;
        }

        private TypeEditorColumn Column
        {
            get
            {
                if (this.DataGridView == null)
                {
                    return null;
                }

                return this.DataGridView.Columns[ColumnIndex] as TypeEditorColumn;
            }
        }
    }                      
}
