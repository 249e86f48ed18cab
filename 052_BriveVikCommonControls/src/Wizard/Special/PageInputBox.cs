/*
 * Provides a wizard page with a question label and one input field, either a plain text box or a
 * combo box filled from a most-recently-used list. The MruListId setter decides which field is
 * visible and records it in m_currentInputField. Value reads from that field, while setting Value
 * writes both fields. When the page is applied, non-blank combo text is added to the MRU list.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Utilities;
using BriveVik.Common.Utilities.UI_Helper.MRUList;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace BriveVik.Common.Controls.Wizard.Special
{
    /// <summary>
    /// Summary description for PageInputBox.
    /// </summary>
    public class PageInputBox : WizardPage 
    {
        /// <summary>
        /// Variable for the designer.
        /// </summary>
        private System.ComponentModel.IContainer components=null;
        private System.Windows.Forms.Label labelQuestion;
        private System.Windows.Forms.TextBox textBox1;
        private BriveVik.Common.Controls.Boxes.ComboBoxPlus comboBox1;

        private MRUList mruList1;
        /// <summary>
        /// Starts as textBox1 and is changed only by the MruListId setter.
        /// </summary>
        private Control m_currentInputField;

        /// <summary>
        /// Constructor (form designer).
        /// </summary>
        public PageInputBox()
        {
            InitializeComponent();

            m_currentInputField = textBox1;
        }
        
        public string Question
        {
            get
            {
                return labelQuestion.Text;
            }
            set
            {
                labelQuestion.Text = value;
            }
        }


        public string Value
        {
            get
            {
                return this.CurrentInputField.Text;
            }
            set
            {
                // Both fields receive the value, since which one is shown depends on MruListId.
                textBox1.Text = value;

                comboBox1.Text = value;
            }
        }

        private Control CurrentInputField
        {
            get
            {
                return m_currentInputField;
            }
        }

        public string MruListId
        {
            get
            {
                return mruList1.SubKey;
            }
            set
            {
                mruList1.SubKey = value;
                // The check reads SubKey back after assigning it. Any non-null id, even an empty
                // one, switches to the combo box, loads the stored list and replaces the combo
                // items with its entries, while null returns to the text box.
                if (mruList1.SubKey != null)
                {
                    comboBox1.Visible = true;
                    textBox1.Visible = false;

                    m_currentInputField = comboBox1;
                
                    mruList1.Load();

                    comboBox1.Items.Clear();

                    foreach (IMRUItem item in mruList1.Items)
                    {
                        comboBox1.Items.Add(item);
                    }
                    
                }else
                {
                    comboBox1.Visible = false;
                    textBox1.Visible = true;


                    m_currentInputField = textBox1;
                }
            }
        }

        protected override bool OnPageApply(WizardPage.ApplyReasons r)
        {
            if (!base.OnPageApply (r))
                return false;

            // Only the combo box path records history, and blank or whitespace-only text is
            // skipped.
            if (comboBox1.Visible && !string.IsNullOrWhiteSpace(comboBox1.Text))
            {
                mruList1.AddFile(comboBox1.Text, false);
            }

            return true;
        }
        public void SetForceNumeric()
        {
            // Shrinks both fields to a quarter of the text box width and moves them right by half
            // the removed width. With integer division, a width of 450 gives a width of 112 and a
            // shift of 169. Each further call shrinks the fields again.
            int div = textBox1.Width / 4;
            int rightalign = textBox1.Width - div;
            textBox1.Width = div;
            textBox1.Left += rightalign / 2;
            textBox1.TextAlign = HorizontalAlignment.Right;

            comboBox1.Width = div;
            comboBox1.Left += rightalign / 2;
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Disposes the designer container that mruList1 was constructed with.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
		
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			this.labelQuestion = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.comboBox1 = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
			this.mruList1 = new BriveVik.Common.Utilities.UI_Helper.MRUList.MRUList(this.components);
			this.SuspendLayout();
			// 
			// labelQuestion
			// 
			this.labelQuestion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.labelQuestion.Location = new System.Drawing.Point(9, 17);
			this.labelQuestion.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.labelQuestion.Name = "labelQuestion";
			this.labelQuestion.Size = new System.Drawing.Size(452, 32);
			this.labelQuestion.TabIndex = 0;
			this.labelQuestion.Text = "Geben Sie einen Wert ein:";
			this.labelQuestion.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// textBox1
			// 
			this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.textBox1.Location = new System.Drawing.Point(11, 52);
			this.textBox1.Margin = new System.Windows.Forms.Padding(2);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(450, 20);
			this.textBox1.TabIndex = 1;
			// 
			// comboBox1
			// 
			this.comboBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.comboBox1.FormattingEnabled = true;
			this.comboBox1.Location = new System.Drawing.Point(12, 52);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(449, 21);
			this.comboBox1.TabIndex = 2;
			this.comboBox1.Visible = false;
			// 
			// PageInputBox
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.labelQuestion);
			this.Controls.Add(this.comboBox1);
			this.Margin = new System.Windows.Forms.Padding(2);
			this.Name = "PageInputBox";
			this.Size = new System.Drawing.Size(468, 101);
			this.ResumeLayout(false);
			this.PerformLayout();

        }
        #endregion
    }
}
