/*
 * Builds the Windows Forms property grids for one or more selected HeaderedGrid components, such
 * as analysis legends, table elements and diagram components. Editors first narrow their selection
 * with ToList, accept it through AllowMultiEdit, and then call GetPropertyPages. GetPropertyPages
 * creates one surrogate per component for each page kind and hands each list to its own
 * SurrogateHolderPropertyGrid. AllowSpecific decides whether the Inhalt page is attempted, which
 * happens only when every selected component has the same runtime type. The remaining helpers
 * format an analysis caption, rename pages and create a header text element.
 */
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common;
using BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGridInternals;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.AnalysisLegend;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.HeaderedGrid;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Table;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors
{
    public static class AnalysisLegendPropertyPageHelper
    {
        /// <summary>
        /// Returns true only for a HeaderedGrid or a subclass of it; null or any other object gives
        /// false.
        /// </summary>
        public static bool AllowMultiselect(object obj)
        {
            if (obj is HeaderedGrid) return true;
            return false;
        }

        /// <summary>
        /// Drops nulls and every element that is not a HeaderedGrid, keeping input order; a
        /// selection of a legend, a layer and a table yields a two-element list.
        /// </summary>
        public static List<HeaderedGrid> ToList(IEnumerable<object> cmps)
        {
            return cmps.OfType<HeaderedGrid>().ToList();
        }

        public static bool AllowMultiEdit(List<HeaderedGrid> cmps)
        {
            // An empty list counts as editable, so a selection containing no HeaderedGrid at all
            // is still accepted by the editors that call this.
            if (cmps.Count == 0) return true;

            for (var i = 0; i < cmps.Count; i++)
                if (cmps[i] is null) return false;
            return true;
        }

        /// <summary>
        /// Compares exact runtime types, not assignability: a legend together with a table element
        /// gives false, so GetPropertyPages skips the Inhalt page. An empty list gives true.
        /// </summary>
        public static bool AllowSpecific(List<HeaderedGrid> cmps)
        {
            if (cmps.Count == 0) return true;

            var type = cmps[0].GetType();

            for (var i = 0; i < cmps.Count; i++)
                if (cmps[i].GetType() != type) return false;
            return true;
        }

        /// <summary>
        /// Picks the Inhalt surrogate from the component's kind and, for a legend, from the kind of
        /// its LegendBuilder. Returns null when no case applies, which GetPropertyPages treats as
        /// no Inhalt page for that component.
        /// </summary>
        private static object? CreateSpecificPage(HeaderedGrid blc)
        {
            if(blc is EMTableElement)
            {
                return new TableElementSurrogates((blc as EMTableElement)!);
            }
            if (blc is not EMAnalysisLegendComponent emlegende) return null;

            // The LegendBuilder is read through the LegendComponent base type; a legend without a
            // builder gets no Inhalt page.
            var legendenBuilder = (emlegende as BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendComponent).LegendBuilder;
            if (legendenBuilder is null) return null;
            // This test runs first, so a builder that wraps a colour gradient builder (found by
            // GetInnerColorGradientBuilder) also gets the gradient page, ahead of the builder-type
            // tests below.
            if (legendenBuilder is BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.ColorGradientBuilder ||
                LegendSurrogateColorGradientLegendBuilder.GetInnerColorGradientBuilder(emlegende) != null)
                return new LegendSurrogateColorGradientLegendBuilder(emlegende);

            if (legendenBuilder is BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.HistogrammBuilder hgb)
                return new LegendSurrogateHistogrammBuilder(emlegende);

            if (legendenBuilder is BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.MultiLineLegendBuilder mlb)
                return new LegendSurrogateMultiLineLegendBuilder(emlegende);

            if (legendenBuilder is BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.ChartSizeLegendBuilder chsb)
                return new LegendSurrogateChartSizeLegendBuilder(emlegende);

            if (legendenBuilder is BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.BostonGridBuilder bgb)
                return new LegendSurrogateBostonGridBuilder(emlegende);

            return null;
        }
        /// <summary>
        /// Order matters: table element and legend are tested before BaseDiagramComponent, and any
        /// other HeaderedGrid falls through to a HeaderedGridSurrogateEinstellungen surrogate.
        /// </summary>
        private static object CreateSpecificAllgemeinPage(HeaderedGrid blc)
        {
            if (blc is EMTableElement)
            {
                return new TableElementSurrogateAllgemein(blc);
            }
            if (blc is EMAnalysisLegendComponent)
                return new LegendSurrogateAllgemein(blc);

            if (blc is BaseDiagramComponent)
                return new PropertyPages.Diagram.DiagramComponentSurrogateAllgemein(blc);

            return new HeaderedGridSurrogateEinstellungen(blc);
        }
        /// <summary>
        /// Uses the same type dispatch and order as CreateSpecificAllgemeinPage, producing the
        /// Einstellungen surrogates.
        /// </summary>
        private static object CreateSpecificEinstellungenPage(HeaderedGrid blc)
        {
            if (blc is EMTableElement)
            {
                return new TableElementSurrogateEinstellungen(blc);
            }
            if (blc is EMAnalysisLegendComponent)
                return new LegendSurrogateEinstellungen(blc);

            if (blc is BaseDiagramComponent)
                return new PropertyPages.Diagram.DiagramComponentSurrogateEinstellungen(blc);

            return new HeaderedGridSurrogateEinstellungen(blc);
        }

        /// <summary>
        /// The result always contains Allgemein and Einstellungen, and contains Inhalt only when at
        /// least one surrogate was produced. Array order is Allgemein, Einstellungen, Inhalt, while
        /// the TabIndex values are 2, 0 and 1.
        /// </summary>
        public static System.Windows.Forms.Control[] GetPropertyPages(List<HeaderedGrid> cmps)
        {
            bool specific = AnalysisLegendPropertyPageHelper.AllowSpecific(cmps);

            var outGrids = new List<System.Windows.Forms.Control>();

            var pgAllgemein = new SurrogateHolderPropertyGrid(cmps);
            var pgEinstellungen = new SurrogateHolderPropertyGrid(cmps);
            var pgInhalt = new SurrogateHolderPropertyGrid(cmps);

            var pagesAllgemein = new System.Collections.ArrayList();
            var pagesEinstellungen = new System.Collections.ArrayList();
            var pagesInhalt = new System.Collections.ArrayList();

            // If any surrogate constructor throws, all three grids are disposed before the
            // exception is rethrown.
            try
            {
                for (int i = 0; i < cmps.Count; i++)
                {
                    pagesAllgemein.Add(CreateSpecificAllgemeinPage(cmps[i]));
                    pagesEinstellungen.Add(CreateSpecificEinstellungenPage(cmps[i]));

                    if (specific)
                    {
                        var specificPage = CreateSpecificPage(cmps[i]);
                        if (specificPage != null)
                            pagesInhalt.Add(specificPage);
                    }
                }
            }
            catch
            {
                pgAllgemein.Dispose();
                pgEinstellungen.Dispose();
                pgInhalt.Dispose();
                throw;
            }

            pgAllgemein.SelectedObjects = pagesAllgemein.ToArray();
            pgAllgemein.OwnsSelectedObjects = true;
            pgAllgemein.Name = WindowlessComponents_Resources.Allgemein;
            pgAllgemein.Size = new System.Drawing.Size(200, 400);
            pgAllgemein.TabIndex = 2;
            outGrids.Add(pgAllgemein);

            pgEinstellungen.SelectedObjects = pagesEinstellungen.ToArray();
            pgEinstellungen.OwnsSelectedObjects = true;
            pgEinstellungen.Name = WindowlessComponents_Resources.Einstellungen;
            pgEinstellungen.Size = new System.Drawing.Size(200, 400);
            pgEinstellungen.TabIndex = 0;
            outGrids.Add(pgEinstellungen);

            // Without any Inhalt surrogate (mixed types, or no matching builder), the prepared
            // grid is disposed and left out of the result.
            if (pagesInhalt.Count > 0)
            {
                pgInhalt.SelectedObjects = pagesInhalt.ToArray();
                pgInhalt.OwnsSelectedObjects = true;
                pgInhalt.Name = WindowlessComponents_Resources.Inhalt;
                pgInhalt.Size = new System.Drawing.Size(200, 400);
                pgInhalt.TabIndex = 1;
                outGrids.Add(pgInhalt);
            }
            else
            {
                pgInhalt.Dispose();
                pgInhalt = null;
            }

            return outGrids.ToArray();
        }

        public static string TypeUseDescription(Maps.Analysis.LegendComponents.IAnalysisBasedLegend? legende)
        {
            // Returns an empty string when the legend or its Analyse is null; otherwise returns
            // the Zu resource text, a space and the analysis caption.
            if (legende is null || legende.Analyse is null) return string.Empty;
            return string.Format("{0} {1}", WindowlessComponents_Resources.Zu, legende.Analyse.Caption);
        }

        public static void ReplacePageName(IEnumerable<System.Windows.Forms.Control> pages, string oldName, string newName)
        {
            // Renaming uses exact, case-sensitive name equality; the matches are collected into an
            // array before any name changes. When nothing matches, nothing changes.
            var specificpages = pages.Where(p => p.Name == oldName).ToArray();
            foreach (var g in specificpages)
                g.Name = newName;
        }

        public static TextElement CreateEMHeaderElement()
        {
            return new GridHeaderElements.EMGridHeaderTextElement();
        }
    }
}
