using System.ComponentModel;
using BriveVik.Drawing.Design;

namespace BriveVik.Common.Controls.DataGridView
{
    /// <summary>
    /// Column bound to a property of the row objects: the property's converter formats the text,
    /// its LTTypeEditor (if any) paints the preview in PropertyDescriptorCells.
    /// </summary>
    public class PropertyDescriptorColumn : ConvertedTextBoxColumn
    {
        private PropertyDescriptor m_descriptor;

        public PropertyDescriptorColumn()
        {
            CellTemplate = new PropertyDescriptorCell();
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PropertyDescriptor Descriptor
        {
            get { return m_descriptor; }
            set
            {
                m_descriptor = value;
                TypeConverter = value?.Converter;
                TypeEditor = value?.GetEditor(typeof(LTTypeEditor)) as LTTypeEditor;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public LTTypeEditor TypeEditor { get; set; }

        public override object Clone()
        {
            var c = (PropertyDescriptorColumn)base.Clone();
            c.Descriptor = Descriptor;
            return c;
        }
    }
}
