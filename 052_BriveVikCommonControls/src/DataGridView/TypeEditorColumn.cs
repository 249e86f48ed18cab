/*
 * Grid column that supplies a type editor to its TypeEditorCell cells. The editor is resolved
 * lazily from the type name in EditorAttribute and then cached. Assigning EditorAttribute drops
 * the cache, while SetEditorDirect sets the editor and a matching attribute together.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Design;

namespace BriveVik.Common.Controls.DataGridView
{
    public class TypeEditorColumn : GenericMultiselectColumn
    {
        public TypeEditorColumn()
            : base(new TypeEditorCell())
        {
            
        }

        public TypeEditorColumn(DataGridViewCell cellTemplate)
            : base(cellTemplate)
        {
        }

        private EditorAttribute m_editorAttribute;
        private LTTypeEditor m_typeEditor;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]       
        public EditorAttribute EditorAttribute
        {
            get { return m_editorAttribute; }
            set
            {
                m_editorAttribute = value;
                m_typeEditor = null;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] 
        internal LTTypeEditor TypeEditor
        {
            get
            {
                if (EditorAttribute == null) 
                    return null;
                if (m_typeEditor != null)
                    return m_typeEditor;
                // Type.GetType returns null for a name it cannot resolve, which leaves the column
                // without an editor.
                Type editorType = Type.GetType(this.EditorAttribute.EditorTypeName);
                if (editorType == null) 
                    return null;

                // If the created instance is not an LTTypeEditor, the cache stays null, so the
                // lookup runs again on the next access.
                var e = TypeEditorImplementations.CreateEditorInstanceByType(editorType) as LTTypeEditor;
                m_typeEditor = e;
                return m_typeEditor;
            }
        }

        public void SetEditorDirect(LTTypeEditor e)
        {
            if (e == null)
            {
                throw new ArgumentException();
            }
            // The fields are set directly so the EditorAttribute setter does not clear the editor
            // just stored.
            m_typeEditor = e;
            var ea = new EditorAttribute(e.GetType(), typeof(LTTypeEditor));
            m_editorAttribute = ea;

        }
        protected override Type RequiredCellType()
        {
            return typeof(TypeEditorCell);
        }
    }
}
