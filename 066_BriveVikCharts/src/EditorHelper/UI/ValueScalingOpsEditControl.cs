using System;
using System.Windows.Forms;

namespace BriveVik.Charts.EditorHelper.UI {
    /// <summary>
    /// Drop-down list for picking a ValueScalingOps value; a click on an entry takes it and
    /// raises CloseRequested.
    /// </summary>
    public class ValueScalingOpsEditControl : UserControl {
        private readonly ListBox m_list = new ListBox();

        public ValueScalingOpsEditControl() {
            m_list.Dock = DockStyle.Fill;
            m_list.BorderStyle = BorderStyle.None;
            m_list.IntegralHeight = false;
            foreach (ValueScalingOps op in Enum.GetValues(typeof(ValueScalingOps)))
                m_list.Items.Add(op);
            m_list.SelectedIndex = 0;
            m_list.Click += (s, e) => OnCloseRequested();
            m_list.KeyDown += (s, e) => {
                if (e.KeyCode == Keys.Enter)
                    OnCloseRequested();
            };
            Controls.Add(m_list);
            Height = m_list.ItemHeight * m_list.Items.Count + 4;
        }

        /// <summary>
        /// The chosen value.
        /// </summary>
        public ValueScalingOps ValueScalingOps {
            get { return m_list.SelectedItem is ValueScalingOps op ? op : ValueScalingOps.Default; }
            set { m_list.SelectedItem = value; }
        }

        /// <summary>
        /// Raised when a value was chosen and the drop-down may close.
        /// </summary>
        public event EventHandler CloseRequested;

        protected virtual void OnCloseRequested() {
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
