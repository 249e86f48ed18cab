/*
 * Combines two UpDownButtonImpl children into a spin control, stacked in a one-column table with
 * two 50% rows, Up on top and Down below. A click becomes a call to OnUpDownClick with plus or
 * minus Increment. That call raises UpDownClick, and subclasses override it to act on the step.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using BriveVik.Common.Controls.Buttons.Internal;
using BriveVik.Common.Controls.Textfields;

namespace BriveVik.Common.Controls.Buttons
{
    public class SpinButton : Panel
    {
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private UpDownButtonImpl buttonUp;
        private UpDownButtonImpl buttonDown;

        /// <summary>
        /// Not range checked; a negative value swaps directions, so -2 makes the Up button report
        /// -2.
        /// </summary>
        [DefaultValue(1)]
        public int Increment { get; set; } = 1;

        public SpinButton()
        {
            InitializeComponent();
        }

        public FlatStyle FlatStyle
        {
            // The getter reads only the Up button, and the setter writes both so the two stay
            // alike.
            get => buttonUp.FlatStyle;
            set { buttonUp.FlatStyle = value; buttonDown.FlatStyle = value; }
        }

        private void buttonUp_Click(object sender, EventArgs e)
        {
            OnUpDownClick(Increment);
        }

        private void buttonDown_Click(object sender, EventArgs e)
        {
            OnUpDownClick(-Increment);
        }

        protected virtual void OnUpDownClick(int increment)
        {
            // SpinClickArgs is created only when at least one handler is attached.
            if (UpDownClick != null)
            {
                SpinClickArgs args = new SpinClickArgs(increment);
                UpDownClick(this, args);
            }
        }

        public event SpinClickHandler UpDownClick;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            tableLayoutPanel1 = new TableLayoutPanel();
            buttonUp = new BriveVik.Common.Controls.Buttons.Internal.UpDownButtonImpl();
            buttonDown = new BriveVik.Common.Controls.Buttons.Internal.UpDownButtonImpl();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            //
            // tableLayoutPanel1
            //
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.Controls.Add(buttonUp, 0, 0);
            tableLayoutPanel1.Controls.Add(buttonDown, 0, 1);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.Size = new System.Drawing.Size(150, 150);
            tableLayoutPanel1.TabIndex = 0;
            //
            // buttonUp
            //
            buttonUp.Dock = DockStyle.Fill;
            buttonUp.Location = new System.Drawing.Point(0, 0);
            buttonUp.Margin = new Padding(0);
            buttonUp.Name = "buttonUp";
            buttonUp.Size = new System.Drawing.Size(150, 74);
            buttonUp.TabIndex = 0;
            buttonUp.UseVisualStyleBackColor = true;
            buttonUp.Click += buttonUp_Click;
            //
            // buttonDown
            //
            buttonDown.Dock = DockStyle.Fill;
            buttonDown.Location = new System.Drawing.Point(0, 75);
            buttonDown.Margin = new Padding(0);
            buttonDown.Name = "buttonDown";
            buttonDown.Size = new System.Drawing.Size(150, 75);
            buttonDown.TabIndex = 1;
            buttonDown.UpDownButtonType = UpDownButtonTypes.Down;
            buttonDown.UseVisualStyleBackColor = true;
            buttonDown.Click += buttonDown_Click;
            //
            // SpinButton
            //
            Controls.Add(tableLayoutPanel1);
            Padding = new Padding(0, 0, 0, 0);
            Name = "UpDownButton";
            tableLayoutPanel1.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion Component Designer generated code
    }

    /// <summary>
    /// Carries the signed step of a click; the internal constructor means only this assembly
    /// creates it.
    /// </summary>
    public class SpinClickArgs : EventArgs
    {
        internal SpinClickArgs(int increment)
        {
            Increment = increment;
        }
        public int Increment { get; private set; }
    }
}
