using System;
using System.ComponentModel;

namespace BriveVik.Common.Winforms.ComponentModel
{
    public static class WinformsPropertyPageEditorHelper
    {
        /// <summary>
        /// The editor an object supplies itself (IWinformsPropertyPageEditorProvider), else the one
        /// registered for its type; null if there is none.
        /// </summary>
        public static WinformsPropertyPageEditor GetWinformsPropertyPageEditor(object obj)
        {
            if (obj == null)
            {
                return null;
            }
            IWinformsPropertyPageEditorProvider provider = obj as IWinformsPropertyPageEditorProvider;
            if (provider != null)
            {
                WinformsPropertyPageEditor ppe = provider.GetWinformsPropertyPageEditor();
                if (ppe != null)
                {
                    return ppe;
                }
            }
            return TypeDescriptor.GetEditor(obj, typeof(WinformsPropertyPageEditor)) as WinformsPropertyPageEditor;
        }

        /// <summary>
        /// Creates the property pages for one object; null if it has no editor or the editor does
        /// not support it.
        /// </summary>
        public static CreatePropertyPagesResult CreatePropertyPages(this object obj, IServiceProvider serviceProvider)
        {
            WinformsPropertyPageEditor ppe = GetWinformsPropertyPageEditor(obj);
            if (ppe == null)
            {
                return null;
            }
            PropertyPageEditorArgs args = new PropertyPageEditorArgs(new[] { obj }, serviceProvider);
            if (!ppe.SupportsPropertyPages(args))
            {
                return null;
            }
            return ppe.CreatePropertyPages(args);
        }
    }
}
