/*
 * Edits a report header's macro text on a property page built on the generic macro page. The
 * constructor and Activate each hand the header's scripting context provider to the macro tool
 * strip, and hide the strip when no provider is set. Activate copies the header's macro text into
 * the page. Apply and Finish write that text back to the header before calling the base class. The
 * tool strip's events read from and write to the tag text box.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Scripting.UI;
using BriveVik.Data.Matching;

namespace BriveVik.Easymap.App.Reporting.WindowlessComponents.PropertyPages
{
	public class ReportHeaderMacroPage : GenericMacroPage
    {
        #region Attributes

        /// <summary>
        /// Stays false until Activate runs with a header present, and nothing here resets it.
        /// </summary>
        private bool m_bActivated;

        private IContainer components;

        private TextMakroToolStrip textMakroToolStrip1;

        #endregion

        #region Constructors

        public ReportHeaderMacroPage()
        {
            InitializeComponent();
        }

        public ReportHeaderMacroPage(EMReportHeader reportHeaderComponent) : this()
        {
            ReportHeaderComponent = reportHeaderComponent;
            if (ReportHeaderComponent != null)
            {
                textMakroToolStrip1.ScriptingContextProvider = ReportHeaderComponent.ScriptingContextProvider;  
            }

            // With no header, the strip keeps the null provider set in InitializeComponent and
            // stays hidden.
            textMakroToolStrip1.Visible = (textMakroToolStrip1.ScriptingContextProvider != null);
        }

        #endregion

        #region Properties

        public EMReportHeader ReportHeaderComponent { get; set; }

        #endregion

        #region Methods

        public override void Activate()
        {
            base.Activate();
            // Assigned before the null check, so TargetTable becomes null when no header is set.
            TargetTable = ReportHeaderComponent;
            // The macro text is loaded only when a header is present; without one the page is not
            // marked activated, so Apply or Finish leave the header untouched.
            if (ReportHeaderComponent != null)
            {
                MakroText = ReportHeaderComponent.MacroText;

                m_bActivated = true;
            }

            // Read again on every activation, so the strip uses the header's current provider.
            if (ReportHeaderComponent != null)
            {
                textMakroToolStrip1.ScriptingContextProvider = ReportHeaderComponent.ScriptingContextProvider;
            }

            textMakroToolStrip1.Visible = (textMakroToolStrip1.ScriptingContextProvider != null);
        }

        private void ApplySettings()
        {
            if (m_bActivated)
            {
                ReportHeaderComponent.MacroText = MakroText;
            }
        }

        public override bool Apply()
        {
            ApplySettings();

            return base.Apply();
        }

        public override bool Finish()
        {
            ApplySettings();

            return base.Finish();
        }

        /// <summary>
        /// Requires ReportHeaderComponent to be set, because the default text is taken from the
        /// header itself.
        /// </summary>
        protected override string GetDefaultMacroText()
        {
            return ReportHeaderComponent.GetDefaultMacroTextAsKlartext();
        }

        #endregion

        #region Tag/Makro/Textfelde

        /// <summary>
        /// Loads the strip from the tag text box before its drop-down opens; the handler below
        /// writes a chosen expression back.
        /// </summary>
        private void textMakroToolStrip1_DropDownOpening(object sender, System.EventArgs e)
        {
            textMakroToolStrip1.InitializeFromTextbox(txtTagTextBox);
        }

        private void textMakroToolStrip1_ExpressionSelected(object sender, System.EventArgs e)
        {       
            textMakroToolStrip1.ApplyToTextbox(txtTagTextBox);
        }

        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each SetChildIndex call moves a control to index 0, so the tool strip, moved last, ends
        /// up frontmost.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ReportHeaderMacroPage));
            this.textMakroToolStrip1 = new TextMakroToolStrip();
            this.grpSourceTable.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtTagTextBox
            // 
            resources.ApplyResources(this.txtTagTextBox, "txtTagTextBox");
            // 
            // btnInsertMapMakro
            // 
            this.toolTip1.SetToolTip(this.btnInsertMapMakro, resources.GetString("btnInsertMapMakro.ToolTip"));
            // 
            // btnInsertDataMakro
            // 
            this.toolTip1.SetToolTip(this.btnInsertDataMakro, resources.GetString("btnInsertDataMakro.ToolTip"));
            // 
            // textBoxNoDataDefText
            // 
            this.toolTip1.SetToolTip(this.textBoxNoDataDefText, resources.GetString("textBoxNoDataDefText.ToolTip"));
            // 
            // richTextBox1
            // 
            resources.ApplyResources(this.richTextBox1, "richTextBox1");
            // 
            // textMakroToolStrip1
            // 
            resources.ApplyResources(this.textMakroToolStrip1, "textMakroToolStrip1");
            this.textMakroToolStrip1.Name = "textMakroToolStrip1";
            this.textMakroToolStrip1.ScriptingContextProvider = (IScriptingContextProvider)null;
            this.textMakroToolStrip1.SelectedExpressionText = null;
            this.textMakroToolStrip1.ExpressionSelected += new System.EventHandler(this.textMakroToolStrip1_ExpressionSelected);
            this.textMakroToolStrip1.DropDownOpening += new System.EventHandler(this.textMakroToolStrip1_DropDownOpening);
            // 
            // ReportHeaderMacroPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.textMakroToolStrip1);
            this.Name = "ReportHeaderMacroPage";
            this.Controls.SetChildIndex(this.label6, 0);
            this.Controls.SetChildIndex(this.labelTopHeader, 0);
            this.Controls.SetChildIndex(this.horizontalRule2, 0);
            this.Controls.SetChildIndex(this.richTextBox1, 0);
            this.Controls.SetChildIndex(this.grpSourceTable, 0);
            this.Controls.SetChildIndex(this.txtTagTextBox, 0);
            this.Controls.SetChildIndex(this.cbMapMakros, 0);
            this.Controls.SetChildIndex(this.btnReset, 0);
            this.Controls.SetChildIndex(this.btnInsertMapMakro, 0);
            this.Controls.SetChildIndex(this.label5, 0);
            this.Controls.SetChildIndex(this.textMakroToolStrip1, 0);
            this.grpSourceTable.ResumeLayout(false);
            this.grpSourceTable.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }

}
