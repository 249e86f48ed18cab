/*
 * Builds the property pages for a report header selection. It starts from the text-element
 * editor's pages and uses the report-header settings surrogate as the specific page. When exactly
 * one EMReportHeader is selected, it also adds a macro page that edits the header's text.
 */
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;

namespace BriveVik.Easymap.App.Reporting.WindowlessComponents.PropertyPages {
    internal class EMReportHeaderEditor : EMTextElementEditor {
        public EMReportHeaderEditor() {}

        protected override object CreateSpecificPage(EMTextElement t) { return new EMReportHeaderSurrogateEinstellungen(t); }

        protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args) {
            // The `as` cast gives null for any other selected type.
            var reportHeader = GetFirstSelectedObject(args) as EMReportHeader;
            // The base pages are built first, so they are returned even when the macro page is
            // skipped.
            var baseResult = base.InternalCreatePropertyPages(args);
            // Multi-selection, or a selection that is not a report header, gets only the base
            // pages.
            if (!IsSingleSelection(args) || reportHeader == null) { return baseResult; }

            var macroPage = new ReportHeaderMacroPage2(reportHeader) {Name = Reports_WindowlessComponents_Resources.Text};

            // Union appends the macro page and drops duplicates. The macro page inherits the base
            // result's disposal flag.
            return new CreatePropertyPagesResult(baseResult.PropertyPages.Union(new Control[] {macroPage}), baseResult.CallerShouldDisposePropertyPages);
        }
    }
}
