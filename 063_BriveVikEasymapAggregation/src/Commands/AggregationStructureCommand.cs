/*
 * Base behaviour for commands that act on one aggregation structure of a document. The constructor
 * stores the structure, the document and a description template, and each update rebuilds the
 * command text from that template, then recomputes Enabled and Visible from virtual hooks that
 * derived commands override. Helpers for derived commands find control UIs, build structure
 * hierarchies for the UI, throttle progress reports into the document, wrap the document's undo
 * manager, prepare wizard dialogs and fill a creation info from the current structure. Most
 * helpers read the mutable Document and Struktur properties, which Dispose clears.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common.Logging;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces;

using BriveVik.Maps.Providers;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Maps.Aggregation.Physical;

using BriveVik.Data.Common;

using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.UI.Logging;
using BriveVik.Easymap.Aggregation.UI.ControlUI;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Naming;
using BriveVik.Easymap.Aggregation.Factories;
using BriveVik.Easymap.Aggregation.Factories.Internal;

using BriveVik.Undo;


using Command_Resources = BriveVik.Easymap.Aggregation.Commands.Command_Resources;
using Components_Resources = BriveVik.Easymap.Aggregation.Components.Components_Resources;

using BriveVik.Easymap.Aggregation.Commands.Optimierung;
using BriveVik.Easymap.Aggregation.Components;


namespace BriveVik.Easymap.Aggregation.Commands
{
    /// <summary>
    /// Baseclass (abstract) for commands used in EasyMap aggregation structure handling.
    /// </summary>
    public abstract class AggregationStructureCommand : XamlCommand
    {
        #region Fields
        private EMAggregationStructureComponent m_astSrc;
        private EMDocument m_doc;
        /// <summary>
        /// Kept unchanged so that every OnUpdate can substitute the placeholders afresh, even after
        /// Text has been overwritten or the structure's names have changed.
        /// </summary>
        protected string m_cmdDescriptionOrg;

        /// <summary>
        /// Tick count of the last progress report passed on to the document; SomeProgressChanged
        /// uses it with the stored text to drop repeats.
        /// </summary>
        private int m_nLastMsg = int.MinValue;
        private string m_sLastMsgText;
        /// <summary>
        /// Cache for IntlAggregationPluginState; filled lazily on first access.
        /// </summary>
        private AggregationPluginState m_aps;
        #endregion

        #region Constructor
        public AggregationStructureCommand(EMAggregationStructureComponent astSrc, EMDocument doc,
            string cmdDescription) : base(cmdDescription)
        {
            // Marks the command as usable when several items are selected.
            SupportsMultiselect = true;
            m_astSrc = astSrc;
            m_doc = doc;
            m_cmdDescriptionOrg = cmdDescription;
        }
        #endregion

        /// <summary>
        /// Get the full caption/name of an aggregation structure computing it from individual "Kategorie" and "Name" inputs.
        /// This is a static method.
        /// </summary>
        /// <param name="kategorie">Which "Kategorie", lower level should be along the string (i.e. derived from kategorie/band)</param>
        /// <param name="name">Name of the aggregation structure</param>
        /// <returns>String with the new full name</returns>
        public static new string ToCmdName(string kategorie, string name)
        {
            // For example, kategorie "A" and name "B" give "A\B"; SolidCaption later cuts off
            // everything up to the last backslash.
            return string.Format("{0}\\{1}", kategorie, name);
        }

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            // Flagged as disposed before the base cleanup runs; the document and structure
            // references are cleared only afterwards, so any further member access sees nulls.
            MarkDisposed();

            base.Dispose (disposing);
            Document = null;
            Struktur = null;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Easymap document, managing the current aggregation structure.
        /// </summary>
        public EMDocument Document
        {
            get { return m_doc; }
            set { m_doc = value; }
        }
        /// <summary>
        /// Command source, the current aggregation structure.
        /// </summary>
        public EMAggregationStructureComponent Struktur
        {
            get { return m_astSrc; }
            set { m_astSrc = value; }
        }
        /// <summary>
        /// Returns all possible aggregation structures, from database and, if commit has not been called on
        /// a planning session, planning aggregation structures.
        /// </summary>
        public IEnumerable<AggregationStructure> AlleStrukturen
        {
            get
            {
                if (Document == null)
                {
                    // With no document there are no structures, so callers can enumerate without a
                    // null check.
                    return Enumerable.Empty<AggregationStructure>();
                }
                return Document.AggregationStructureManager.Strukturen.KeineGeloeschten();
            }
        }
        /// <summary>
        /// Command text without the category path and without "...".
        /// </summary>
        protected internal string SolidCaption
        {
            get
            {
                string s = Text;
                // Keeps only the part after the last backslash, so "A\B..." becomes "B..." and
                // then "B" once the ellipsis is removed; text without a backslash is kept whole.
                int nLastSep = s.LastIndexOf('\\');
                if (nLastSep >= 0)
                {
                    s = s.Substring(nLastSep + 1);
                }
                s = s.Replace("...", "");
                return s;
            }
        }
        /// <summary>
        /// The original description that has been set by constructor, but without
        /// any automatically derived placeholders.
        /// </summary>
        public string OriginalDescription
        {
            get
            {
                return m_cmdDescriptionOrg;
            }
        }
        #endregion

        #region RaiseError
        /// <summary>
        /// Logs a relatively unimportant error to the user. Calls <see cref="TraceHelper.DisplayError"/>, but passes "true" as parameter for pllogExternally.
        /// If parentWindow is null, an <see cref="InvalidOperationException"/>
        /// is thrown with message <paramref name="msg"/>.
        /// </summary>
        /// <param name="parentWindow">Parent window as owner of error message, or null.</param>
        /// <param name="ex">Exception, can be null</param>
        /// <param name="msg">Message string.</param>
        /// <param name="msgArgs">Arguments to fill msg.</param>
        protected void RaiseSlightError(IWin32Window parentWindow, Exception ex, string msg, params object[] msgArgs)
        {
            // Formatting runs only when arguments are given, so a message with literal braces and
            // no arguments is passed on unformatted.
            if (msgArgs != null && msgArgs.Length > 0) msg = string.Format(msg, msgArgs);

            // Without an owner window the error cannot be shown, so it surfaces as an exception
            // carrying the formatted message instead.
            if (parentWindow == null) throw new InvalidOperationException(msg);

            TraceHelper.DisplayError(parentWindow.ToIWindow(), ex, msg, true, true, true);
        }
        #endregion

        /// <summary>
        /// Runs the image overload with no image first and only then sets the XAML caption image,
        /// so the XAML definition is the caption image that remains set.
        /// </summary>
        protected void InitWizardDialog(WizardDialog dlg, string captionImageXaml, bool useTitleAsCaption)
        {
            InitWizardDialog(dlg, (Image)null, useTitleAsCaption);
            dlg.CaptionXamlImageDefinition = captionImageXaml;
        }
        protected void InitWizardDialog(WizardDialog dlg, Image captionImage, bool useTitleAsCaption)
        {
            dlg.StartPosition = FormStartPosition.CenterScreen;
            // The title is the command text without category path or ellipsis.
            dlg.Title = SolidCaption;
            dlg.ApplyPageImage = false;
            dlg.CaptionImage = captionImage;
            // The help provider is keyed by the runtime type name, so each derived command gets
            // its own help entry.
            dlg.SetHelpProvider(GetType().Name);
            dlg.ResizeToPreferredSize();

            // When set, the dialog caption stays fixed at the command caption instead of following
            // each page's caption.
            if ( useTitleAsCaption )
            {
                dlg.Caption = SolidCaption;
                dlg.ApplyPageCaption = false;
            }
        }

        #region ControlUIs
        internal EMAggregationStructureComponentControlUI GetControlUI(AggregationStructure ast)
        {
            // Linear search over all structure control UIs in the document; returns the first one
            // whose structure compares equal with == to ast, or null when none does.
            foreach (EMAggregationStructureComponentControlUI cui in Document.ControlUIManager.FindByType<EMAggregationStructureComponentControlUI>(false))
            {
                if (cui.Struktur == ast)
                {
                    return cui;
                }
            }
            return null;
        }

        internal EMAggregationStructureComponentControlUI StrukturControlUI
        {
            get
            {
                return GetControlUI(Struktur);
            }
        }

        /// <summary>
        /// Iterator: Document is read only when the result is enumerated, not when this is called.
        /// A null asts yields nothing.
        /// </summary>
        internal IEnumerable<EMAggregationStructureComponentControlUI> GetControlUIs(IEnumerable<AggregationStructure> asts)
        {
            foreach (EMAggregationStructureComponentControlUI cui in Document.ControlUIManager.FindByType<EMAggregationStructureComponentControlUI>(false))
            {
                if ( asts != null && asts.Contains(cui.Struktur) )
                {
                    yield return cui;
                }
            }
        }
        #endregion

        #region Enabling
        /// <summary>
        /// Derived commands return false to stay visible outside planning mode.
        /// </summary>
        protected virtual bool RequiresAllowAggregationOps
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Sealed so that derived commands change visibility through CalcVisible, which OnUpdate
        /// applies.
        /// </summary>
        public sealed override bool Visible
        {
            set
            {
                base.Visible = value;
            }
            get
            {
                return base.Visible;
            }
        }
        protected virtual bool CalcVisible
        {
            get
            {
                // When aggregation operations are required, the command stays hidden unless the
                // document has plugin state with planning mode switched on.
                if ( RequiresAllowAggregationOps )
                {
                    AggregationPluginState aps = AggregationPluginState.GetAggregationPluginState(Document);
                    if ( aps == null || !aps.DocumentWideProperties.UsePlanungsmodus )
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        protected virtual bool CalcEnabled
        {
            get
            {
                // Enabled only when a structure is set and ready and a document exists; derived
                // commands may add further conditions.
                bool ret = Struktur != null && Struktur.Ready && Document != null;
                return ret;
            }
        }
        /// <summary>
        /// Sealed for the same reason as Visible: overrides go through CalcEnabled.
        /// </summary>
        public sealed override bool Enabled
        {
            set
            {
                base.Enabled = value;
            }
            get
            {
                return base.Enabled;
            }
        }
        protected bool DistrictsAvailable
        {
            get
            {
                // A location structure needs at least one element, any other structure at least
                // two; a non-location structure with exactly one element gives false.
                int regionsToLeave = (IsStandortebene) ? 0 : 1;

                return (Struktur != null && Struktur.Elements.Count > regionsToLeave);
            }
        }
        protected bool NonemptyDistrictsAvailable
        {
            get
            {
                if (!DistrictsAvailable)
                {
                    return false;
                }
                foreach (ILayerElement lel in Struktur.Elements)
                {
                    // Elements whose key is DBNull are skipped; the first element with a non-empty
                    // aggregate is enough to return true.
                    if ((!(lel.Key is DBNull)) && (!Struktur.IsAggregateEmpty(lel.Key)))
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        protected bool IsStandortebene
        {
            get
            {
                AggregationStructure s = Struktur;
                return s != null && s.StructureType == AggregationStructure.AggregationStructureTypes.StandorteAggregationSturktur;
            }
        }
        protected bool FreieZuordnung
        {
            get
            {

                // Assignment counts as free except when the structure uses hierarchical keys and
                // is not the finest aggregate level; with no structure it is free.
                if ((Struktur != null) && Struktur.IsKeyHierarchisch && (!IsFeinsteAggregatebene))
                {
                    return false;
                }
                return true;

            }
        }
        public static bool GetCanModifyDistrictPropertyStore(AggregationStructure struktur)
        {
            // A null structure or null property store yields false.
            return struktur?.DistrictPropertyStore?.CanModify(DistrictMetadataCategories.NonHierachical) ?? false;
        }
        protected bool CanModifyDistrictPropertyStore
        {
            get
            {
                return GetCanModifyDistrictPropertyStore(Struktur);
            }
        }
        public static bool GetCanModifyReference(AggregationStructure struktur)
        {
            // Only references implementing IWritableReference can be modified; a null structure or
            // any other reference type yields false.
            IWritableReference reference = (struktur == null) ? null : struktur.Reference as IWritableReference;
            return reference != null && reference.CanModifyReference;
        }
        protected bool CanModifyReference
        {
            get
            {
                return GetCanModifyReference(Struktur);
            }
        }
        #endregion

        /// <summary>
        /// Derived commands return false to keep their Text as they set it.
        /// </summary>
        protected virtual bool DoAutoUpdateDescription
        {
            get
            {
                return true;
            }
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            if ( DoAutoUpdateDescription && Struktur != null )
            {
                // Each placeholder is replaced with an entity name of the structure; the dative
                // and genitive forms are derived from the plural name. For example, a template
                // "[S_PLURAL] löschen" becomes the structure's plural entity name followed by "
                // löschen".
                string x = m_cmdDescriptionOrg.Replace("[S_PLURAL]", Struktur.GetEntityName(EntityNameArgs.Plural));
                x = x.Replace("[S_DAT_PLURAL]", DistrictNaming.Instance.GetDativPlural(Struktur.GetEntityName(EntityNameArgs.Plural)));
                x = x.Replace("[S_GEN_PLURAL]", DistrictNaming.Instance.GetGenitivPlural(Struktur.GetEntityName(EntityNameArgs.Plural)));
                x = x.Replace("[S_SINGULAR]", Struktur.GetEntityName(EntityNameArgs.Singular));

                // Base and root placeholders are replaced only if those layers exist; otherwise
                // they stay in the text as written.
                if (Struktur.BaseLayer != null)
                {
                    x = x.Replace("[S_BASE_PLURAL]", Struktur.BaseLayer.GetEntityName(EntityNameArgs.Plural));
                    x = x.Replace("[S_BASE_DAT_PLURAL]", DistrictNaming.Instance.GetDativPlural(Struktur.BaseLayer.GetEntityName(EntityNameArgs.Plural)));
                }
                if (Struktur.RootLayer != null)
                {
                    x = x.Replace("[S_ROOT_PLURAL]", Struktur.RootLayer.GetEntityName(EntityNameArgs.Plural));
                    x = x.Replace("[S_ROOT_DAT_PLURAL]", DistrictNaming.Instance.GetDativPlural(Struktur.RootLayer.GetEntityName(EntityNameArgs.Plural)));
                }

                // Direct dependent layers other than location structures: with exactly one, its
                // plural name is used, while zero or two or more give the generic resource text.
                IEnumerable<AggregationStructure> dependentsToStandorteMax1 = ((IGeographicStructure)Struktur).GetDirectDependentLayers(AlleStrukturen).KeineStandorte();
                x = x.Replace("[S_DEPENDENT_PLURAL]", dependentsToStandorteMax1.Count() != 1
                    ? Command_Resources.HöhereEbenen : dependentsToStandorteMax1.First().GetEntityName(EntityNameArgs.Plural));

                Text = x;
            }
            // Enabled and Visible are recomputed on every update, even when the description is not
            // rebuilt.
            Enabled = CalcEnabled;
            Visible = CalcVisible;
        }

        /// <summary>
        /// Throws when the document is gone or the structure is null or deleted, and otherwise
        /// returns false, so execution goes on.
        /// </summary>
        protected bool CancelExecution(CommandExecuteArgs executeArgs)
        {
            if (Document == null || Struktur.IsNullOrDeleted())
            {
                throw new InvalidOperationException();
            }
            return false;
        }

        private void SomeProgressChanged(object sender, ProgressEventArgs e)
        {
            // Drops a report with the same text as the previous one if it comes within one second
            // of it; finished reports and changed texts are always passed on.
            if (Math.Abs(Environment.TickCount - m_nLastMsg) < 1000 && !e.Finished && object.Equals(m_sLastMsgText, e.Text))
            {
                // Schon innerhalb letztem Sekunde die gleiche Meldung gekommen..
                return;
            }

            Document.SomeProgressChanged(sender, e);

            // Time and text are recorded only for reports that are forwarded.
            m_nLastMsg = Environment.TickCount;
            m_sLastMsgText = e.Text;
        }

        /// <summary>
        /// Must be paired with DisconnectProgess on the same reporter; both use the same handler,
        /// so removing it detaches exactly this subscription.
        /// </summary>
        protected void ConnectProgess(IProgressReporter pr)
        {
            pr.ProgressChanged += SomeProgressChanged;
        }
        protected void DisconnectProgess(IProgressReporter pr)
        {
            pr.ProgressChanged -= SomeProgressChanged;
        }

        #region MStructureHierarchy utilites
        /// <summary>
        /// Adds current, then follows the first structure whose base layer is current and recurses
        /// into it, so only one upward chain is collected and the search stops at a layer that
        /// nothing builds on.
        /// </summary>
        private void CollectHierarchie(IGeographicStructure current, List<IGeographicStructure> list)
        {
            list.Add(current);
            foreach (AggregationStructure astStruk in AlleStrukturen)
            {
                if (astStruk.BaseLayer == current)
                {
                    CollectHierarchie(astStruk, list);
                    return;
                }
            }
        }
        /// <summary>
        /// True only for aggregation structures of the location type; other geographic structures
        /// give false.
        /// </summary>
        private static bool IsDistrictLocationStructure(IGeographicStructure gs)
        {
            AggregationStructure ast = gs as AggregationStructure;
            return (ast != null) && (ast.StructureType == AggregationStructure.AggregationStructureTypes.StandorteAggregationSturktur);
        }
        protected MStructureHierarchy GetMStructureHierarchyUpward(bool bIncludeThis)
        {
            MStructureHierarchy hierarchyNew = new MStructureHierarchy();
            // The hierarchy is connected to the UI before its structures are assigned.
            MStructureHierarchyUIConnector.ConnectUI(hierarchyNew);

            if (bIncludeThis)
            {
                // Location structures are filtered out; bIncludeThis decides whether the current
                // structure heads the list or only its base layers are used.
                hierarchyNew.Structures = ((AggregationStructure)Struktur).GetThisAndBaseLayersRecursive().Where(gs => !IsDistrictLocationStructure(gs)).ToArray();
            }
            else
            {
                hierarchyNew.Structures = ((AggregationStructure)Struktur).GetBaseLayersRecursive().Where(gs => !IsDistrictLocationStructure(gs)).ToArray();
            }
            return hierarchyNew;
        }
        protected MStructureHierarchy GetMStructureHierarchyComplete()
        {
            MStructureHierarchy hierarchyNew = new MStructureHierarchy();
            MStructureHierarchyUIConnector.ConnectUI(hierarchyNew);

            // Lower layers (including this one) and all dependent layers are combined; Union drops
            // structures that appear in both, and location structures are removed afterwards.
            var lowerStructures = Struktur.GetThisAndBaseLayersRecursive();
            var higherStructures = Struktur.GetDependentLayersRecursive(AlleStrukturen).Cast<IGeographicStructure>();

            var allStructures = lowerStructures.Union(higherStructures);
            var allStructuresWithoutStandorte = allStructures.Where(gs => !IsDistrictLocationStructure(gs));
            hierarchyNew.Structures = allStructuresWithoutStandorte.ToArray();

            return hierarchyNew;
        }
        protected MStructureHierarchy GetMStructureHierarchyDownward()
        {
            MStructureHierarchy hierarchyNew = new MStructureHierarchy();
            MStructureHierarchyUIConnector.ConnectUI(hierarchyNew);
            List<IGeographicStructure> structures = new List<IGeographicStructure>();
            AggregationStructure ast = Struktur;
            // Walks down through base layers while they are aggregation structures, collecting
            // this structure first.
            while(ast != null)
            {
                structures.Add(ast);
                ast = (ast.BaseLayer as AggregationStructure);
            }
            // The root layer is appended last and the list is reversed, so the root comes first
            // and the current structure last. For example, C on B on A gives C, B, A, then root,
            // reversed to root, A, B, C. Location structures are not filtered here.
            structures.Add(((AggregationStructure)Struktur).RootLayer);
            structures.Reverse();
            hierarchyNew.Structures = structures.ToArray();
            return hierarchyNew;
        }
        #endregion

        protected string GetBaseLayerCaption()
        {
            // Uses the component caption when the base layer provides one, otherwise its ToString
            // text.
            if (((AggregationStructure)Struktur).BaseLayer is ILTComponent)
            {
                return ((ILTComponent)((AggregationStructure)Struktur).BaseLayer).Caption;
            }
            return ((AggregationStructure)Struktur).BaseLayer.ToString();
        }

        #region Undo-Support
        /// <summary>
        /// Each undo helper does nothing without a document or undo manager. A null description
        /// falls back to the command text. Must be paired with EndUndoAction.
        /// </summary>
        protected void BeginUndoAction(string s)
        {
            if (Document == null || Document.UndoManager == null)
            {
                return;
            }
            if (s == null)
            {
                s = Text;
            }
            Document.UndoManager.BeginContainer(s, null);
        }
        protected void EndUndoAction(bool cancel = false)
        {
            if (Document == null || Document.UndoManager == null)
            {
                return;
            }
            // Cancelling discards the open container instead of closing it as one undo step.
            if (cancel)
            {
                Document.UndoManager.CancelContainer();
            }
            else
            {
                Document.UndoManager.EndContainer();
            }
        }
        protected void AddUndo(string s, IUndo undo)
        {
            if (Document == null || Document.UndoManager == null)
            {
                return;
            }
            Document.UndoManager.AddUndo(s, undo);
        }
        protected void AddPropertyChangeUndo(object target, string propertyName, object oldValue, object newValue)
        {
            if (Document == null || Document.UndoManager == null)
            {
                return;
            }
            // Records the old and new value of one property, added directly to the undo manager.
            PropertyChangeUndo p = new PropertyChangeUndo(target, propertyName, oldValue, newValue);
            Document.UndoManager.AddUndoDirect(p);
        }
        protected void RollbackByLastUndo()
        {
            if (Document == null || Document.UndoManager == null)
            {
                return;
            }
            // Undoes the last step and clears the redo containers, so the rolled-back step cannot
            // be redone.
            Document.UndoManager.Undo();
            Document.UndoManager.RedoContainers.Clear();
        }
        #endregion


        private AggregationPluginState IntlAggregationPluginState
        {
            get
            {
                // A lookup that finds nothing is retried on the next access; once found, the state
                // is kept even if Document changes later.
                if (m_aps == null && Document != null)
                {
                    m_aps = AggregationPluginState.GetAggregationPluginState(Document);
                }
                return m_aps;
            }
        }
        protected AggregationLog AggregationLog
        {
            get
            {
                // Without plugin state there is no log, and callers receive null.
                if (IntlAggregationPluginState == null) { return null; }

                return IntlAggregationPluginState.AggregationLog;
            }
        }

        /// <summary>
        /// Entscheidet nach den normalen Kriterien, ob es die "Feinste Aggregatebene ist"
        /// </summary>
        protected bool IsFeinsteAggregatebene
        {
            get
            {
                // The finest level is one whose base layer is not itself an aggregation structure;
                // with no structure this is false.
                return Struktur != null && !(((AggregationStructure)Struktur).BaseLayer is AggregationStructure);
            }
        }

        protected void RenameReferenceDatasources(AggregationStructure ast, string searchPattern)
        {
            ILogicalLayer archive = Struktur.BaseLayer as ILogicalLayer;
            // The new caption is derived from ast; in each dependent data source, including the
            // master data source of ast's reference, every occurrence of searchPattern in the
            // caption is replaced by it.
            string sNewCaption = EMAggregationStructureFactory.GetReferenceCaption(ast);

            var logicalReference = ast.Reference as DataSourceReference;
            foreach (DataSource ds in TableFinder.FindDependentDataSources(Document, 
                logicalReference.DataSource, /*bIncludeMasterDataSource=*/ true))
            {
                if (ds.Caption.Contains(searchPattern))
                {
                    string newCaption = ds.Caption.Replace(searchPattern, sNewCaption);
                    DocumentHelper.RecaptionDataSource(Document, ds, newCaption);
                }
            }
        }

        internal void InitWithStructure(StructureCommonCreationInfo scci)
        {
            if (scci.StructureCreationInfos.Count != 0)
            {
                // Only a creation info with no structure entries passes this check; GetStructureInfo
                // then creates entry 0 for this structure. The texts passed to the exceptions only
                // identify which check fired.
                throw new InvalidOperationException("114023052011_1");
            }
            StructureCreationInfo sci = scci.GetStructureInfo(0);
            if (sci == null)
            {
                throw new InvalidOperationException("114023052011_2");
            }
            // Fills entry 0 with the current structure's entity names, caption, name and key
            // length, and uses the current structure's base layer as the root.
            sci.PluralEntityName = Struktur.GetEntityName(EntityNameArgs.Plural);
            sci.SingularEntityName = Struktur.GetEntityName(EntityNameArgs.Singular);
            sci.StructureName = Struktur.Caption;
            sci.UpdatedStructureName = Struktur.Name;
            sci.HierarchicalKeyLen = Struktur.InformationalHierarchicalKeyLen;

            scci.RootStructure = Struktur.BaseLayer;
        }

        protected bool IsVollGesperrt(ILayerElement lel)
        {
            // Only aggregation structure elements carry a lock; any other element, or null, counts
            // as not locked.
            AggregationStructureElement elem = lel as AggregationStructureElement;
            if (elem == null)
            {
                return false;
            }
            return elem.PropSperrung.PreventKeyChange;
        }
        protected bool IsVollGesperrt(object key)
        {
            // Looks up the element by key in the current structure and applies the element check
            // to it.
            return IsVollGesperrt(Struktur.Elements[key]);
        }
    }
}
