using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.UIElements;

namespace BriveVik.Common.Controls.Boxes
{
    /// <summary>
    /// Base of the lists shown in a combo's drop-down: keeps descriptor, data and selection; the
    /// drop-down is as wide as the combo proposes and as high as the control, until a derived list
    /// sets <see cref="DropDownWidth"/> and <see cref="DropDownHeight"/> from its content.
    /// </summary>
    [ToolboxItem(false)]
    public class DropDownControl : UserControl, IDropDownControl
    {
        private int m_PreferedWidth;
        private int m_DropDownWidth;
        private int m_DropDownHeight;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UITypeDescriptor Descriptor { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object DataSource { get; set; }

        /// <summary>The data source as a sequence; null when it is none.</summary>
        protected IEnumerable DataSourceAsEnumerable
        {
            get { return DataSource as IEnumerable; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual object SelectedItem { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PreferedWidth
        {
            get { return m_PreferedWidth; }
            set
            {
                m_PreferedWidth = value;
                // The drop-down starts as wide as proposed; a list may widen it for its content.
                m_DropDownWidth = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int DropDownWidth
        {
            get { return m_DropDownWidth > 0 ? m_DropDownWidth : Width; }
            set { m_DropDownWidth = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int DropDownHeight
        {
            get { return m_DropDownHeight > 0 ? m_DropDownHeight : Height; }
            set { m_DropDownHeight = value; }
        }

        public virtual void PrepareShow()
        {
        }

        public virtual int CalcPreferredWidth(int preferredWidth)
        {
            return Math.Max(preferredWidth, GetPreferredSize(new System.Drawing.Size(preferredWidth, DropDownHeight)).Width);
        }

        public event EventHandler SelectedItemChanged;

        public event EventHandler Closed;

        protected void FireSelectedItemChanged()
        {
            if (SelectedItemChanged != null)
                SelectedItemChanged(this, EventArgs.Empty);
        }

        /// <summary>Asks the drop-down holding this control to close.</summary>
        public void Close()
        {
            if (Closed != null)
                Closed(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            SelectedItemChanged = null;
            Closed = null;
            base.Dispose(disposing);
        }
    }
}
