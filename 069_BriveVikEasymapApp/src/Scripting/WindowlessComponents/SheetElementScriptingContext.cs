/*
 * Wraps a sheet (EMPaper) for scripting, and re-exposes the element handed to the base with the
 * EMPaper type as Paper.
 */
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common.Scripting;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.WindowlessComponents;

namespace BriveVik.Easymap.App.Scripting.WindowlessComponents
{
    [DefaultResourceClass("BriveVik.Easymap.App.Scripting.Resources")]
    internal class SheetElementScriptingContext : WindowlessComponentElementScriptingContext
    {
        public SheetElementScriptingContext(IScriptingContext context, EMPaper paper)
            : base(context, paper)
        {
            
        }

        /// <summary>
        /// Direct cast: a null element gives null, but an element that is not an EMPaper would
        /// throw.
        /// </summary>
        public EMPaper Paper => (EMPaper)this.Element;
    }
}
