/*
 * A wizard dialog that gathers optimisation options for a set of aggregation structures and stores
 * them in the shared EMOptimierungsoptionen object. The constructor adds four fixed pages. The
 * Add*Pages methods then insert extra pages for the chosen mode directly after the
 * aggregates-count page, and they remove any special pages left over from an earlier pass.
 * SelectedStructures picks the finer or the wider structure list by mode, and nearly every
 * availability check and InitStructure work on that choice. Callers must set Optionen, Document
 * and both structure lists before any of these members are read.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Easymap.Aggregation.Commands.Bearbeiten;
using BriveVik.Easymap.Aggregation.Commands.Bearbeiten.NamingAlgorithms;
using BriveVik.Easymap.Aggregation.Commands.Optimierung;
using BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.Algorithms;
using static BriveVik.Maps.Aggregation.Algorithms.Optimierungsoptionen;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;

#endregion

namespace BriveVik.Easymap.Aggregation.UI.Optimierungswizard {
    public class Optimierungswizard: WizardDialog {
        /// <summary>
        /// Read without null checks by SelectedStructures, the constraint checks and InitStructure,
        /// so it must be assigned first.
        /// </summary>
        private EMOptimierungsoptionen m_optionen;
        
        private EMDocument m_document;
        private IEnumerable<AggregationStructure> m_finerStructures;
        private IEnumerable<AggregationStructure> m_widerStructures;

        private PageAskModus m_pageAskModus = new PageAskModus();
        private PageAskDatenquelle m_pageAskDatenquelle = new PageAskDatenquelle();
        private PageAskAggregatesCount m_pageAskAggregatesCount = new PageAskAggregatesCount();
        private PageAskMoreProperties m_pageAskMoreProperties = new PageAskMoreProperties();
        /// <summary>
        /// Created once and never replaced, so callers fill the instance returned by
        /// LocationStructures in place.
        /// </summary>
        private Dictionary<AggregationStructure, AggregationStructure> m_locationStructures = new Dictionary<AggregationStructure, AggregationStructure>();

        /// <summary>
        /// The fixed pages are added in this order, and the Add*Pages methods rely on
        /// m_pageAskAggregatesCount being in Pages as their insertion anchor.
        /// </summary>
        public Optimierungswizard() {
            InitializeComponent();
            Pages.Add(m_pageAskModus);
            Pages.Add(m_pageAskDatenquelle);
            Pages.Add(m_pageAskAggregatesCount);
            Pages.Add(m_pageAskMoreProperties);
            ApplyPageImage = false;
            CaptionXamlImageDefinition = Command_Resources.Gebietsoptimierung;
        }

        public EMOptimierungsoptionen Optionen {
            get { return m_optionen; }
            set { m_optionen = value; }
        }

        public EMDocument Document {
            get { return m_document; }
            set { m_document = value; }
        }

        public IEnumerable<AggregationStructure> FinerStructures {
            get { return m_finerStructures; }
            set { m_finerStructures = value; }
        }

        public IEnumerable<AggregationStructure> WiderStructures {
            get { return m_widerStructures; }
            set { m_widerStructures = value; }
        }

        public IEnumerable<AggregationStructure> SelectedStructures {
            // TopDown uses the finer structures and every other mode uses the wider ones, so
            // changing ExtendedMethod changes what all dependent checks see.
            get { return Optionen.ExtendedMethod == EMOptimierungsoptionen.EMOptimierungstyp.TopDown ? m_finerStructures : m_widerStructures; }
        }

        public Dictionary<AggregationStructure, AggregationStructure> LocationStructures {
            get { return m_locationStructures; }
        }

        /// <summary>
        /// Only the first selected structure is checked. Update(null) refreshes the command's state
        /// so that Visible is current before the importance-level naming algorithm is tested; an
        /// empty selection gives false.
        /// </summary>
        internal bool AutonamingMoeglich {
            get {
                var ast = SelectedStructures.FirstOrDefault();
                if(ast == null)
                    return false;

                var com = new CommandDistrikteBenennen(ast as EMAggregationStructureComponent, Document);
                com.Update(null);
                return com.Visible && com.IsPossible(typeof(DistrictNamingByImportanceLevelLayerAlgorithm));
            }
        }

        /// <summary>
        /// True only when the first selected structure's root layer supplies at least one barrier
        /// layer.
        /// </summary>
        internal bool BarrierenMoeglich {
            get {
                var ast = SelectedStructures.FirstOrDefault();
                if(ast == null)
                    return false;

                var barriers = ast.RootLayer as IBarrierProvider;
                return barriers != null && barriers.BarrierLayers.Count() > 0;
            }
        }

        /// <summary>
        /// True when the root layer of the first selected structure lists at least one distance
        /// matrix file name.
        /// </summary>
        internal bool DistanzmatrixMoeglich {
            get {
                var ast = SelectedStructures.FirstOrDefault();
                if(ast == null)
                    return false;

                var store = ast.RootLayer as IDistanceMatrixFileProvider;
                return store != null && store.GetDistanceMatrixFileNames().FirstOrDefault() != null;
            }
        }

        /// <summary>
        /// Unlike the checks above, this scans every selected structure and returns true on the
        /// first one that has more than one non-deleted location layer depending on it directly.
        /// </summary>
        internal bool HasEbenenMitMehrerenStandortebenen {
            get {
                foreach(var ast in SelectedStructures) {
                    IEnumerable<AggregationStructure> deps;
                    deps = ast.GetDirectDependentLayers(Document.AggregationStructureManager.Strukturen).NurStandorte().KeineGeloeschten();
                    if(deps.Count() > 1)
                        return true;
                }
                return false;
            }
        }

        internal bool DistanceConstraintsMoeglich {
            get { return InternalGetConstraintsMoeglich(); }
        }

        internal bool DataConstraintsMoeglich {
            get {
                // A missing data setting, or either of the two reserved value column names, rules
                // out data constraints before the shared mode and structure checks run.
                if(Optionen.Data == null || Optionen.Data.ValueColumnName == "_ANZ_BST_" || Optionen.Data.ValueColumnName == "_ALLES_NULL_")
                    return false;
                return InternalGetConstraintsMoeglich();
            }
        }

        /// <summary>
        /// Constraints are allowed only in NachStandorten mode. They are refused when a selected
        /// structure rests on a writable aggregation structure outside the selection; for example,
        /// selecting A whose base B is editable but not selected gives false. They are also refused
        /// when any selected structure's element keyed by DBNull.Value has PreventGrowing set.
        /// </summary>
        private bool InternalGetConstraintsMoeglich() {
            if(Optionen.ExtendedMethod != EMOptimierungsoptionen.EMOptimierungstyp.NachStandorten)
                return false;
            foreach(var ast in SelectedStructures) {
                var b = ast;
                if(b != null) {
                    var st = b.BaseLayer as AggregationStructure;
                    if(st != null && !st.ReadOnly && !SelectedStructures.Contains(st))
                        return false;
                }
            }
            foreach(var ast in SelectedStructures) {
                var elem = ast.Elements[DBNull.Value] as AggregationStructureElement;
                if(elem != null && elem.PropSperrung.PreventGrowing)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Max throws on an empty sequence, so this needs at least one selected structure.
        /// </summary>
        private int MaxLevel {
            get { return SelectedStructures.Select(ast => ast.GetLevel()).Max(); }
        }

        internal bool EbenenOptionenOk {
            // Holds once InitStructure has run for the current selection, because it adds exactly
            // one entry per selected structure.
            get { return Optionen.EbenenOptionen.Count == SelectedStructures.Count(); }
        }

        /// <summary>
        /// Rebuilds the per-structure defaults for AnzahlGebiete. A structure that already has
        /// elements gets their count minus one (6 elements give 5). Otherwise a base that is not a
        /// configured structure gives baseElements/10 clamped to between 1 and 4^MaxLevel (250 base
        /// elements with MaxLevel 2 give min(25,16) = 16). A configured base gives a quarter of its
        /// count, at least 1 (16 gives 4). The base only counts as configured if it came earlier in
        /// SelectedStructures.
        /// </summary>
        internal void InitStructure() {
            Optionen.EbenenOptionen.Clear();
            foreach(var ast in SelectedStructures) {
                Optionen.EbenenOptionen[ast] = new Optimierungsoptionen.EbenenOptimierungsoptionen();
                if(ast.Elements.Count > 1)
                    Optionen.EbenenOptionen[ast].AnzahlGebiete = ast.Elements.Count - 1;
                else if(!(ast.BaseLayer is AggregationStructure) || !Optionen.EbenenOptionen.ContainsKey(ast.BaseLayer))
                    Optionen.EbenenOptionen[ast].AnzahlGebiete = Math.Max(1,
                        Math.Min((uint)(ast.BaseLayer.Elements.Count / 10), (uint)Math.Pow(4, MaxLevel)));
                else
                    Optionen.EbenenOptionen[ast].AnzahlGebiete = Math.Max(1, Optionen.EbenenOptionen[ast.BaseLayer].AnzahlGebiete / 4);
            }
        }

        /// <summary>
        /// The count page is skipped in the location-based and top-down modes and shown in every
        /// other mode.
        /// </summary>
        internal void OnModusGesetzt() {
            if(Optionen.ExtendedMethod == EMOptimierungsoptionen.EMOptimierungstyp.NachStandorten ||
                Optionen.ExtendedMethod == EMOptimierungsoptionen.EMOptimierungstyp.TopDown)
                m_pageAskAggregatesCount.Skip = true;
            else
                m_pageAskAggregatesCount.Skip = false;
        }

        private void RemoveExistingSpecialPages() {
            RemoveExistingSpecialPages(pg => pg is PageAskLocationSet || pg is PageAskDroppedDistricts || pg is PageDefineDistrictTree);
        }

        /// <summary>
        /// Walks backwards so that removing a page does not shift the indices still to be visited;
        /// a null filter throws.
        /// </summary>
        private void RemoveExistingSpecialPages(Predicate<WizardPage> removedPageFilter) {
            if(removedPageFilter == null)
                throw new ArgumentNullException();

            for(int i = Pages.Count - 1; i >= 0; i--) {
                if(removedPageFilter(Pages[i]))
                    Pages.Remove(Pages[i]);
            }
        }

        /// <summary>
        /// Old special pages are removed first, so calling this again does not stack duplicates.
        /// One location page per selected structure is inserted in selection order right after the
        /// count page. Skip is read after Struktur is set, and NextPage jumps to the first page
        /// that is not skipped, if there is one.
        /// </summary>
        internal void AddStandortPages() {
            RemoveExistingSpecialPages();

            if(Optionen.ExtendedMethod != EMOptimierungsoptionen.EMOptimierungstyp.NachStandorten)
                return;

            int pos = Pages.IndexOf(m_pageAskAggregatesCount);

            WizardPage firstVisiblePage = null;
            foreach(var ast in SelectedStructures) {
                var nextPage = new PageAskLocationSet();
                Pages.Insert(++pos, nextPage);
                nextPage.Struktur = ast;
                if(!nextPage.Skip && firstVisiblePage == null)
                    firstVisiblePage = nextPage;
            }
            if(firstVisiblePage != null)
                NextPage = firstVisiblePage;
        }

        /// <summary>
        /// Same insertion scheme as AddStandortPages for Ausgleichen mode, except each page's Skip
        /// is taken from its own CanSkip after the structure is assigned.
        /// </summary>
        internal void AddDroppedDistrictPages() {
            RemoveExistingSpecialPages();

            if(Optionen.ExtendedMethod != EMOptimierungsoptionen.EMOptimierungstyp.Ausgleichen)
                return;

            WizardPage firstVisiblePage = null;
            int pos = Pages.IndexOf(m_pageAskAggregatesCount);
            foreach(var ast in SelectedStructures) {
                var nextPage = new PageAskDroppedDistricts();
                Pages.Insert(++pos, nextPage);
                nextPage.Struktur = ast;
                nextPage.Skip = nextPage.CanSkip;
                if(!nextPage.Skip && firstVisiblePage == null)
                    firstVisiblePage = nextPage;
            }
            if(firstVisiblePage != null)
                NextPage = firstVisiblePage;
        }

        internal void AddTopDownPages() {
            // The mode is checked before the removal here, so in other modes this call leaves
            // existing special pages in place. It inserts a single tree page and always makes it
            // the next page.
            if(Optionen.ExtendedMethod != EMOptimierungsoptionen.EMOptimierungstyp.TopDown)
                return;

            RemoveExistingSpecialPages();

            int pos = Pages.IndexOf(m_pageAskAggregatesCount);
            var nextPage = new PageDefineDistrictTree();
            Pages.Insert(++pos, nextPage);
            NextPage = nextPage;
        }

        internal string DataHash { get; set; }

        private void InitializeComponent() {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(Optimierungswizard));
            SuspendLayout();
            resources.ApplyResources(this, "$this");
            Name = "Optimierungswizard";
            ResumeLayout(false);
        }
    }
}
