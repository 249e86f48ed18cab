/*
 * A user control for editing a macro text in a tag text box, with an optional macro toolstrip and
 * a reset button in a side panel. The toolstrip appears only once a scripting context provider is
 * set; it fills itself from the text box when its drop-down opens and writes a chosen expression
 * back into it. Text changes raise PropertyChanged for MakroText, and when the line count changes
 * they also ask the auto-size logic for a new preferred size. MinimumSize and
 * GetScrollFreeMinimumSize size the control around a text box at least two lines high, and the
 * minimum is cached until the font or auto-size mode changes.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Data.Matching.Tags;
using BriveVik.Data.Common.Scripting;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Data.Matching
{
    public class ScriptingMacroCtrl : UserControl, INotifyPropertyChanged, IMinimumSizeEx
    {
        /// <summary>
        /// Holds the last computed MinimumSize; null means it must be recomputed. Only font changes
        /// and auto-size changes clear it.
        /// </summary>
        private Size? _cachedMinimumSize;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        protected BriveVik.Common.Controls.Textfields.RtfLabel richTextBox1;
        protected System.Windows.Forms.Label labelTopHeader;
        protected BriveVik.Data.Matching.Tags.TagTextBox txtTagTextBox;
        private System.Windows.Forms.Panel panelFuerTextmakrosButton;
        private BriveVik.Data.Common.Scripting.UI.TextMakroToolStrip textMakroToolStrip1;
        protected System.Windows.Forms.Button btnReset;
        bool _showRest = true;

        public ScriptingMacroCtrl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // Stays hidden until ScriptingContextProvider is given a non-null value.
            textMakroToolStrip1.Visible = false;
        }

        public TagTextBox TagTextBox
        {
            get { return txtTagTextBox; }
        }

        public IScriptingContextProvider ScriptingContextProvider
        {
            get { return textMakroToolStrip1.ScriptingContextProvider; }
            set
            {
                textMakroToolStrip1.ScriptingContextProvider = value;
                textMakroToolStrip1.Visible = value != null;
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            InvalidateCachedMinimumSize();
        }

        /// <summary>
        /// Gets the minimum size needed for autosize to calculate an appropriate size.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            // we do not relay on autosize to calculate the size here
            // because autosize calls GetPreferredSize
            if (AutoSize)
            {
                return AutoSizeHelper.GetPreferredAutoSize(this);
            }
            else
            {
                return PreferredSizeCalculations.CalcPreferredSizeFixed(this, 500, 200, proposedSize);
            }
        }

        /// <summary>
        /// Height for max(2, lineCount) lines plus three quarters of a line, plus the horizontal
        /// scrollbar when lines don't wrap and that scrollbar is enabled. With a font height of 16
        /// and 5 lines: 5 * 16 + 16 * 3 / 4 = 92. One line still counts as two, giving 44.
        /// </summary>
        private int GetTagTextboxHeight(int lineCount)
        {
            var h = Math.Max(2, lineCount) * TagTextBox.Font.Height + TagTextBox.Font.Height * 3 / 4;
            if (!TagTextBox.WordWrap && (TagTextBox.ScrollBars & ScrollBars.Horizontal) == ScrollBars.Horizontal)
                h += SystemInformation.HorizontalScrollBarHeight;
            return h;
        }

        private void InvalidateCachedMinimumSize()
        {
            _cachedMinimumSize = null;
        }


        public override Size MinimumSize
        {
            get
            {
                if (_cachedMinimumSize != null)
                    return _cachedMinimumSize.Value;

                // The children's minimum is adjusted by replacing the text box's own MinimumSize
                // with a box ten font heights wide and two lines high.
                Size sz = this.CalcMinimumSizeFromChilds();
                Size areaLeer = TagTextBox.MinimumSize;
                Size areaAktuell = new Size(txtTagTextBox.Font.Height * 10, GetTagTextboxHeight(2));
                sz -= areaLeer;
                sz += areaAktuell;
                foreach (Control ctrl in panelFuerTextmakrosButton.Controls)
                {
                    // Button positions are relative to the panel, so the panel's Left is added to
                    // place them in this control's coordinates.
                    sz.Width = Math.Max(sz.Width, ctrl.Right + panelFuerTextmakrosButton.Left + ctrl.Margin.Right);
                }
                _cachedMinimumSize = sz;
                return sz;
            }
            // Assignments are ignored; the value is always computed.
            set { }
        }

        Size IMinimumSizeEx.GetScrollFreeMinimumSize()
        {
            int nRight = 0;
            foreach (Control ctrl in panelFuerTextmakrosButton.Controls)
            {
                nRight = Math.Max(ctrl.Right, nRight);
            }
            var sz = MinimumSize;
            sz.Width = Math.Max(sz.Width, nRight + 3);

            // In auto-size mode the height grows by the difference between the current line count
            // and two lines. For example, 5 lines at font height 16 add 48 (92 - 44), so all the
            // text fits without vertical scrolling.
            if (AutoSize)
            {
                var minSize = GetTagTextboxHeight(2);
                var curSize = GetTagTextboxHeight(txtTagTextBox.Lines.Length);
                sz.Height -= minSize;
                sz.Height += curSize;
            }

            return sz;
        }
        protected override void OnAutoSizeChanged(EventArgs e)
        {
            base.OnAutoSizeChanged(e);
            // force scrollbars to recalculate its visibilty
            txtTagTextBox.ScrollBars = AutoSize ? ScrollBars.Horizontal : ScrollBars.Both;
            InvalidateCachedMinimumSize();
        }

        private void textMakroToolStrip1_DropDownOpening(object sender, EventArgs e)
        {
            textMakroToolStrip1.InitializeFromTextbox(txtTagTextBox);
        }

        private void textMakroToolStrip1_ExpressionSelected(object sender, System.EventArgs e)
        {
            textMakroToolStrip1.ApplyToTextbox(txtTagTextBox);
        }

        /// <summary>
        /// Setting this also sets btnReset's visibility; the default of true matches the field's
        /// initial value.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowReset
        {
            get { return _showRest; }
            set
            {
                _showRest = value;
                btnReset.Visible = value;
            }
        }

        public event EventHandler ResetClicked;

        private void btnReset_Click(object sender, EventArgs e)
        {
            if (ResetClicked != null)
            {
                ResetClicked(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Starts at -1 so the first text change always reports a size change.
        /// </summary>
        int _LastLineCount = -1;

        private void txtTagTextBox_TextChanged(object sender, EventArgs e)
        {
            // Raised on every text change, even when the line count stays the same.
            RaisePropertyChanged("MakroText");
            int nLC = TagTextBox.Lines.Length;
            if (nLC != _LastLineCount)
            {
                AutoSizeHelper.NotifyPreferredSizeChanged(this);
            }
            _LastLineCount = nLC;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string MakroText
        {
            get
            {
                return txtTagTextBox.Value;
            }
            set
            {
                txtTagTextBox.Value = value;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChangedEventArgs ev = new PropertyChangedEventArgs(property);
                PropertyChanged(this, ev);
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ScriptingMacroCtrl));
            this.richTextBox1 = new BriveVik.Common.Controls.Textfields.RtfLabel();
            this.labelTopHeader = new System.Windows.Forms.Label();
            this.txtTagTextBox = new BriveVik.Data.Matching.Tags.TagTextBox();
            this.panelFuerTextmakrosButton = new System.Windows.Forms.Panel();
            this.btnReset = new System.Windows.Forms.Button();
            this.textMakroToolStrip1 = new BriveVik.Data.Common.Scripting.UI.TextMakroToolStrip();
            this.panelFuerTextmakrosButton.SuspendLayout();
            this.SuspendLayout();
            // 
            // richTextBox1
            // 
            this.richTextBox1.BackColor = System.Drawing.SystemColors.Control;
            this.richTextBox1.ConvertSimpleHtmlTags = true;
            this.richTextBox1.Cursor = System.Windows.Forms.Cursors.Arrow;
            resources.ApplyResources(this.richTextBox1, "richTextBox1");
            this.richTextBox1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.richTextBox1.Name = "richTextBox1";
            // 
            // labelTopHeader
            // 
            resources.ApplyResources(this.labelTopHeader, "labelTopHeader");
            this.labelTopHeader.Name = "labelTopHeader";
            // 
            // txtTagTextBox
            // 
            this.txtTagTextBox.AcceptsReturn = true;
            this.txtTagTextBox.ColumnCaptionSeparator = " ";
            resources.ApplyResources(this.txtTagTextBox, "txtTagTextBox");
            this.txtTagTextBox.HideSelection = false;
            this.txtTagTextBox.InsertColumnCaptions = false;
            this.txtTagTextBox.Name = "txtTagTextBox";
            this.txtTagTextBox.UseColumnName = false;
            this.txtTagTextBox.WordWrap = false;
            this.txtTagTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtTagTextBox.TextChanged += new System.EventHandler(this.txtTagTextBox_TextChanged);
            // 
            // panelFuerTextmakrosButton
            // 
            this.panelFuerTextmakrosButton.Controls.Add(this.btnReset);
            this.panelFuerTextmakrosButton.Controls.Add(this.textMakroToolStrip1);
            resources.ApplyResources(this.panelFuerTextmakrosButton, "panelFuerTextmakrosButton");
            this.panelFuerTextmakrosButton.Name = "panelFuerTextmakrosButton";
            // 
            // btnReset
            // 
            resources.ApplyResources(this.btnReset, "btnReset");
            this.btnReset.Name = "btnReset";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // textMakroToolStrip1
            // 
            resources.ApplyResources(this.textMakroToolStrip1, "textMakroToolStrip1");
            this.textMakroToolStrip1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.textMakroToolStrip1.Name = "textMakroToolStrip1";
            this.textMakroToolStrip1.ScriptingContextProvider = null;
            this.textMakroToolStrip1.SelectedExpressionText = null;
            this.textMakroToolStrip1.ExpressionSelected += new System.EventHandler(this.textMakroToolStrip1_ExpressionSelected);
            this.textMakroToolStrip1.DropDownOpening += new System.EventHandler(this.textMakroToolStrip1_DropDownOpening);
            // 
            // ScriptingMacroCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtTagTextBox);
            this.Controls.Add(this.panelFuerTextmakrosButton);
            this.Controls.Add(this.labelTopHeader);
            this.Controls.Add(this.richTextBox1);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.Name = "ScriptingMacroCtrl";
            this.panelFuerTextmakrosButton.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
        
}
