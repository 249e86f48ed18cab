/*
 * Builds the property pages for selected Paper objects: a categorized general grid holding one
 * PaperSurrogate1 per Paper and, for a single selection, a PaperPageSettings page for page setup.
 * That second page is skipped when the first selected object is an EMPaper whose
 * IncludePaperPageSettings is false. Both pages are returned for the caller to dispose.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.Help;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
using BriveVik.Easymap.Controls.Dialogs;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors
{
    class EMPaperEditor : BaseWinformsPropertyPageEditor<Paper>
    {
        public EMPaperEditor()
        {
        }


        public bool IncludePaperPageSettings(PropertyPageEditorArgs args)
        {
            EMPaper firstSelectedObject = GetFirstSelectedObject(args) as EMPaper;
            // Objects that are not EMPaper, and a null first selection, include the page-setup
            // page.
            return firstSelectedObject?.IncludePaperPageSettings ?? true;
        }

        protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            List<Control> allPages = new List<Control>();

            SurrogateHolderPropertyGrid psAllgemein = new SurrogateHolderPropertyGrid(args.Instances);
            psAllgemein.PropertySort = PropertySort.Categorized;

            System.Collections.ArrayList ar = new System.Collections.ArrayList();
            try
            {
                // OfType skips instances that are not Paper, so a mixed selection yields
                // surrogates only for its Paper objects.
                foreach (Paper paper in args.Instances.OfType<Paper>())
                {
                    ar.Add(new PaperSurrogate1(paper));
                }
            }
            catch
            {
                psAllgemein.Dispose();
                throw;
            }
            psAllgemein.OwnsSelectedObjects = true;

            psAllgemein.SelectedObjects = ar.ToArray();

            psAllgemein.Name = WindowlessComponents_Resources.Allgemein;
            psAllgemein.Size = new Size(200, 400);

            allPages.Add(psAllgemein);

            //Pageseiteneinstellungen
            Paper wc = this.GetFirstSelectedObject(args);
            // All three conditions must hold, so a multi-selection gets only the general grid.
            if (IsSingleSelection(args) && wc != null && this.IncludePaperPageSettings(args))
            {
                PaperPageSettings pageSettings = new PaperPageSettings();
                try
                {
                    // Printer settings come from the print document of a MapView that directly
                    // parents the paper's control. Any exception here is swallowed, and the page
                    // is built without them.
                    MapView containerMapView = (wc.Control as System.Windows.Forms.Control)?.Parent as MapView;
                    if (containerMapView != null)
                    {
                        pageSettings.PhysicalPrinterSettings = containerMapView.CurrentPrintDocument.PrinterSettings;
                    }
                }
                catch
                {
                }
                pageSettings.Paper = wc;
                pageSettings.Name = WindowlessComponents_Resources.SeiteEinrichten;
                pageSettings.Caption = pageSettings.Name;

                allPages.Add(pageSettings);
            }

            return new CreatePropertyPagesResult(allPages.ToArray(), true);
        }
    }
}
