/*
 * Script context for a text element that exposes its text and font name, both read from the
 * element on every access.
 */
using System;
using System.Drawing;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common.Scripting;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;

namespace BriveVik.Easymap.App.Scripting.WindowlessComponents
{
    [DefaultResourceClass("BriveVik.Easymap.App.ControlUI.WindowlessComponents.ControlUI_WindowlessComponents_Resources")]
    class TextElementScriptingContext : WindowlessComponentElementScriptingContext
    {
        public TextElementScriptingContext(IScriptingContext context, TextElement element)
            : base(context, element)
        { }

        /// <summary>
        /// Direct cast of the base element, which the constructor sets from a TextElement.
        /// </summary>
        public TextElement TextElement => (TextElement)this.Element;

        [System.ComponentModel.Category("_")]
        [LTPropertyResAttribute("P_FontName", "P_FontName_Description")]
        public String FontName => this.TextElement.Font.Name;

        [System.ComponentModel.Category("_")]
        [LTProperty("Text")]
        public String Text => this.TextElement.Text;
    }
}
