/*
 * Builds the property pages for EMTableElement selections by reusing
 * AnalysisLegendPropertyPageHelper, which also decides whether a multi-selection is editable. For
 * a single selection it appends a PageTableElementSettings page bound to the selected table
 * element.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
using TransparentImage = BriveVik.Common.Graphics.TransparentImage.TransparentImage;
using BriveVik.Easymap.Controls.WindowlessComponents.TableElementInternals;
using BriveVik.Common.ComponentModel;
using BriveVik.Drawing.Design;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors
{
    class EMTableElementEditor : BaseWinformsPropertyPageEditor<EMTableElement>
    {
        public EMTableElementEditor()
        {
        }

        protected override bool InternalSupportsPropertyPages(PropertyPageEditorArgs args)
        {
            // Whether the instances, possibly several, can be edited together is left entirely to
            // the helper.
            return AnalysisLegendPropertyPageHelper.AllowMultiEdit(AnalysisLegendPropertyPageHelper.ToList(args.Instances));
        }


        protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            var allPages = AnalysisLegendPropertyPageHelper.GetPropertyPages(AnalysisLegendPropertyPageHelper.ToList(args.Instances)).ToList();
            // Called before the table page is added, so it only sees the helper's pages.
            AnalysisLegendPropertyPageHelper.ReplacePageName(allPages, WindowlessComponents_Resources.Inhalt, WindowlessComponents_Resources.Gestaltung);

            if (IsSingleSelection(args))
            {
                PageTableElementSettings pTable = new PageTableElementSettings();
                pTable.TableElement = GetFirstSelectedObject(args);
                pTable.Caption = WindowlessComponents_Resources.Inhalt;
                // Puts the table page after the helper's pages by count; for example, three helper
                // pages give TabIndex 4.
                pTable.TabIndex = allPages.Count + 1;

                allPages.Add(pTable);
            }

            return new CreatePropertyPagesResult(allPages.ToArray(), true);
        }
    }
}
