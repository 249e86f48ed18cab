/*
 * Supplies property pages for content legend wrappers by delegating to the page editor registered
 * for the wrapped components' type. The wrappers are unwrapped, and the editor found for the first
 * component's type creates pages for all of them. A filter then keeps only pages whose control
 * type carries ContentLegendUsageAttribute, or property grids whose selected object has a known
 * content legend usage. The inner result's disposal flag is passed on unchanged.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Charts;
using BriveVik.Common.UIServices;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;

namespace BriveVik.Easymap.App.ControlUI.ContentLegends
{
    internal class ContentLegendEditWrapperEditor 
        : WinformsPropertyPageEditor
    {
        /// <summary>
        /// Claims the selection only when every instance is a wrapper.
        /// </summary>
        protected override bool InternalSupportsPropertyPages(PropertyPageEditorArgs args)
        {
            return args.Instances.AllOfType<ContentLegendEditWrapper>();
        }

        protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            WindowlessComponent[] toedit = 
                args.Instances.OfType<ContentLegendEditWrapper>().Select(_wrp => _wrp.WindowlessComponent).ToArray();

            if (toedit.Length == 0)
                return CreatePropertyPagesResult.Empty;
            // The editor is looked up for the first component's type only, then given all
            // components.
            WinformsPropertyPageEditor editor = TypeDescriptor.GetEditor(
                toedit[0].GetType(), typeof(WinformsPropertyPageEditor)) as WinformsPropertyPageEditor;
            if (editor == null)
                return CreatePropertyPagesResult.Empty;

            PropertyPageEditorArgs p = new PropertyPageEditorArgs(toedit, args.ServiceProvider);
            if (editor.SupportsPropertyPages(p))
            {
                return ToOuterPages(editor.CreatePropertyPages(p));
            }
            return CreatePropertyPagesResult.Empty;
        }

        private static bool ShowPropertyPage(Control c)
        {
            // ContentLegendUsageAttribute and 
            // SelectedObject attribute
            bool fine = c.GetType().IsDefined(typeof(ContentLegendUsageAttribute), true);
            if (fine)
                return fine;

            IPropertyGrid ipg = c as IPropertyGrid;
            if (ipg == null || ipg.SelectedObject == null)
                return false;

            ContentLegendUsages usage = ContentLegendUsageExtensions.GetContentLegendUsages(ipg.SelectedObject);
            if (usage == ContentLegendUsages.Unknown)
                return false;
            if (usage == ContentLegendUsages.All)
                return true;

            // For a usage that is neither All nor Unknown, the page stays after this call is
            // applied to the grid's selected object.
            ContentLegendUsageExtensions.ShowOnlyPropertiesWithContentLegendUsageAttribute(ipg.SelectedObject);

            return true;
        }

        private CreatePropertyPagesResult ToOuterPages(CreatePropertyPagesResult innerResult)
        {
            return new CreatePropertyPagesResult(
                innerResult.PropertyPages.Where(ShowPropertyPage).ToArray(),
                innerResult.CallerShouldDisposePropertyPages);
        }
    }
}
