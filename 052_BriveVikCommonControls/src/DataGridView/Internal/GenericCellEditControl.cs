/*
 * A UserControl that serves as a DataGridView editing control. It holds a fill-docked panel, whose
 * painting is handed to PaintContent subscribers, and a right-docked GenericCellDropDownButton.
 * Clicking the button or the panel raises Edit, and a double-click on the panel does so only in
 * Modal style. The panel is then invalidated so the owner can repaint the edited content. Most
 * IDataGridViewEditingControl members just store values the grid assigns, and the control declines
 * every input key.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using BriveVik.Theming.Winforms;

namespace BriveVik.Common.Controls.DataGridView.Internal
{
    public class GenericCellEditControl : UserControl, IDataGridViewEditingControl
    {
        System.Windows.Forms.DataGridView dataGridView;
        private bool valueChanged;
        int rowIndex;
        object _EditingControlFormattedValue;

        private System.Windows.Forms.Panel panel1;
        private GenericCellDropDownButton button1;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Kept in step with the button's EditStyle by the property setter, which decides whether
        /// the button shows an arrow or "...".
        /// </summary>
        private System.Drawing.Design.UITypeEditorEditStyle _EditStyle = System.Drawing.Design.UITypeEditorEditStyle.Modal;

        public GenericCellEditControl()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Sizes the button to its height plus 3 pixels; with the designer height of 44 the
            // width becomes 47, and because the button is docked right the panel loses that width.
            button1.Width = button1.Height + 3;
        }

        public System.Drawing.Design.UITypeEditorEditStyle EditStyle
        {
            get { return _EditStyle; }
            set
            {
                _EditStyle = value;
                this.button1.EditStyle = value;
            }
        }

        void panel1_Paint(object sender, PaintEventArgs e)
        {
            // With no subscriber, the panel paints only its background.
            if (PaintContent != null)
            {
                PaintContent(panel1, e);
            }
        }

        public event PaintEventHandler PaintContent;

        /// <summary>
        /// Returns this control's bounds in its parent's coordinates, as the area a drop-down can
        /// align to.
        /// </summary>
        public Rectangle GetDropDownAlign()
        {
            return this.Bounds;
        }

        public void ApplyCellStyleToEditingControl(System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle)
        {
        }

        public System.Windows.Forms.DataGridView EditingControlDataGridView
        {
            get
            {
                return dataGridView;
            }
            set
            {
                dataGridView = value;
            }
        }

        public object EditingControlFormattedValue
        {
            get
            {
                return _EditingControlFormattedValue;
            }
            set
            {
                _EditingControlFormattedValue = value;
            }
        }

        public int EditingControlRowIndex
        {
            get
            {
                return rowIndex;
            }
            set
            {
                rowIndex = value;
            }
        }
        public bool EditingControlValueChanged
        {
            get
            {
                return valueChanged;
            }
            set
            {
                valueChanged = value;
            }
        }

        /// <summary>
        /// Returning false for every key leaves all key handling to the grid.
        /// </summary>
        public bool EditingControlWantsInputKey(System.Windows.Forms.Keys key, bool dataGridViewWantsInputKey)
        {
            return false;
        }

        public System.Windows.Forms.Cursor EditingPanelCursor
        {
            get
            {
                return Cursors.Default;
            }
        }

        /// <summary>
        /// Returns null for any context without reading the stored EditingControlFormattedValue.
        /// </summary>
        public object GetEditingControlFormattedValue(System.Windows.Forms.DataGridViewDataErrorContexts context)
        {
            return null;
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {

        }

        public bool RepositionEditingControlOnValueChange
        {
            get
            {
                return false;
            }
        }

        public event EventHandler Edit;
        /// <summary>
        /// Edit is raised first and the panel invalidated afterwards, so PaintContent can draw any
        /// value the handler changed.
        /// </summary>
        void button1_Click(object sender, EventArgs e)
        {
            if (Edit != null)
            {
                Edit(this, EventArgs.Empty);
            }
            panel1.Invalidate();
        }

        /// <summary>
        /// A single click on the content area raises Edit whatever the EditStyle.
        /// </summary>
        void panel1_Click(object sender, EventArgs e)
        {
            if (Edit != null)
            {
                Edit(this, EventArgs.Empty);
            }
            panel1.Invalidate();
        }

        /// <summary>
        /// A double-click raises Edit only in Modal style; in any other style it does nothing.
        /// </summary>
        void panel1_DoubleClick(object sender, EventArgs e)
        {
            if (EditStyle == System.Drawing.Design.UITypeEditorEditStyle.Modal)
            {
                if (Edit != null)
                {
                    Edit(this, EventArgs.Empty);
                }
                panel1.Invalidate();
            }
        }

        /// <summary>
        /// Disposes the designer component container, if one exists, before the base control is
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.button1 = new GenericCellDropDownButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Dock = System.Windows.Forms.DockStyle.Right;
            this.button1.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Location = new System.Drawing.Point(507, 0);
            this.button1.Margin = new System.Windows.Forms.Padding(0);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(22, 44);
            this.button1.TabIndex = 0;
            this.button1.Text = "...";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(507, 44);
            this.panel1.TabIndex = 2;
            this.panel1.Click += new System.EventHandler(this.panel1_Click);
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            this.panel1.DoubleClick += new System.EventHandler(this.panel1_DoubleClick);
            // 
            // GenericCellEditControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.button1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "GenericCellEditControl";
            this.Size = new System.Drawing.Size(529, 44);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
