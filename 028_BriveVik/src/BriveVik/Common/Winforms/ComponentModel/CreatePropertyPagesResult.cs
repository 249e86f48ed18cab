using System.Collections.Generic;
using System.Windows.Forms;

namespace BriveVik.Common.Winforms.ComponentModel
{
    /// <summary>
    /// The property pages an editor created, and whether the caller owns (and disposes) them.
    /// </summary>
    public class CreatePropertyPagesResult
    {
        /// <summary>No pages.</summary>
        public static CreatePropertyPagesResult Empty
        {
            get { return new CreatePropertyPagesResult(new Control[0], false); }
        }

        public CreatePropertyPagesResult(IEnumerable<Control> propertyPages, bool callerShouldDisposePropertyPages = true, bool useDefaultName = false)
        {
            PropertyPages = propertyPages ?? new Control[0];
            CallerShouldDisposePropertyPages = callerShouldDisposePropertyPages;
            UseDefaultName = useDefaultName;
        }

        public IEnumerable<Control> PropertyPages { get; private set; }

        /// <summary>True if the pages were created for this call only and the caller disposes them.</summary>
        public bool CallerShouldDisposePropertyPages { get; private set; }

        /// <summary>True if the page captions are taken from the default names, not from Control.Name.</summary>
        public bool UseDefaultName { get; private set; }
    }
}
