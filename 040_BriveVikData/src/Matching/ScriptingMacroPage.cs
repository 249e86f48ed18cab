/*
 * A wizard page that hosts a single ScriptingMacroCtrl filling the page and connects it to the
 * wizard. Each time the page activates, it asks GetScriptingContextProvider for a provider and
 * hands it to the control, which shows its macro toolstrip only for a non-null provider. Sizing
 * defers to the hosted control: the scroll-free minimum combines the page's own minimum with the
 * control's.
 */
using BriveVik.Common;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Matching.Tags;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Data.Matching
{
    public class ScriptingMacroPage : WizardPage, IMinimumSizeEx
    {
        private System.ComponentModel.IContainer components = null;
        protected ScriptingMacroCtrl scriptingMacroCtrl;

        public ScriptingMacroPage()
        {
            InitializeComponent();
            // The assertion checks that AutoScaleMode is still Inherit before font scaling is
            // applied for this page type.
            TraceHelper.Assert(AutoScaleMode == DefaultAutoScaleMode);
            this.ApplyAutoScaleModeFont(typeof(ScriptingMacroPage));
        }

        protected override AutoScaleMode DefaultAutoScaleMode
        {
            get { return AutoScaleMode.Inherit; }
        }

        protected ScriptingMacroCtrl MacroCtrl
        {
            get { return scriptingMacroCtrl; }
        }

        /// <summary>
        /// Subclasses override this. The base version reports an assertion failure and returns
        /// null, which hides the control's macro toolstrip.
        /// </summary>
        protected virtual IScriptingContextProvider GetScriptingContextProvider()
        {
            TraceHelper.Assert(false, "GetScriptingContextProvider nicht überschrieben");
            return null;
        }

        protected override void OnPageActivating()
        {
            base.OnPageActivating();
            scriptingMacroCtrl.ScriptingContextProvider = GetScriptingContextProvider();
        }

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

        Size IMinimumSizeEx.GetScrollFreeMinimumSize()
        {
            Size sz = MinimumSize;
            // Combined through SizeOps.Max so the page's minimum accounts for the hosted control's
            // scroll-free minimum, which in auto-size mode includes its current text lines.
            sz = SizeOps.Max(sz, ((IMinimumSizeEx)MacroCtrl).GetScrollFreeMinimumSize());
            return sz;
        }

        public override Size MinimumSize
        {
            get
            {
                // Recomputed from the children on every read and never cached, unlike in the
                // hosted control; assignments are ignored.
                return this.CalcMinimumSizeFromChilds();
            }
            set { }
        }

        protected override void OnAutoSizeChanged(EventArgs e)
        {
            base.OnAutoSizeChanged(e);
            AutoSizeHelper.HandleAutoSizeChanged(this);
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ScriptingMacroPage));
            this.scriptingMacroCtrl = new ScriptingMacroCtrl();
            this.SuspendLayout();
            // 
            // scriptingMacroCtrl
            // 
            resources.ApplyResources(this.scriptingMacroCtrl, "scriptingMacroCtrl");
            this.scriptingMacroCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scriptingMacroCtrl.Name = "scriptingMacroCtrl";
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.scriptingMacroCtrl);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.Name = "ReportHeaderMacroPage2";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
