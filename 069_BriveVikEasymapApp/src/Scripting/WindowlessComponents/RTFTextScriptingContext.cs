/*
 * Gives scripts a context for a rich-text element that exposes only the sheet the element sits on.
 * The sheet is found by walking up to the element's nearest EMPaper parent and is wrapped in a
 * SheetElementScriptingContext owned by this context.
 */
using BriveVik.Common.PropertyGrid;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Scripting.WindowlessComponents;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.Scripting.WindowlessComponents
{
    [DefaultResourceClass("BriveVik.Easymap.App.ControlUI.WindowlessComponents.ControlUI_WindowlessComponents_Resources")]
    internal class RTFTextScriptingContext : DocumentScriptingContext
    {
        public RTFTextScriptingContext(EMDocument doc, EMRTFTextElement te)
            : base(doc)
        {
            EMPaper p = te.FindTypedParent<EMPaper>();
            this.Sheet = new SheetElementScriptingContext(this, p);
        }

        [LTPropertyResAttribute("P_Sheet")]
        [System.ComponentModel.Category("_")]
        public SheetElementScriptingContext Sheet { get; private set; }

        /// <summary>
        /// Disposes the sheet context this constructor created, after disposing the base context.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            this.Sheet.Dispose();
        }
    }
}
