/*
 * Script context for a plain text element. It offers the element itself as Me and the element's
 * sheet, its nearest EMPaper ancestor, as Sheet or Blatt; both are created in the constructor and
 * owned by this context.
 */
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common.Scripting;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;

namespace BriveVik.Easymap.App.Scripting.WindowlessComponents
{
    [DefaultResourceClass("BriveVik.Easymap.App.ControlUI.WindowlessComponents.ControlUI_WindowlessComponents_Resources")]
    internal class TextScriptingContext : DocumentScriptingContext
    {
        public TextScriptingContext(EMDocument doc, TextElement te)
            : base(doc)
        {
            // Both child contexts take this context as their parent context.
            this.Me = new TextElementScriptingContext(this, te);
            EMPaper p = te.FindTypedParent<EMPaper>();
            this.Sheet = new SheetElementScriptingContext(this, p);
        }

        public TextElementScriptingContext Me { get; private set; }

        [LTPropertyResAttribute("P_Sheet")]
        [Syntax("Blatt")][SyntaxEn("Sheet")]
        [System.ComponentModel.Category("_")]
        public SheetElementScriptingContext Sheet { get; private set; }
        public SheetElementScriptingContext Blatt => this.Sheet;

        /// <summary>
        /// Disposes both owned children after the base; neither is null-checked because the
        /// constructor always assigns both.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            this.Me.Dispose();
            this.Sheet.Dispose();
        }
    }
}
