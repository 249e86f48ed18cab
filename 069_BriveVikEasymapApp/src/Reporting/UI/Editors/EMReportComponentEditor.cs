/*
 * Picks the property pages for a single report from the runtime type of its iteration controller
 * and gives each page the report and its document. Both overrides require exactly one selected
 * instance that is an EMReportComponent; anything else gets no pages, and
 * InternalCreatePropertyPages returns CreatePropertyPagesResult.Empty. The document is looked up
 * through the service provider and can end up null, which the pages then receive as it is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Reporting.IterationController;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;

namespace BriveVik.Easymap.App.Reporting.UI.Editors
{
    /// <summary>
    /// Property pages of a report: the settings pages of its kind of iteration (region, filter,
    /// column or combined report), each given the report and the document.
    /// </summary>
    internal class EMReportComponentEditor : WinformsPropertyPageEditor
    {
        protected override bool InternalSupportsPropertyPages(PropertyPageEditorArgs args)
        {
            // A selection of two reports gets no pages, just like a selection holding a
            // non-report.
            return args.Instances.Count() == 1 && args.Instances.First() is EMReportComponent;
        }

        protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            EMReportComponent report = args.Instances.FirstOrDefault() as EMReportComponent;
            if (report == null || args.Instances.Count() > 1)
            {
                return CreatePropertyPagesResult.Empty;
            }
            // The service provider may be the document itself; otherwise it is asked for an
            // EMDocument service. A null provider leaves document null.
            EMDocument document = args.ServiceProvider as EMDocument
                ?? args.ServiceProvider?.GetService(typeof(EMDocument)) as EMDocument;
            return new CreatePropertyPagesResult(CreateReportPages(report, document).Cast<Control>().ToArray());
        }

        /// <summary>
        /// The settings pages for the report's kind of iteration (a report without iteration
        /// controller gets the region report's pages).
        /// </summary>
        internal static IEnumerable<WizardPage> CreateReportPages(EMReportComponent report, EMDocument document)
        {
            var pages = new List<WizardPage>();
            IIterationController ic = report.IterationController;
            // The tests use the base classes, so EMDataFilterIterationController and
            // EMColumnIterationController get the filter and column pages. Any other controller,
            // including a null one, falls through to the two region pages.
            if (ic is EMCombinedIterationController)
            {
                pages.Add(new PageCombinedIterationController());
            }
            else if (ic is DataFilterIterationController)
            {
                pages.Add(new PageDataFilterIterationController());
            }
            else if (ic is ColumnIterationController)
            {
                pages.Add(new PageColumnIterationControllerAnalysenUmstellen());
            }
            else
            {
                pages.Add(new PageInseldarstellungIterationController());
                pages.Add(new PageInseldarstellungIterationControllerDataSettings());
            }
            // Only pages that implement IReportPage get the document and the report; OfType skips
            // the others.
            foreach (IReportPage page in pages.OfType<IReportPage>())
            {
                page.Document = document;
                page.Report = report;
            }
            return pages;
        }
    }
}
