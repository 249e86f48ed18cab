/*
 * Provides the abstract base for map analyses, plus extension helpers that work on any IAnalysis.
 * Changes go through RaiseChanged. Outside an edit bracket it reports them at once. While a
 * BeginInit/EndInit bracket is open, it forwards them to ChangedWhileEditing and ORs their type
 * and category flags together, and the outermost EndInit reports the union once. Visibility and
 * data column names are written as XML attributes before the base container's content and read
 * back in that order. Services are resolved from the analysis itself, then the assigned
 * ServiceProvider, then the output layer, and progress reporting uses that lookup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.ComponentModel.ReadyStatePattern;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Collections;
using BriveVik.Common.Logging;
using BriveVik.Classify;
using BriveVik.Data.Common;

using BriveVik.WindowlessComponents;

namespace BriveVik.Maps.Analysis
{
    /// <summary>
    /// Zusammenfassung für Analyse.
    /// </summary>
    [PreventEditPropertiesForInheritanceTree]
    public abstract class Analysis : LTContainer, IAnalysis, ILTHideable, ICommandSupport, IListSource, IReadyState,
        Layers.PendingUpdateSyncSupport.IUsePendingUpdateDynamicKlassifizierung, IExternalResourceDependent, IAnalysisTypeIconProvider,
        IServiceProvider, IServiceProviderSite, IErrorState, ISupportsReleaseTemporaryObjects
    {
        /// <summary>
        /// true serialisiert die Resulttables
        /// </summary>
        public static bool SerializeResultTables
        {
            get;
            set;
        }

        /// <summary>
        /// Runs once before the type is first used. Both static switches start as true, so code
        /// that wants either off must set it after the type has been initialized.
        /// </summary>
        static Analysis()
        {
            AssemblyGlobalProperties.Initialize();
            UseDelayedUpdateDynamicKlassifizierung = true;
            SerializeResultTables = true;
        }

        /// <summary>
        /// Sichtbarkeit des Stadtplanausschnitts. Idealerweise sollte der Parameter der Base-Klasse LTContainer entfallen.
        /// </summary>
        protected bool m_bVisible = true;

        /// <summary>
        /// Nesting depth of BeginInit/EndInit; EditingMode is true whenever it is above zero.
        /// </summary>
        protected int m_nInEditingMode = 0;
        /// <summary>
        /// Union of change types raised while editing, replayed by OnEditingModeFinished when the
        /// outermost bracket closes.
        /// </summary>
        private AnalysisChangeType m_changesWhileEditing;
        /// <summary>
        /// Union of change categories raised while editing; reset to None each time an outermost
        /// bracket opens.
        /// </summary>
        private ChangeCategory m_changeCatsWhileEditing;

        /// <summary>
        /// Factory für Kartenobjekte
        /// </summary>
        private WindowlessComponentFactory m_factory = new WindowlessComponentFactory();

        /// <summary>
        /// Registers the DataSource property with a ReadyStateWatcher that is given
        /// RaiseReadyStateChanged as its callback; IsReady defers to this same watcher.
        /// </summary>
        public Analysis()
        {
            m_readyStateWatcher = new ReadyStateWatcher(this, new Action(RaiseReadyStateChanged));
            m_readyStateWatcher.AddProperty(this, "DataSource");
        }

        /// <summary>
        /// The command collection is disposed and nulled before the base container is disposed.
        /// Because the field is nulled, a second Dispose call skips it; after Dispose, Commands
        /// returns null.
        /// </summary>
        public override void Dispose()
        {
            m_factory = null;
            if (m_commands != null)
            {
                m_commands.Dispose();
                m_commands = null;
            }
            base.Dispose();
        }

        public abstract List<Bindings.BindingDescriptor> GetBindingDesriptors();
        public abstract AnalysisEditor GetEditor();

        public abstract string TypeDescription
        {
            get;
        }

        public abstract IDataSource GetResultTable();
        public abstract void ResetResultTable();
        public abstract void InvalidateResultTable();

        public event EventHandler AnalyseLayerCreated;

        public abstract WindowlessComponent AnalyseLayer
        {
            get;
            set;
        }

        public abstract object DataSource
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults to true; overrides may return false for analyses that work without a data
        /// source.
        /// </summary>
        public virtual bool DataSourceRequired
        {
            get
            {
                return true;
            }
        }

        public abstract BriveVik.Maps.Analysis.Common.Data.DataInspectionOps DataInspectionOps
        {
            get;
            set;
        }


        public abstract void UpdateOutputLayer();

        private bool m_bEnableDynamicKlassifizierung = true;
        /// <summary>
        /// Set while ToString is reading Caption, so that a nested call back into ToString is
        /// detected.
        /// </summary>
        private bool m_bInToString = false;

        /// <summary>
        /// A null assignment is ignored, so the property keeps its previous factory until Dispose
        /// clears it.
        /// </summary>
        public BriveVik.WindowlessComponents.WindowlessComponentFactory WindowlessComponentFactory
        {
            get
            {
                return m_factory;
            }
            set
            {
                if (value != null)
                    m_factory = value;
            }
        }

        /// <summary>
        /// Shared by every analysis instance and set to true by the static constructor.
        /// </summary>
        public static bool UseDelayedUpdateDynamicKlassifizierung { get; set; }



        public abstract string FormatValue(int col, object obj);



        public event LTComponentChangedEventHandler ChangedWhileEditing;

        /// <summary>
        /// An exception from a handler is caught, shown in a message box with its stack trace, and
        /// traced, so it does not propagate into the code that raised the change. Subscribers after
        /// the failing one in the invocation list are not called for this event.
        /// </summary>
        protected virtual void RaiseChangedWhileEditing(LTComponentChangedEventArgs args)
        {
            try
            {
                if (ChangedWhileEditing != null)
                    ChangedWhileEditing(this, args);
            }
            catch (Exception e)
            {
                MessageBox.Show(Maps.Analysis.Properties.Resources.EinEventempfaengerHatEinenFehlerVerursacht
                        + ":\n" + e.Message + "\n" + e.StackTrace, Maps.Analysis.Properties.Resources.Fehler);
                BriveVik.Common.Logging.TraceHelper.TraceError(e, true);
            }
        }

        /// <summary>
        /// Outside edit mode the change goes straight to the single-argument RaiseChanged overload.
        /// Inside edit mode ChangedWhileEditing listeners see it immediately, and its flags are
        /// also ORed into the pending sets. Example: a Visibility change and a Geometry change
        /// inside one bracket leave Visibility|Geometry pending for one final report.
        /// </summary>
        protected void RaiseChanged(AnalysisChangeType act, ChangeCategory category)
        {
            AnalysisEventArgs args = new AnalysisEventArgs(act, category);

            if (!EditingMode)
                RaiseChanged(args);
            else
                RaiseChangedWhileEditing(args);

            if (EditingMode)
            {
                m_changesWhileEditing |= act;
                m_changeCatsWhileEditing |= category;
            }
        }

        /// <summary>
        /// Does nothing while no output layer exists yet.
        /// </summary>
        protected void InvalidateLayer()
        {
            if (AnalyseLayer != null)
                AnalyseLayer.Invalidate();
        }

        protected void RaiseAnalyseLayerCreated()
        {
            if (AnalyseLayerCreated != null)
                AnalyseLayerCreated(this, new EventArgs());
        }

        /// <summary>
        /// Expects a count attribute nDataColumnNames followed by DataColumnName0 to
        /// DataColumnName(n-1), as written by WriteDataColumnNames. A missing count gives an empty
        /// list, and a missing name is added as null. Example: a count of 2 with only
        /// DataColumnName0 present yields [name0, null].
        /// </summary>
        protected void ReadDataColumnNames(LTXmlReaderHelper LTReader)
        {
            int n = LTReader.GetAttribute("nDataColumnNames", 0);

            DataColumnNames.BeginInit();

            DataColumnNames.Clear();

            for (int i = 0; i < n; ++i)
            {
                DataColumnNames.Add(LTReader.GetAttribute(String.Format("DataColumnName{0}", i), (string)null));
            }

            DataColumnNames.EndInit();
        }


        /// <summary>
        /// Assigns the m_bVisible field rather than the Visible property, so loading raises no
        /// visibility change and releases no temporary objects. Visible defaults to true. Child
        /// elements are then passed to the base container's ReadXml, mirroring the order WriteXml
        /// uses.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper ReaderHelper = new LTXmlReaderHelper(reader);

            // Sichtbarkeit
            m_bVisible = ReaderHelper.GetAttribute("Visible", true);

            this.ReadDataColumnNames(ReaderHelper);

            ReaderHelper.ReadElements(new XmlReaderDelegate(base.ReadXml));
        }

        /// <summary>
        /// Adds an auto-correction entry, labelled with this analysis's caption, to the reader's
        /// status info so the load reports that settings were adjusted.
        /// </summary>
        protected void AddReadStatusInfoAutoCorrection(System.Xml.XmlReader reader)
        {
            LTXmlReaderHelper ReaderHelper = new LTXmlReaderHelper(reader);

            ReaderHelper.AddStatusInfo(XmlStatusInfoType.AutoCorrection, 
                Maps.Analysis.Properties.Resources.Analyse + " " + this.Caption, 
                    Maps.Analysis.Properties.Resources.Err_AnalyseKorrigiert);
        }



        /// <summary>
        /// A null list is written as count 0 with no names, which ReadDataColumnNames reads back as
        /// an empty list.
        /// </summary>
        protected void WriteDataColumnNames(LTXmlWriterHelper LTWriter)
        {
            LTWriter.WriteAttributeString("nDataColumnNames", m_dataColumnNames == null ? 0 : m_dataColumnNames.Count);

            if (m_dataColumnNames == null)
                return;

            for (int i = 0; i < m_dataColumnNames.Count; ++i)
                LTWriter.WriteAttributeString(String.Format("DataColumnName{0}", i), m_dataColumnNames[i]);
        }

        /// <summary>
        /// The attributes must be written before WriteBaseClass, because an XmlWriter accepts
        /// attributes on an element only before its child content.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper LTWriter = new LTXmlWriterHelper(writer);
            ///////////////////////////////////
            // Sichtbarkeit
            LTWriter.WriteAttributeString("Visible", m_bVisible);
            WriteDataColumnNames(LTWriter);

            LTWriter.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
        }



        /// <summary>
        /// Assigning the current value does nothing. A real change is raised first. Temporary
        /// objects are then released only on a visible-to-hidden transition, and only when
        /// AutoReleaseTemporaryObjects allows it.
        /// </summary>
        public virtual bool Visible
        {
            get
            {
                return m_bVisible;
            }
            set
            {
                if (m_bVisible == value)
                    return;
                bool bVisAlt = m_bVisible;
                m_bVisible = value;
                RaiseChanged(AnalysisChangeType.DefaultChange, ChangeCategory.Visibility);

                if (bVisAlt && !Visible && AutoReleaseTemporaryObjects())
                {
                    this.CheckReleaseTemporaryObjects();
                }
            }
        }

        /// <summary>
        /// Only an actual change of the flag raises a change in the Deleted category.
        /// </summary>
        public override bool Deleted
        {
            get
            {
                return base.Deleted;
            }
            set
            {
                if (m_deleted == value)
                    return;

                m_deleted = value;
                RaiseChanged(AnalysisChangeType.DefaultChange, ChangeCategory.Deleted);
            }
        }

        public virtual bool EditingMode
        {
            get { return m_nInEditingMode > 0; }
        }

        /// <summary>
        /// Clears the accumulators when an outermost bracket opens, so flags from an earlier
        /// bracket are not replayed.
        /// </summary>
        protected virtual void OnEditingModeEntered()
        {
            m_changesWhileEditing = AnalysisChangeType.DefaultChange;
            m_changeCatsWhileEditing = ChangeCategory.None;
        }

        /// <summary>
        /// Replays the accumulated flags as one RaiseChanged call. EditingMode is already false at
        /// this point, so the call reaches the regular listeners and does not feed back into the
        /// accumulators.
        /// </summary>
        protected virtual void OnEditingModeFinished()
        {
            if (m_changesWhileEditing != 0 || m_changeCatsWhileEditing != 0)
                RaiseChanged(m_changesWhileEditing, m_changeCatsWhileEditing);
        }

        public bool EnableDynamicKlassifizierung
        {
            get
            {
                return m_bEnableDynamicKlassifizierung;
            }
            set
            {
                m_bEnableDynamicKlassifizierung = value;
            }
        }

        /// <summary>
        /// Only the outermost call, taking the depth from 0 to 1, resets the accumulators; nested
        /// calls just deepen the count. Example: BeginInit, BeginInit, EndInit, EndInit reports
        /// changes once, at the last EndInit.
        /// </summary>
        public void BeginInit()
        {
            if (m_nInEditingMode < 0)
                throw new System.InvalidOperationException("344843820: Ungültige Schachtelung von Analyse.BeginInit/Analyse.EndInit");
            if (m_nInEditingMode == 0)
                OnEditingModeEntered();
            m_nInEditingMode++;
        }

        /// <summary>
        /// The depth is decremented before it is checked. An EndInit without a matching BeginInit
        /// therefore leaves the counter negative and throws, and later BeginInit calls throw as
        /// well while the counter stays below zero.
        /// </summary>
        public void EndInit()
        {
            m_nInEditingMode--;
            if (m_nInEditingMode == 0)
                OnEditingModeFinished();
            if (m_nInEditingMode < 0)
                throw new System.InvalidOperationException("344843821: Ungültige Schachtelung von Analyse.BeginInit/Analyse.EndInit");
        }

        /// <summary>
        /// Has an event-handler signature. It flips visibility through the property, so the change
        /// event and the release logic both run.
        /// </summary>
        void OnToggleVisibleElement(object sender, EventArgs args)
        {
            Visible = !Visible;
        }



        protected CommandCollection m_commands = new CommandCollection();
        public virtual CommandCollection Commands
        {
            get
            {
                return m_commands;
            }
        }

        /// <summary>
        /// Called by RealizeCurrentMeasurementFactor with the ratio of the current measurement
        /// factor to the last realized one.
        /// </summary>
        public abstract void ScaleSizes(double faktor);

        /// <summary>
        /// Factor at which the current sizes were last made valid. RealizeCurrentMeasurementFactor
        /// divides by it, and both that method and SetCurrentSizesValid store it.
        /// </summary>
        public abstract double LastRealizedMeasurementFactor
        {
            get;
            set;
        }

        public abstract BriveVik.Common.Graphics.Metric.IMetric GetLayoutMetric();

        /// <summary>
        /// Invoked by TryForcePendingUpdateDynamicKlassifizierung, but only when
        /// IsUpdateDynamicKlassifizierungPending is true.
        /// </summary>
        public abstract void ForcePendingUpdateDynamicKlassifizierung();

        private NotifyingStringCollection m_dataColumnNames = new NotifyingStringCollection();
        public NotifyingStringCollection DataColumnNames
        {
            get
            {
                return m_dataColumnNames;
            }
        }


        /// <summary>
        /// The default allows a null column name at every index n; overrides can restrict this per
        /// index.
        /// </summary>
        protected virtual bool InternalAllowNullDataColumnNames(int n)
        {
            return true;
        }

        public bool AllowNullDataColumnNames(int n)
        {
            return InternalAllowNullDataColumnNames(n);
        }


        /// <summary>
        /// Builds the label from the localized NotDataBound text enclosed in parentheses.
        /// </summary>
        public static string GetNullDataColumnLabel()
        {
            return "(" + Maps.Analysis.Properties.Resources.NotDataBound + ")";
        }

        /// <summary>
        /// If reading Caption leads back into ToString, the flag is still set on the nested call,
        /// so that call throws instead of recursing without end.
        /// </summary>
        public override string ToString()
        {
            if (m_bInToString)
                throw new Exception("Recursive Implementation of ToString ans Caption");
            m_bInToString = true;

            string res = Caption;
            m_bInToString = false;
            return res;
        }

        /// <summary>
        /// Lazily yields resources from three sources in order: the implementation itself when it
        /// is resource-dependent, the Tag of every entry of every Klassifizierung in the
        /// implementation, and finally the labelling font. An analysis with no implementation
        /// provider, or with a null implementation, yields nothing at all, not even the font.
        /// </summary>
        protected virtual IEnumerable<IExternalResource> IntlGetExternalResources()
        {
            // bei Analysen, die intern an einer Analyse dranhängen, z.B. Analyse PIE-Chart, Analyse-Label
            IKlassifizierteAnalyseImplementationProvider kaip = this as IKlassifizierteAnalyseImplementationProvider;
            if (kaip?.AnalysisImplementation == null)
                yield break;

            IExternalResourceDependent erdImpl = kaip.AnalysisImplementation as IExternalResourceDependent;
            if (erdImpl != null)
            {
                foreach (var er in erdImpl.GetExternalResources())
                    yield return er;
            }

            // Duplicates are not filtered, so a resource shared by several entries is yielded once
            // per entry.
            for(int ik=0; ik<kaip.AnalysisImplementation.Count; ik++)
            {
                Klassifizierung k = kaip.AnalysisImplementation.GetKlassifizierung(ik);
                for (int iw = 0; iw < k.Count; iw++)
                {
                    IExternalResourceDependent erd = k[iw].Tag as IExternalResourceDependent;
                    if (erd != null)
                    {
                        foreach (var er in erd.GetExternalResources())
                            yield return er;
                    }
                }
            }

            // The font is yielded only when the analysis is labelled and both LabellingStyle and
            // its Font are non-null.
            ILabelledAnalysis la = this as ILabelledAnalysis;
            if(la != null && la.LabellingStyle != null && la.LabellingStyle.Font != null)
            {
                yield return new BriveVik.Common.Interfaces.ExternalResources.ExternalFontResource(la.LabellingStyle.Font);
            }
        }

        IEnumerable<IExternalResource> IExternalResourceDependent.GetExternalResources()
        {
            return this.IntlGetExternalResources();
        }

        /// <summary>
        /// Does nothing here. The Visible setter and ReleaseTemporaryObjectsCheckRecursion call it,
        /// so an override carries the actual release.
        /// </summary>
        public virtual void CheckReleaseTemporaryObjects()
        {
        }

        /// <summary>
        /// By default, hiding the analysis triggers CheckReleaseTemporaryObjects.
        /// </summary>
        protected virtual bool AutoReleaseTemporaryObjects()
        {
            return true;
        }

        protected virtual string GetXamlImageKey()
        {
            return this.GetType().FullName; // assume that same type -> same image
        }


        /// <summary>
        /// Null means the type has no icon, and InternalGetTypeIconProvider then returns null.
        /// </summary>
        protected virtual string GetXamlImageContent()
        {
            return null;
        }

        /// <summary>
        /// GetXamlImageContent is called a second time for the constructor argument, so an override
        /// must return the same content on every call for the null check to hold.
        /// </summary>
        protected virtual IIconProvider InternalGetTypeIconProvider()
        {
            string xamlContent = this.GetXamlImageContent();
            if (xamlContent == null)
                return null;

            return new BriveVik.Common.Graphics.XamlImageIconProvider(this.GetXamlImageKey(), this.GetXamlImageContent());
        }

        IIconProvider IAnalysisTypeIconProvider.GetTypeIconProvider()
        {
            return InternalGetTypeIconProvider();
        }

        /// <summary>
        /// Delegates to the result table when it implements IListSource; otherwise returns false,
        /// so binding uses the list returned by GetList directly.
        /// </summary>
        bool IListSource.ContainsListCollection
        {
            get
            {
                IListSource listSource = GetResultTable() as IListSource;
                return listSource != null && listSource.ContainsListCollection;
            }
        }

        /// <summary>
        /// Hands the result table itself to data binding as the list.
        /// </summary>
        System.Collections.IList IListSource.GetList()
        {
            return GetResultTable();
        }

        /// <summary>
        /// The default readiness comes from the watcher set up in the constructor; Ready exposes
        /// this value.
        /// </summary>
        protected virtual bool IsReady()
        {
            return m_readyStateWatcher.IsReady();
        }

        /// <summary>
        /// Walks inward from the result table through InnerDataSource until it reaches this
        /// analysis's own data source, then returns n unchanged. Returns -1 if the chain ends in
        /// null first, and throws NotImplementedException if a link is not a DataSource. Example: a
        /// result wrapping X, which wraps the data source, returns n after two steps.
        /// </summary>
        public int ResultRowIndexToBaseRowIndex(int n)
        {
            object o = GetResultTable();
            var ds = DataSource.ToDataSource();
            while (true)
            {
                if (o == null)
                    return -1;
                if (o == ds)
                    return n;
                BriveVik.Data.Common.DataSource o2 = o.ToDataSource() as BriveVik.Data.Common.DataSource;
                if (o2 == null)
                    throw new NotImplementedException();
                o = o2.InnerDataSource;
            }
        }

        protected ReadyStateWatcher ReadyStateWatcher
        {
            get
            {
                return m_readyStateWatcher;
            }
        }

        public bool Ready
        {
            get
            {
                return IsReady();
            }
        }

        public event EventHandler ReadyStateChanged;

        protected void RaiseReadyStateChanged()
        {
            if (ReadyStateChanged != null)
                ReadyStateChanged(this, new EventArgs());
        }

        private ReadyStateWatcher m_readyStateWatcher;

        #region Progress Erzeugung
        /// <summary>
        /// Progress record for the running action; null when no action is in progress.
        /// </summary>
        private ProgressEventArgs m_currentPea;
        /// <summary>
        /// Reporter found by the last lookup. StartProgress always refreshes it, while EndProgress
        /// and RaisePercentFinished reuse it.
        /// </summary>
        private IProgressReporterEx _progressReporter;

        /// <summary>
        /// With useCachedInstance, a cached non-null reporter is returned. Otherwise the service is
        /// looked up again, and the result, even a null one, replaces the cache.
        /// </summary>
        private IProgressReporterEx GetProgressReporter(bool useCachedInstance)
        {
            if (useCachedInstance && _progressReporter != null)
                return _progressReporter;

            _progressReporter = this.GetService<IProgressReporterEx>();
            return _progressReporter;
        }

        /// <summary>
        /// Replaces any unfinished record. The reporter is looked up fresh, so a service provider
        /// changed since the last action is used.
        /// </summary>
        protected void StartProgress(string action)
        {
            m_currentPea = new ProgressEventArgs(this, action);

            var progReporter = this.GetProgressReporter(false);
            if (progReporter != null)
                progReporter.RaiseProgressChanged(this.m_currentPea);
        }

        /// <summary>
        /// Marks the record finished at 100 percent, sends it, and clears it. With no record or no
        /// reporter nothing is sent, and any record is left in place.
        /// </summary>
        protected void EndProgress()
        {
            var progReporter = this.GetProgressReporter(true);

            if (m_currentPea == null || progReporter == null)
                return;

            m_currentPea.Finished = true;
            m_currentPea.Percent = 100f;
            progReporter.RaiseProgressChanged(this.m_currentPea);
            m_currentPea = null;
        }

        /// <summary>
        /// Ignored while no record exists. Otherwise the percent is stored on the record even when
        /// there is no reporter to send it to.
        /// </summary>
        protected void RaisePercentFinished(float f)
        {
            var progReporter = this.GetProgressReporter(true);

            if (m_currentPea == null)
                return;

            this.m_currentPea.Percent = f;

            progReporter?.RaiseProgressChanged(this.m_currentPea);
        }
        #endregion

        /// <summary>
        /// Returns map millimetres per world unit as the reciprocal of the metric's world units per
        /// map millimetre, or 1 with no metric. Example: WorldPerUnit(MapMillimeter) = 0.5 gives 2.
        /// </summary>
        private float GetMeasurementFactor()
        {
            BriveVik.Common.Graphics.Metric.IMetric m = GetLayoutMetric();
            if (m == null)
                return 1f;

            float f = 1f / m.WorldPerUnit(BriveVik.Common.Graphics.Metric.MetricUnit.MapMillimeter);
            return f;
        }

        /// <summary>
        /// Stellt Abmessungen der fixierten Größen (in mm auf der Karte) passend mit aktueller Karte wieder her.
        /// </summary>
        public void RealizeCurrentMeasurementFactor()
        {
            // Example: a current factor of 2 with a last realized factor of 1 gives fScale 2,
            // which doubles the fixed sizes.
            float f = GetMeasurementFactor();

            float fScale = (float)(f / this.LastRealizedMeasurementFactor);

            // Einfluss von selbstansigen Skalierungsanalysen vorab herausrechnen
            if (AnalyseLayer != null && AnalyseLayer.CustomSignatureScalingController != null)
                fScale = AnalyseLayer.CustomSignatureScalingController.GetAdaptedScalingFactor(fScale, false);

            // A ratio within 1e-6 of 1 counts as unchanged; the method returns early and leaves
            // the stored factor as it was.
            if (Math.Abs(fScale - 1.0) < 1e-6)
                return;

            ISupportInitialize isuin = this as ISupportInitialize;
            if (isuin != null)
                isuin.BeginInit();
            // The finally block runs EndInit and reports the layout change even if ScaleSizes
            // throws. The new factor is stored only after ScaleSizes completes normally.
            try
            {
                this.ScaleSizes(fScale);
            }
            finally
            {
                if (isuin != null)
                    isuin.EndInit();

                // Änderung im Layout-Maßstab
                if (!EditingMode)
                    RaiseChanged(AnalysisChangeType.KlassifizierungChanged, ChangeCategory.Klassifizierung |
                                    ChangeCategory.Geometry | ChangeCategory.Metric);
            }
            this.LastRealizedMeasurementFactor = f;
        }

        /// <summary>
        /// Accepts the present sizes as matching the current metric, so the next
        /// RealizeCurrentMeasurementFactor scales only by changes made after this call.
        /// </summary>
        public void SetCurrentSizesValid()
        {
            this.LastRealizedMeasurementFactor = GetMeasurementFactor();
        }

        bool m_bUpdateDynamicKlassifizierungPending;

        /// <summary>
        /// True while a dynamic reclassification has been deferred. Becoming true raises
        /// UpdateDynamicKlassifizierungPending, so the layer can schedule the update.
        /// </summary>
        public bool IsUpdateDynamicKlassifizierungPending
        {
            get { return m_bUpdateDynamicKlassifizierungPending; }
            // The event fires only on a false-to-true transition; clearing the flag raises
            // nothing.
            protected set
            {
                if (m_bUpdateDynamicKlassifizierungPending == value)
                    return;
                m_bUpdateDynamicKlassifizierungPending = value;
                if (value)
                    UpdateDynamicKlassifizierungPending?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raised when a dynamic reclassification has been deferred.
        /// </summary>
        public event EventHandler UpdateDynamicKlassifizierungPending;

        /// <summary>
        /// Skipped while any BeginIgnoreKlassifizierungUpToDate call is still open; otherwise it
        /// traces an assertion if a deferred reclassification is pending.
        /// </summary>
        protected internal void AssertKlassifizierungUpToDate()
        {
            if (_ignoreKlassifizierungUpToDate > 0)
                return;

            TraceHelper.Assert(!IsUpdateDynamicKlassifizierungPending, "Versuch, auf nicht aktualisierte Klassifizierungen zuzugreifen (UpdateDynmicKlassifizierung hätte bereits aufgerufen werden müssen)");
        }

        public IServiceProvider ServiceProvider
        {
            get;
            set;
        }

        /// <summary>
        /// Lookup order: IAnalysis resolves to this object, then the assigned ServiceProvider, then
        /// the output layer. The first non-null result wins, and null means no source provided the
        /// service.
        /// </summary>
        protected virtual object InternalGetService(Type serviceType)
        {
            if (serviceType == typeof(IAnalysis))
                return this;

            object service = this.ServiceProvider?.GetService(serviceType);
            if (service != null)
                return service;

            if (AnalyseLayer != null)
            {
                service = AnalyseLayer.GetService(serviceType);
                if (service != null)
                    return service;
            }

            // not provided
            return null;
        }

        public object GetService(Type serviceType)
        {
            return this.InternalGetService(serviceType);
        }

        /// <summary>
        /// Queries errors with ready set to false and adds one Error status entry only if at least
        /// one error exists. During a re-entrant error query it adds nothing.
        /// </summary>
        protected void ReportInvalidSettings(XmlReader reader)
        {
            bool hasError = this.InternalGetErrorsCheckReentrancy(false).Any();
            if (!hasError)
                return;

            LTXmlReaderHelper ReaderHelper = new LTXmlReaderHelper(reader);

            ReaderHelper.AddStatusInfo(XmlStatusInfoType.Error, Maps.Analysis.Properties.Resources.Analyse + " " + this.Caption, Maps.Analysis.Properties.Resources.ErrAnalyseUngueltigeEinstellungen);
        }

        /// <summary>
        /// The default yields no errors. Overrides receive true from the IErrorState queries and
        /// false from ReportInvalidSettings.
        /// </summary>
        protected virtual IEnumerable<ErrorStateItem> InternalGetErrors(bool ready)
        {
            yield break;
        }

        /// <summary>
        /// As an iterator, its body runs only when enumerated. The counter makes an enumeration
        /// started from inside another one yield nothing. The finally block runs when enumeration
        /// ends or is disposed early, which Any() does after the first item.
        /// </summary>
        private IEnumerable<ErrorStateItem> InternalGetErrorsCheckReentrancy(bool ready)
        {
            if (_inGetErrors > 0)
                yield break;

            _inGetErrors++;
            try
            {
                foreach (var item in this.InternalGetErrors(ready))
                    yield return item;
            }
            finally
            {
                _inGetErrors--;
            }
        }

        /// <summary>
        /// Nesting counter; each Begin needs a matching End before the up-to-date assertion applies
        /// again.
        /// </summary>
        private int _ignoreKlassifizierungUpToDate;

        public void BeginIgnoreKlassifizierungUpToDate()
        {
            _ignoreKlassifizierungUpToDate++;
        }

        public void EndIgnoreKlassifizierungUpToDate()
        {
            _ignoreKlassifizierungUpToDate--;
        }

        bool IErrorState.HasErrors()
        {
            return this.InternalGetErrorsCheckReentrancy(true).Any();
        }

        IEnumerable<ErrorStateItem> IErrorState.GetErrors()
        {
            return this.InternalGetErrorsCheckReentrancy(true);
        }

        /// <summary>
        /// Uses the category-only RaiseChanged overload, not the two-argument one in this class, so
        /// the edit-mode accumulation above does not apply to it.
        /// </summary>
        protected void RaiseErrorStateChanged()
        {
            RaiseChanged(ChangeCategory.ErrorState);
        }

        private int _inGetErrors;
    }

    public static class AnalysisExtensions
    {
        /// <summary>
        /// Returns true only when an update was pending and has now been forced. An analysis
        /// without pending-update support returns false.
        /// </summary>
        public static bool TryForcePendingUpdateDynamicKlassifizierung(this IAnalysis a)
        {
            var iaupd = a as Layers.PendingUpdateSyncSupport.IUsePendingUpdateDynamicKlassifizierung;
            if (iaupd != null && iaupd.IsUpdateDynamicKlassifizierungPending)
            {
                iaupd.ForcePendingUpdateDynamicKlassifizierung();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Null when the analysis has no implementation provider or no implementation.
        /// </summary>
        public static Type GetCustomTagType(this IAnalysis a)
        {
            IKlassifizierteAnalyseImplementationProvider k = a as IKlassifizierteAnalyseImplementationProvider;

            return k?.AnalysisImplementation?.TagType;
        }

        /// <summary>
        /// Names of components whose release is in progress. The set is static and shared by all
        /// analyses, so two components with equal names block each other.
        /// </summary>
        private static HashSet<string> _runningReleaseTemporaryObjectsCheck;

        /// <summary>
        /// Ruft ReleaseTemporaryObjects auf, überprüft auf rekursive Aufrufe von ReleaseTemporaryObjects, verhindert Reentrancy
        /// für diesen Fall, verursacht einen Fehler. Bevorzugt diese Funktion an Stelle von CheckReleaseTemporaryObject.
        /// </summary>
        public static void ReleaseTemporaryObjectsCheckRecursion(this IAnalysis a)
        {
            // A non-component analysis triggers an assertion and is skipped, because the guard is
            // keyed by component name.
            ILTComponent comp = a as ILTComponent;
            if (comp == null)
            {
                TraceHelper.Assert(false);
                return;
            }
            var isrtmpo = a as ISupportsReleaseTemporaryObjects;
            if (isrtmpo == null)
                return;

            if (_runningReleaseTemporaryObjectsCheck == null)
                _runningReleaseTemporaryObjectsCheck = new HashSet<string>();

            // A name already in the set means this call came from inside a release of a component
            // with that name; the method asserts and returns without releasing.
            if (_runningReleaseTemporaryObjectsCheck.Contains(comp.Name))
            {
                TraceHelper.Assert(false, "Rekursiver Aufruf von ReleaseTemporaryObjects erkannt.");
                return;
            }

            _runningReleaseTemporaryObjectsCheck.Add(comp.Name);
            // The finally block removes the name even if the release throws, so later calls for
            // that component are not blocked.
            try
            {
                isrtmpo.CheckReleaseTemporaryObjects();
            }
            finally
            {
                _runningReleaseTemporaryObjectsCheck.Remove(comp.Name);
            }
        }

        /// <summary>
        /// Deaktiviert Events / Eventweitergabe von der Resulttable nach außen um Mehrfacheventauslösungen zu verhindern
        /// und Performance zu sichern.
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public static SuspendResultTableEventState SuspendResultTableEvents(this Analysis a)
        {
            // The state is returned even when there is no DataSourceBase result table, so callers
            // can always pass it to ResumeResultTableEvents.
            SuspendResultTableEventState state = new SuspendResultTableEventState();

            state.ResultTable = (a?.GetResultTable()) as BriveVik.Data.Common.DataSourceBase;
            if (state.ResultTable != null)
                state.ResultTable.DisableEvents();
            return state;
        }

        public class SuspendResultTableEventState
        {
            public BriveVik.Data.Common.DataSourceBase ResultTable { get; set; }
        }

        /// <summary>
        /// Aktiviert Events / Eventweitergabe der Resulttable des Datenmanagers und löst Events aus, die bearbeitete Daten in der
        /// Resultdatenquelle veröffentlichen.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="state"></param>
        public static void ResumeResultTableEvents(this IAnalysis a, SuspendResultTableEventState state)
        {
            // A null analysis or state does nothing. Events are enabled before Reset, so anything
            // Reset raises reaches listeners.
            if (a == null || state == null)
                return;

            if (state.ResultTable != null)
            {
                state.ResultTable.EnableEvents();
                state.ResultTable.Reset();
            }
        }

        /// <summary>
        /// Empfiehlt während der Berechnung der Analyse die Transaktion zu beginnen, falls noch nicht getan (kleine Statusmeldung)
        /// </summary>
        /// <param name="a"></param>
        public static void NotifyEditInTransactionalModeRecommended(this IAnalysis a)
        {
            // Only analyses derived from LTComponent raise the recommendation; any other analysis
            // is ignored.
            LTComponent comp = a as LTComponent;
            if (comp != null)
                comp.RaiseChangedExternal(new AnalysisEventArgs(AnalysisChangeType.TransactionRecommended, ChangeCategory.TransactionRecommended));
        }
    }
}
