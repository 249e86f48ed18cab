using System.Linq;

namespace BriveVik.Common.Winforms.ComponentModel
{
    /// <summary>
    /// Editor base type for property pages (Windows Forms controls). Registered with
    /// [Editor(typeof(X), typeof(WinformsPropertyPageEditor))] and found by TypeDescriptor.GetEditor.
    /// </summary>
    public abstract class WinformsPropertyPageEditor
    {
        public bool SupportsPropertyPages(PropertyPageEditorArgs args)
        {
            if (args == null)
            {
                return false;
            }
            return InternalSupportsPropertyPages(args);
        }

        public CreatePropertyPagesResult CreatePropertyPages(PropertyPageEditorArgs args)
        {
            if (args == null)
            {
                return CreatePropertyPagesResult.Empty;
            }
            return InternalCreatePropertyPages(args) ?? CreatePropertyPagesResult.Empty;
        }

        /// <summary>
        /// By default one selected object is supported; editors that can edit several objects at
        /// once override this.
        /// </summary>
        protected virtual bool InternalSupportsPropertyPages(PropertyPageEditorArgs args)
        {
            return args.Instances.Count() == 1;
        }

        protected abstract CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args);
    }
}
