/*
 * Script context for any windowless component, adding typed access to the element and its parent.
 */
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common.Scripting;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.Scripting.WindowlessComponents
{
    [DefaultResourceClass("BriveVik.Easymap.App.Scripting.Resources")]
    internal class WindowlessComponentElementScriptingContext : LTComponentScriptingContext
    {
        public WindowlessComponentElementScriptingContext(IScriptingContext context, WindowlessComponent element)
            : base(context, element)
        {
        }

        /// <summary>
        /// Hides the base Element with an as-cast: it is null when the element is not a
        /// WindowlessComponent, and Parent is then null too.
        /// </summary>
        public WindowlessComponent Element => base.Element as WindowlessComponent;

        public WindowlessComponent Parent => this.Element?.Parent;
    }
}
