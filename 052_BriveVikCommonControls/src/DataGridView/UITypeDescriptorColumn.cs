using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.UIElements;

namespace BriveVik.Common.Controls.DataGridView
{
    /// <summary>
    /// Grid column whose cells show their value through a <see cref="UITypeDescriptor"/> and are
    /// edited with a drop-down tree of the values the <see cref="DataSourceRequested"/> handler
    /// offers for the row (or <see cref="DataSource"/>). The descriptor is <see cref="Descriptor"/>,
    /// replaceable per row by <see cref="UITypeDescriptorRequested"/>; without either
    /// <see cref="UITypeDescriptor.Default"/> is used.
    /// </summary>
    public class UITypeDescriptorColumn : DataGridViewColumn
    {
        /// <summary>Asks for the values offered in a cell's drop-down.</summary>
        public class DataSourceRequestedEventArgs : DataGridViewCellEventArgs
        {
            public DataSourceRequestedEventArgs(int columnIndex, int rowIndex)
                : base(columnIndex, rowIndex)
            {
            }

            public object DataSource { get; set; }
        }

        /// <summary>Asks for the descriptor that shows a cell's value.</summary>
        public class UITypeDescriptorRequestedEventArgs : DataGridViewCellEventArgs
        {
            public UITypeDescriptorRequestedEventArgs(int columnIndex, int rowIndex)
                : base(columnIndex, rowIndex)
            {
            }

            public UITypeDescriptor Descriptor { get; set; }
        }

        public delegate void DataSourceRequestedHandler(object sender, DataSourceRequestedEventArgs e);

        public delegate void UITypeDescriptorRequestedHandler(object sender, UITypeDescriptorRequestedEventArgs e);

        public UITypeDescriptorColumn()
            : base(new UITypeDescriptorCell())
        {
        }

        public event DataSourceRequestedHandler DataSourceRequested;

        public event UITypeDescriptorRequestedHandler UITypeDescriptorRequested;

        /// <summary>
        /// Descriptor for every row; a <see cref="UITypeDescriptorRequested"/> handler can replace
        /// it per row.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UITypeDescriptor Descriptor { get; set; }

        /// <summary>
        /// Values offered in every row's drop-down; a <see cref="DataSourceRequested"/> handler
        /// can replace them per row.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object DataSource { get; set; }

        /// <summary>
        /// True when Delete in the cell's editor clears the value.
        /// </summary>
        [DefaultValue(false)]
        public bool CanDeleteValue { get; set; }

        /// <summary>
        /// How a cell shows its value: with the type's image and caption, or the caption only.
        /// </summary>
        public enum DrawStyles
        {
            ImageAndText,
            None
        }

        [DefaultValue(DrawStyles.ImageAndText)]
        public DrawStyles DrawStyle { get; set; }

        public override object Clone()
        {
            UITypeDescriptorColumn column = (UITypeDescriptorColumn)base.Clone();
            column.Descriptor = Descriptor;
            column.DataSource = DataSource;
            column.CanDeleteValue = CanDeleteValue;
            column.DrawStyle = DrawStyle;
            return column;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override DataGridViewCell CellTemplate
        {
            get { return base.CellTemplate; }
            set
            {
                if (value != null && !(value is UITypeDescriptorCell))
                    throw new InvalidCastException("UITypeDescriptorCell");
                base.CellTemplate = value;
            }
        }

        internal object GetDataSource(int rowIndex)
        {
            if (DataSourceRequested == null)
                return DataSource;
            DataSourceRequestedEventArgs e = new DataSourceRequestedEventArgs(Index, rowIndex);
            e.DataSource = DataSource;
            DataSourceRequested(this, e);
            return e.DataSource;
        }

        internal UITypeDescriptor GetDescriptor(int rowIndex)
        {
            UITypeDescriptor descriptor = Descriptor;
            if (UITypeDescriptorRequested != null)
            {
                UITypeDescriptorRequestedEventArgs e = new UITypeDescriptorRequestedEventArgs(Index, rowIndex);
                e.Descriptor = descriptor;
                UITypeDescriptorRequested(this, e);
                descriptor = e.Descriptor;
            }
            return descriptor ?? UITypeDescriptor.Default;
        }
    }
}
