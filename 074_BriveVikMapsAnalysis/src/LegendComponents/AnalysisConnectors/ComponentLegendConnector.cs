/*
 * Connects an analysis component to a legend builder and supplies it with legend descriptions.
 * Setting Provider subscribes to the component's Changed event and builds two helpers from
 * factories: a description provider, keyed by the component and EditedFeature, and an optional
 * preparation object. GetLegendDescription first consults a cache using a change-track counter. On
 * a miss it runs the core path: the preparation hook, the provider call, the delivery hook, then
 * metadata. Each provider or feature change and each accepted component event bumps the counter
 * and raises LegendDescriptionChanged. XML serialization stores the feature and the auto-choose
 * flag, and automatic choosing is suspended while reading.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Classify;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors.Internal;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.Maps.Analysis.Properties;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DescriptionCache;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.Mouse;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors
{
    /// <summary>
    /// Holt Beschriftungsinformationen für ein Chart-Komponente. <br></br>
    /// Der ComponentLegendConnector wird in ein LegendBuilder-Objekt eigesetzt, damit dieser eine Legende erstellt oder aktualisiert.
    /// </summary>
    public class ComponentLegendConnector : ILegendDescriptionSource, IDisposable, IAlternateDescription, IXmlSerializable, INotifyOutputMeasurementChanged,
                                            ILegendEntryHitInfoSelectionTarget, IMatchingElementsProvider, IIconProvider
    {
        /// <summary>
        /// Defaults to Color and is passed to LegendDescriptionProviderFactory, so changing it
        /// rebuilds the description provider.
        /// </summary>
        private EditedFeature m_editedFeature = EditedFeature.Color;

        /// <summary>
        /// Assigned only through the Provider setter, which keeps the Changed subscription paired
        /// with the stored reference.
        /// </summary>
        private ILTComponent m_provider;

        /// <summary>
        /// Zu verwendender Analyzer.
        /// </summary>
        private IInternalLegendDescriptionProvider m_legendDescriptionProvider;

        /// <summary>
        /// May be null when the factory supplies none, so every use below checks for null first.
        /// </summary>
        private ILegendDescriptionPreparation m_legendDescriptionPreparation;

        private bool _disposed;

        /// <summary>
        /// sollte der editierte Mapfeaturename nicht mehr automatisch anhand der Bereiche gewählt sein,
        /// dann muss der Wert der Property <see cref="AutoChooseEditedFeature"/> auf <c>false</c> gesetzt sein.
        /// </summary>
        private bool m_autoChooseEditedFeature;

        /// <summary>
        /// Result of the last StoreCachedDescription, handed back to the cache lookup together with
        /// the current change-track id.
        /// </summary>
        private LegendDescriptionCacheState _descriptionCacheState;

        /// <summary>
        /// Version number given to the description cache; RaiseDescriptionChanged increments it.
        /// </summary>
        private ulong _changeTrackId;

        /// <summary>
        /// Combined with OR, so once any analysis event reports a data change the flag stays true.
        /// </summary>
        private bool _dataChanged;

        /// <summary>
        /// A nesting counter rather than a bool, so nested ReadXml calls keep automatic choosing
        /// suspended until the outermost call returns.
        /// </summary>
        private int ReadingXml;

        /// <summary>
        /// Ermöglicht das Erstellen einer <see cref="ComponentLegendConnector"/>-Instanz.
        /// </summary>>
        public ComponentLegendConnector()
        {
        }

        /// <summary>
        /// Gibt Referenzen auf Ressourcen frei.
        /// </summary>
        public virtual void Dispose()
        {
            // Set before Provider is cleared so the setter skips RaiseDescriptionChanged, and the
            // change-track id does not advance during disposal.
            _disposed = true;
            Provider = null;
        }

        /// <summary>
        /// Ruft einen Wert ab, der angibt, ob der Legendenanschluss bereit für Operationen ist.
        /// </summary>
        public bool Ready => m_provider != null && m_legendDescriptionProvider != null;

        /// <summary>
        /// Datenhersteller, der Schlüssel-Wert-Zuordnungen für darzustellende Werte zwischen einem LTChart und einem LegendBuilder teilt.
        /// </summary>
        public ILTComponent Provider
        {
            get { return m_provider; }
            set
            {
                // Assigning the same instance does nothing, which avoids a second event
                // subscription and a spurious change notification.
                if (Provider == value)
                    return;
                // The handler is detached from the old component first so that component no longer
                // calls into this connector.
                if (m_provider != null)
                    m_provider.Changed -= m_analyse_Changed;

                // Both helpers are cleared before the new component is taken, so assigning null
                // leaves Ready false.
                m_legendDescriptionProvider = null;
                m_legendDescriptionPreparation = null;
                // Übernehmen des Analyzers.
                m_provider = value;
                if (m_provider != null)
                {
                    m_provider.Changed += m_analyse_Changed;
                    // The description provider depends on the component and the current
                    // EditedFeature; the EditedFeature setter rebuilds it for the same reason.
                    m_legendDescriptionProvider = LegendDescriptionProviderFactory.Create(m_provider, EditedFeature);
                    m_legendDescriptionPreparation = LegendPreparationFactory.Create(m_provider);
                }

                if (!_disposed)
                    RaiseDescriptionChanged();
            }
        }

        /// <summary>
        /// Mapelement (Farbe, Größe u. ä.), das mit der Legende editiert und bekannt gemacht wird.
        /// </summary>
        public EditedFeature EditedFeature
        {
            get { return m_editedFeature; }
            set
            {
                if (value == EditedFeature)
                    return;
                m_editedFeature = value;
                // Rebuilds only when a provider already exists; otherwise the new feature takes
                // effect the next time Provider is set.
                if (m_provider != null && m_legendDescriptionProvider != null)
                    m_legendDescriptionProvider = LegendDescriptionProviderFactory.Create(m_provider, EditedFeature);
                // Raised even without a provider, so the change-track id still advances and cached
                // descriptions are not reused.
                RaiseDescriptionChanged();
            }
        }

        /// <summary>
        /// Ruft einen Wert ab, der angibt, ob das zu editierende Feature automatisch anhand der Daten ausgewählt werden soll oder nicht.
        /// </summary>
        /// <returns>
        /// <c>true</c>, falls automatisch entschieden wird.
        /// </returns>
        public bool AutoChooseEditedFeature
        {
            get { return m_autoChooseEditedFeature; }
            set
            {
                if (value == AutoChooseEditedFeature)
                    return;
                m_autoChooseEditedFeature = value;
                // Turning the flag on immediately chooses a feature from the current provider;
                // turning it off keeps whatever feature was last chosen.
                CheckAutoChangeAnalysisType();
            }
        }

        private void CheckAutoChangeAnalysisType()
        {
            // Skipped during ReadXml so the EditedFeature just read from XML is not replaced by
            // the chooser mid-deserialization.
            if (!AutoChooseEditedFeature || ReadingXml > 0)
                return;
            EditedFeature t = EditedFeatureAutoChooser.ChooseEditedFeature(Provider, EditedFeature);
            // Assigning through the property rebuilds the provider and raises a change only when
            // the chosen feature differs from the current one.
            EditedFeature = t;
        }

        /// <summary>
        /// Ruft den LegendDescriptionProvider ab, mit dem die <see cref="ILegendDescription"/> bereitgestellt wird.
        /// </summary>
        private IInternalLegendDescriptionProvider LegendDescriptionProvider => m_legendDescriptionProvider;

        private ILegendDescriptionPreparation LegendDescriptionPreparation => m_legendDescriptionPreparation;

        #region GetLegendGenericName,description changed

        /// <summary>
        /// Gibt den generischen Namen einer Legende zurück.
        /// </summary>
        public static string GetLegendGenericName(EditedFeature editedFeature)
        {
            // Any value other than the four listed, including combined flag values that are not
            // Combination itself, gets the generic legend name.
            switch (editedFeature)
            {
                case EditedFeature.Color:
                    return Resources.Farblegende;
                case EditedFeature.Size:
                    return Resources.Groessenlegende;
                case EditedFeature.Form:
                    return Resources.Formlegende;
                case EditedFeature.Combination:
                    return Resources.KombinierteLegende;
                default:
                    return Resources.Legende;
            }
        }

        /// <summary>
        /// Gibt den generischen Namen der Legendenbeschreibung zurück.
        /// </summary>
        public virtual string GetLegendGenericName()
        {
            // In auto mode the name is fixed and does not reflect the feature currently chosen.
            if (AutoChooseEditedFeature)
                return "Auto-Legende";
            return GetLegendGenericName(EditedFeature);
        }

        private void InvalidateCache()
        {
            _descriptionCacheState = null;
        }

        /// <summary>
        /// Milliseconds spent in the most recent uncached build; cache hits leave it unchanged.
        /// </summary>
        public long LastMillis
        {
            get;
            private set;
        }
        #endregion

        public ILegendDescription GetLegendDescription(LegendDescriptionArgs args)
        {
            // The lookup runs even when AllowUseCache is false; its result is then simply ignored
            // and the description is rebuilt.
            ILegendDescription r = LegendDescriptionCache.GetCachedDescription(args.Requirements, GetChangeTrackId(), _descriptionCacheState);
            if (args.AllowUseCache && r != null)
                return r;

            // Timing covers only the core build, not the cache lookup or store.
            Stopwatch sw = new Stopwatch();
            sw.Start();
            ILegendDescription ld = GetLegendDescriptionCore(args);
            sw.Stop();
            LastMillis = sw.ElapsedMilliseconds;
            // A null result is stored as well, together with the requirements and the change-track
            // id read after the build.
            _descriptionCacheState = LegendDescriptionCache.StoreCachedDescription(ld, args.Requirements, GetChangeTrackId());
            return ld;
        }

        /// <summary>
        /// Ruft den Typ der <see cref="ILegendDescription"/>-Objekts ab,
        /// mit denen die Beschreibung 
        /// </summary>
        public DescriptionType GetLegendDescriptionType()
        {
            // With no description provider the type is Invalid without asserting. A provider that
            // is null or deleted while a description provider exists is asserted as unexpected.
            if (LegendDescriptionProvider == null)
                return DescriptionType.Invalid;
            if (Provider == null || Provider.Deleted)
            {
                TraceHelper.Assert(false);
                return DescriptionType.Invalid;
            }

            DescriptionType r = LegendDescriptionProvider.GetLegendDescriptionType();
            return r;
        }

        private ILegendDescription GetLegendDescriptionCore(LegendDescriptionArgs args)
        {
            // Runs before any null check, so preparation work happens even when no description is
            // produced afterwards. For an analysis, that work is forcing a pending dynamic
            // classification update.
            if (LegendDescriptionPreparation != null)
                LegendDescriptionPreparation.BeforeGetLegendDescription();

            if (LegendDescriptionProvider == null)
                return null;
            if (Provider == null || Provider.Deleted)
            {
                TraceHelper.Assert(false);
                return null;
            }

            ILegendDescription ld = LegendDescriptionProvider.GetLegendDescription(args.Requirements);
            if (ld == null)
                return null;

            // The delivery hook and metadata are applied only to non-null descriptions.
            if (LegendDescriptionPreparation != null)
                LegendDescriptionPreparation.BeforeDeliverLegendDescription(ld);

            AddMetaInfos(ld);
            return ld;
        }

        ILegendDescription IAlternateDescription.GetAlternateLegendDescription(AlternateLegendDescriptionArgs args)
        {
            // Only transformed-capable providers can produce another description type; all others
            // yield null.
            IInternalTransformedLegendDescriptionProvider p = LegendDescriptionProvider as IInternalTransformedLegendDescriptionProvider;
            if (p == null)
                return null;
            if (Provider == null || Provider.Deleted)
            {
                TraceHelper.Assert(false);
                return null;
            }
            // Uses the cached main path first; if the current description already has the
            // requested type it is returned unchanged.
            ILegendDescription curLd = GetLegendDescription(args);
            if (curLd?.DescriptionType == args.DescriptionType)
                return curLd;

            // Alternate types bypass the cache and the LastMillis timing and are rebuilt on every
            // call.
            ILegendDescription r = p.GetLegendDescription(args.DescriptionType, args.Requirements);
            if (r == null)
                return null;
            if (LegendDescriptionPreparation != null)
                LegendDescriptionPreparation.BeforeDeliverLegendDescription(r);
            AddMetaInfos(r);
            return r;
        }

        private void AddMetaInfos(ILegendDescription ld)
        {
            // Attaches provider information, the edited feature and the generic name, in that
            // order, to every delivered description.
            ld.AddProviderInfos(Provider);
            ld.SetEditedFeature(EditedFeature);
            ld.SetLegendGenericName(GetLegendGenericName());
        }

        public event LegendDescriptionChangedEventHandler LegendDescriptionChanged;

        private void RaiseDescriptionChanged()
        {
            // Incremented before the subscriber check, so cached descriptions become outdated even
            // when nobody listens.
            _changeTrackId++;
            if (LegendDescriptionChanged == null)
                return;

            LegendDescriptionChangedArgs args = new LegendDescriptionChangedArgs();
            LegendDescriptionChanged(this, args);
        }

        public ulong GetChangeTrackId()
        {
            return _changeTrackId;
        }

        #region Event-Behandlung

        /// <summary>
        /// Ermöglicht Ableitungen die Behandlung eines <c>Changed</c>-Ereignisses der zugrundeliegenden Analyse-Komponente.
        /// </summary>
        /// <param name="e">Zugehörige Ereignisdaten.</param>
        protected virtual void OnAnalyseChanged(LTComponentChangedEventArgs e)
        {
            // Only AnalysisEventArgs carry data-change information; other event types leave the
            // flag as it is.
            if (e is AnalysisEventArgs ae)
                _dataChanged |= ae.IsDataChange;
        }

        /// <summary>
        /// Ermöglicht Ableitungen das Unterdrücken des Weiterleitens eines
        /// <c>Changed</c>-Ereignisses der zugrundeliegenden Analyse-Komponente.<br></br>
        /// Die Standard-Implementierung gibt <c>true</c> zurück.
        /// </summary>
        /// <param name="e">Zugehörige Ereignisdaten.</param>
        /// <returns>
        /// <c>true</c>, falls das Ereignis weitergegeben wird.
        /// </returns>
        protected virtual bool OnFilterAnalyseChanged(LTComponentChangedEventArgs e)
        {
            return true;
        }

        private void m_analyse_Changed(object sender, LTComponentChangedEventArgs e)
        {
            // Events arriving while the provider is missing or deleted are dropped entirely,
            // including the derived-class hook.
            if (Provider == null || Provider.Deleted)
                return;

            // The hook sees every event, including events the filter below rejects.
            OnAnalyseChanged(e);

            if (!OnFilterAnalyseChanged(e))
                return;

            // If auto-choosing changes EditedFeature, that setter raises its own notification, so
            // one component event can produce two LegendDescriptionChanged calls.
            CheckAutoChangeAnalysisType();

            RaiseDescriptionChanged();
        }

        #endregion
        #region IXmlSerializable Members

        /// <see cref="IXmlSerializable.GetSchema"/>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <see cref="IXmlSerializable.WriteXml"/>
        public void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            // The feature is written even in auto mode, so reading restores the last chosen
            // feature.
            helper.WriteEnumValue<EditedFeature>("EditedFeature", EditedFeature);
            helper.WriteAttributeString("AutoChooseEditedFeature", AutoChooseEditedFeature);
            helper.WriteBaseClass();
        }

        /// <see cref="IXmlSerializable.ReadXml"/>
        public void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            // The finally block restores the counter even when reading throws, so automatic
            // choosing is not left suspended.
            ReadingXml++;
            try
            {
                // The current value is passed as the fallback when the attribute is absent. A
                // different value still raises a change and rebuilds the provider.
                EditedFeature = helper.GetEnumValue("EditedFeature", EditedFeature);
                // Read after the feature. Enabling auto mode here does not re-choose, because
                // ReadingXml is still positive; the stored feature stays until the next component
                // event.
                AutoChooseEditedFeature = helper.GetAttribute("AutoChooseEditedFeature", AutoChooseEditedFeature);
                helper.ReadElements();
            }
            finally
            {
                ReadingXml--;
            }
        }
        #endregion

        /// <summary>
        /// Teilt dieser Legende mit, dass sich die gerenderte Ausgabe verändert hat.<br></br>
        /// Diese Methode stellt sicher, dass rangeFarbe Legendenbeschreibung neu berechnet wird, wenn sich
        /// das Kartenkoordinatensystem zum Beispiel verändernder Kartendarstellungsmaßstab.
        /// </summary>
        public void NotifyOutputMeasurementChanged()
        {
            // Only size legends react to a change in map scale. HasFlag also matches combined
            // values that contain Size.
            if (EditedFeature.HasFlag(EditedFeature.Size))
                RaiseDescriptionChanged();
        }

        IWindowlessContainer ILegendEntryHitInfoSelectionTarget.GetTargetContainer()
        {
            // Forwarded only when the description provider itself supports hit selection;
            // otherwise there is no target container.
            if (!(LegendDescriptionProvider is ILegendEntryHitInfoSelectionTarget elt))
                return null;
            return elt.GetTargetContainer();
        }

        IEnumerable<IWindowlessComponent> ILegendEntryHitInfoSelectionTarget.GetMatchingChilds(LegendBuilderHitInfo hitInfo)
        {
            if (!(LegendDescriptionProvider is ILegendEntryHitInfoSelectionTarget elt))
                return null;
            return elt.GetMatchingChilds(hitInfo);
        }

        IEnumerable<ILegendListEntry> IMatchingElementsProvider.GetMatchingEntriesForElements(IEnumerable<object> componentKeys, IEnumerable<ILegendListEntry> entries)
        {
            // The method is an iterator, so these checks run only when the caller enumerates the
            // result.
            if (!(LegendDescriptionProvider is IMapObjectLegendEntryProvider entryForMapObject))
                yield break;
            // Resolves the container through this class's own explicit implementation, which in
            // turn delegates to the description provider.
            IWindowlessContainer c = ((ILegendEntryHitInfoSelectionTarget)this).GetTargetContainer();
            if (c == null)
                yield break;
            if (!(c is IVirtualChildProvidingLayer vcp))
                yield break;
            foreach (object key in componentKeys)
            {
                // Keys without a virtual child in the layer are skipped silently.
                IVirtualChild v = vcp.GetVChild(key);
                if (v == null)
                    continue;
                foreach (ILegendListEntry le in entryForMapObject.GetMatchingEntriesForElement(v, entries))
                {
                    // Null entries are filtered out. Entries matched by several keys are yielded
                    // once per key.
                    if (le != null)
                        yield return le;
                }
            }
        }

        IImage IIconProvider.GetIcon(IconProviderArgs args)
        {
            // The icon depends only on EditedFeature, not on the provider or its data.
            IIconProvider ip = MetaInfos.GetIconProvider(EditedFeature);
            if (ip == null)
                return null;
            return ip.GetIcon(args);
        }
    }

    /// <summary>
    /// Preparation used for Analysis components, called by the connector around each description
    /// build.
    /// </summary>
    internal class AnalysisLegendDescriptionPreparation : ILegendDescriptionPreparation
    {
        public AnalysisLegendDescriptionPreparation(Analysis analyse)
        {
            // Null is rejected only here; the public setter accepts null, which the
            // null-conditional check below handles.
            if (analyse == null)
                throw new ArgumentNullException();
            Analyse = analyse;
        }

        public Analysis Analyse { get; set; }

        public void BeforeGetLegendDescription()
        {
            // Comparing with true treats a null Analyse as no pending update.
            if (Analyse?.IsUpdateDynamicKlassifizierungPending == true)
                Analyse.ForcePendingUpdateDynamicKlassifizierung();
        }

        public void BeforeDeliverLegendDescription(ILegendDescription d)
        {
            // Called by the connector only for non-null descriptions, after the provider has built
            // them and before metadata is added.
            Helper.AppendExtendedProperties(Analyse, d);
        }
    }
}
