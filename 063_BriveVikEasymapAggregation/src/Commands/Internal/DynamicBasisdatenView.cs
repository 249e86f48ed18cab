/*
 * A table view whose columns and rows are rebuilt by DynamicBasisdatenViewUpdater from a
 * BasisdatenViewFactoryProperties configuration. Assigning that configuration clones it and
 * requests a rebuild. Before each rebuild, before the edit dialog and before saving, changes made
 * directly in the live data source are copied back into the configuration so that they are kept.
 * These changes are calculated columns, captions, converters and editors. When the base layer
 * changes its structure, source references are moved to a compatible new structure and an undo
 * entry is recorded. EditAsync shows the dialog again until a rebuild succeeds or the user
 * cancels, then records the change as one undo container.
 */
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns.Expression;
using BriveVik.Data.Common.Views;
using BriveVik.Data.Common.Views.Editors;
using BriveVik.Drawing;
using BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal;
using BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.DynamicBasisdatenViewEdit;
using BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.Upgrade;
using BriveVik.Easymap.App.CalculatedData;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.Factories.Kopieren;
using BriveVik.Maps.Providers;
using BriveVik.Undo;
using System;
using System.Collections.Generic;
using static System.EMDataSourceEnumeratorExtensionMethods;
using static System.ExtensionMethodsCommon;
using static System.ExtensionMethods_Data_Common;
using System.IO;
using System.Linq;
using static System.LTComponentExtensions;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Aggregation.Commands.Internal
{
    /// <summary>
    /// Copy notifications are passed on to the configuration object. Deletion of any weakly bound
    /// source item starts a rebuild.
    /// </summary>
    public class DynamicBasisdatenView : SelfUpdatingView, IRequestCopyNotification
    {
        /// <summary>
        /// The configuration the view is rebuilt from. The view holds its own clone unless
        /// SetProperties is called with clone set to false.
        /// </summary>
        BasisdatenViewFactoryProperties m_properties;
        /// <summary>
        /// Read from the "MustConvert" XML attribute and used once, in AttachDocument, after a
        /// document is present.
        /// </summary>
        bool m_bMustConvert;
        /// <summary>
        /// A counter rather than a flag, so nested suspensions balance. While it is above zero,
        /// UpdateExternalAddedCalculatedColumns returns without changes.
        /// </summary>
        int m_nSuspendUpdateExternalAddedCalculatedColumns = 0;

        /// <summary>
        /// Parameterless ctor needed for serialization
        /// </summary>
        public DynamicBasisdatenView() 
        {
            // ReadXml checks ViewMode after reading the base content and rejects Integral.
            ViewMode = ViewMode.IndependentSource;
        }

        public DynamicBasisdatenView(EMDocument doc, BasisdatenViewFactoryProperties properties) : base(doc)
        {
            // Goes through the setter, so the passed object is cloned and a rebuild is requested.
            Properties = properties;
            ViewMode = ViewMode.IndependentSource;
        }


        public BasisdatenViewFactoryProperties Properties
        {
            get { return m_properties; }
            // The setter always clones and always requests a rebuild. Call SetProperties directly
            // to skip either step.
            set { SetProperties(value, true, true); }
        }

        /// <summary>
        /// A null configuration is stored as null. With clone set to false, the caller's instance
        /// is stored as is. ReadXml uses this for the object it has just deserialized.
        /// </summary>
        public void SetProperties(BasisdatenViewFactoryProperties properties, bool doRecreate, bool clone)
        {
            // This is a reference comparison. A different instance with equal content is still
            // cloned and still causes a rebuild.
            if (m_properties == properties)
                return;

            m_properties = clone ? (properties == null ? null : (BasisdatenViewFactoryProperties)properties.Clone()) : properties;
            if (doRecreate)
            {
                RecreateDelayed();
            }
        }

        protected override void AttachDocument(EMDocument doc)
        {
            base.AttachDocument(doc);

            // The flag is cleared before queuing, so attaching the document again does not queue a
            // second conversion.
            if (m_bMustConvert && doc != null)
            {
                m_bMustConvert = false;
                // The conversion is deferred rather than run inside AttachDocument. ConvertFromOld
                // checks again that a document is still present.
                Deferrer.EnqueueDeferredAction(ConvertFromOld);
            }
        }


        /// <summary>
        /// Any exception while reaching PhysicalLayer.PhysicalMap on either structure counts as
        /// incompatible instead of propagating.
        /// </summary>
        static bool IsCompatibleStructure(IGeographicStructure gs1, IGeographicStructure gs2)
        {
            try
            {
                return gs1.PhysicalLayer.PhysicalMap.IsCompatibleTo(gs2.PhysicalLayer.PhysicalMap);
            }
            catch
            {
                return false;
            }
        }


        private void AdaptPropertiesToNewBasisdaten(LTComponentPropertyChangedEventArgs e)
        {
            // Null on either side, the same object twice, or an aggregation structure on either
            // side leaves the configuration unchanged.
            if (e.OldValue == null || e.NewValue == null)
                return;

            if (e.OldValue == e.NewValue)
                return;

            if (e.OldValue is BriveVik.Maps.Aggregation.Physical.AggregationStructure || e.NewValue is BriveVik.Maps.Aggregation.Physical.AggregationStructure)
                return;

            if (Properties == null)
                return;
            IGeographicStructure oldStructure = e.OldValue as IGeographicStructure;
            IGeographicStructure newStructure = e.NewValue as IGeographicStructure;

            // The changes are made on a clone. The live configuration is only replaced through the
            // setter at the end, after the undo entry is added.
            var propsNew = (BasisdatenViewFactoryProperties)Properties.Clone();
            foreach (BasisdatenViewFactoryProperties.SachdatenProperties sd in propsNew.Sachdaten)
            {
                string sLabel = DynamicBasisdatenViewUpdater.GetSourceItemName(sd);
                var geoStruct = sd.GetSachdatenBezug(Document);
                // Only Sachdaten entries that BaseLayerComparer treats as equal to the old
                // structure are moved. Entries with an incompatible new structure keep their old
                // reference.
                if (BriveVik.Maps.Aggregation.Common.BaseLayerComparer.Instance.Equals(geoStruct, oldStructure))
                {
                    if (newStructure != null)
                    {
                        if (IsCompatibleStructure(oldStructure, newStructure))
                        {
                            sd.SetSachdatenBezug(Document, newStructure);
                            // The label is taken before and after SetSachdatenBezug. Result
                            // columns whose SourceItemName exactly equals the old label are then
                            // switched to the new label, so they keep pointing at the same source.
                            string sLabelNew = DynamicBasisdatenViewUpdater.GetSourceItemName(sd);
                            foreach (OuterColumnNameDef col in propsNew.Ergebnisspalten)
                            {
                                if (col.SourceItemName == sLabel)
                                    col.SourceItemName = sLabelNew;
                            }
                        }
                    }
                }
            }
            // The undo entry stores the current instance as the old value and propsNew as the new
            // one.
            var sUndoText = string.Format(DynamicBasisdatenView_Resources.AnNeueBasisebeneAngepasst, Caption);
            Document.UndoManager.AddUndo(sUndoText,
                                        new PropertyChangeUndo(this,
                                                                nameof(Properties),
                                                                Properties,
                                                                propsNew));
            // The setter clones propsNew again and requests a rebuild.
            Properties = propsNew;
        }



        protected override IGeographicStructure GetCreatedForStructure()
        {
            // Dereferences Properties without a null check.
            return Properties.GetCreatedForStructure(Document) as IGeographicStructure;
        }


        protected override void OnBaseLayerStructuralChange(LTComponentPropertyChangedEventArgs e)
        {
            AdaptPropertiesToNewBasisdaten(e);
        }

        void ConvertFromOld()
        {
            // The deferred action can run after the document has been detached.
            if (Document == null)
                return;

            UpgradeHelper.ConvertFromOld(this);
        }





        protected override IDataSource CreateDataSource()
        {
            var lw = new WritableEMViewDataSource();
            // The data source keeps a reference back to this view.
            lw.View = this;
            return lw;
        }

        protected override bool IsReadForCreate()
        {
            // The view can only be created once a configuration exists.
            return Properties != null;
        }

        protected override void DoRecreateView()
        {
            // Calculated columns that were added directly to the data source are first written
            // into the configuration. This way the updater recreates them instead of leaving them
            // out.
            UpdateExternalAddedCalculatedColumns();

            DynamicBasisdatenViewUpdater updater = new DynamicBasisdatenViewUpdater(Properties, Document);
            updater.RebuildView(this);
        }

        protected override DataSourceToViewBinder CreateSourceItemBinding(SourceItem si)
        {
            // Only the source whose name equals CreatedForStructureName gets the normal binding.
            // Every other source item, including a null one, gets the weak binder.
            if (Properties != null && si != null && si.DataSourceName == Properties.CreatedForStructureName)
            {
                return base.CreateSourceItemBinding(si);
            }
            else
            {
                return new DataSourceToDynamicBasisdatenViewWeakBinder();
            }
        }

        [BoundProperty(nameof(BindFrom), BindingType.Weak)]
        [BoundProperty(nameof(BindTo), BindingType.Weak)]
        class DataSourceToDynamicBasisdatenViewWeakBinder : DataSourceToViewBinder
        {
            public override bool Deleted
            {
                get => base.Deleted;
                set
                {
                    // Only a real change of the Deleted state triggers anything. Setting the same
                    // value again only reaches the base setter.
                    var changed = !(Deleted == value);
                    base.Deleted = value;
                    if (changed)
                    {
                        if (Document != null && !Document.IsDisposed)
                        {
                            // The view is found by its BindTo name. The rebuild is skipped if the
                            // view is deleted or already recreating, which avoids starting a
                            // rebuild inside a rebuild.
                            if(Document.FindNamedObject(BindTo) is DynamicBasisdatenView view && !view.IsNullOrDeleted() && !view.IsRecreating)
                            {
                                view.RecreateDelayed();
                            }
                        }
                    }
                }
            }
        }

        public override void ReadXml(XmlReader reader)
        {
            var h = new LTXmlReaderHelper(reader);
            // If the attribute is missing, the current field value is kept.
            m_bMustConvert = h.GetAttribute("MustConvert", m_bMustConvert);
            h.ReadElements(base.ReadXml);
            // Files whose base content sets the Integral mode are rejected with FileLoadException.
            if (ViewMode == ViewMode.Integral)
                throw new FileLoadException();

            // The configuration is read with no clone and no rebuild. The deserialized object is
            // stored directly, and no rebuild is requested while loading.
            SetProperties((BasisdatenViewFactoryProperties)h.Read("Properties", Properties), false, false);
        }

        public override void WriteXml(XmlWriter writer)
        {
            // Live caption, converter and editor changes, removed entries and new expression
            // columns are written into the configuration first, so that the saved file contains
            // them.
            UpdateExternalModifiedCalculatedColumns();
            var h = new LTXmlWriterHelper(writer);
            h.WriteBaseClass(base.WriteXml);
            // Written after the base content, the same order in which ReadXml reads it.
            h.Write("Properties", Properties);
        }

        protected override IImage InternalGetIcon(IconProviderArgs args)
        {
            return XamlImageCache.Instance.GetBitmap("Tabelle_Distrikte_Xaml",
            DynamicBasisdatenView_Resources.Tabelle_Distrikte_Xaml, args.Size, args.BackColor);
        }

        /// <summary>
        /// A new entry is added for each non-deleted expression column that has no entry of the
        /// same name. Entries that already exist are not changed here.
        /// </summary>
        private void UpdateExternalAddedCalculatedColumns()
        {
            var ds = ViewItem?.GetIDataSource();
            if (ds == null || Properties == null || m_nSuspendUpdateExternalAddedCalculatedColumns > 0)
                return;

            var calcdColumns = ds.Columns.OfType<ExpressionColumnBase>().Where(cc => !cc.Deleted);
            foreach (var cc in calcdColumns)
            {
                // Matches by Name. If names are duplicated, the first match wins.
                var bsp = Properties.BerechneteSpalten.Where(_bsp => _bsp.Name == cc.Name).FirstOrDefault();
                if (bsp == null)
                {
                    BasisdatenViewFactoryProperties.BerechneteSpalteColumnProperty p = new();

                    p.Caption = cc.Caption;
                    p.SetExpression(cc.Expression);
                    p.DataType = cc.DataType;
                    p.TypeConverter = cc.TypeConverter.CloneIfClonable();
                    p.TypeEditor = cc.TypeEditor.CloneIfClonable();
                    p.ExtendedProperties = cc.ExtendedProperties.CloneTyped();

                    Properties.BerechneteSpalten.Add(p);
                }
            }

        }

        private void UpdateExternalModifiedCalculatedColumns()
        {
            if (Properties == null || ViewItem?.GetIDataSource() == null)
                return;
            Dictionary<string, Column> cols = new();
            HashSet<ExpressionColumn> materialCalcCols = new();
            // Each live column is indexed by name, and a later column with a duplicate name
            // overwrites an earlier one. Only ExpressionColumn instances, not every
            // ExpressionColumnBase, are collected as candidates for new entries.
            if (ViewItem?.GetIDataSource() != null)
            {
                foreach (Column col in ViewItem.GetIDataSource().Columns)
                {
                    if (col.Deleted)
                        continue;

                    cols[col.Name] = col;
                    if (col is ExpressionColumn ec)
                        materialCalcCols.Add(ec);
                }
            }
            // Check whether existing spalten still exist and update if caption/Expression differ
            List<BasisdatenViewFactoryProperties.BerechneteSpalteColumnProperty> delSpalten = new();
            // An entry whose column no longer exists is removed after the loop. Otherwise it takes
            // the caption, converter and editor from the live column.
            foreach (BasisdatenViewFactoryProperties.BerechneteSpalteColumnProperty bsp in Properties.BerechneteSpalten)
            {
                if(!cols.TryGetValue(bsp.Name, out var col))
                {
                    // we do not delete here, because we are iterating
                    delSpalten.Add(bsp);
                }
                else
                {
                    if (col.Caption != bsp.Caption)
                        bsp.Caption = col.Caption;
                    // A null converter or editor on the live column never clears the value stored
                    // in the entry.
                    if (col.TypeConverter != bsp.TypeConverter && col.TypeConverter != null)
                        bsp.TypeConverter = col.TypeConverter.CloneIfClonable();
                    if (col.TypeEditor != bsp.TypeEditor && col.TypeEditor != null)
                        bsp.TypeEditor = col.TypeEditor.CloneIfClonable();
                }
            }
            foreach (var d in delSpalten)
            {
                Properties.BerechneteSpalten.Remove(d);
            }

            // Add new Columns
            foreach (var calcCol in materialCalcCols)
            {

                // A live expression column without an entry is added through a ColumnDefinition
                // that references the column itself. The assertion expects these to be iteration
                // columns. Here the converter and editor are copied as references, without
                // CloneIfClonable.
                var bsp = Properties.BerechneteSpalten.Where(_p => _p.Name == calcCol.Name).FirstOrDefault();
                if (bsp == null)
                {
                    TraceHelper.Assert(calcCol.ExpressionName == "IterationColumnExpression");
                    ColumnDefinition d = new ColumnDefinition();
                    d.Column = calcCol;
                    d.Caption = calcCol.Caption;
                    d.DataType = calcCol.DataType;
                    d.Expression = calcCol.Expression;
                    d.ExtendedProperties = calcCol.ExtendedProperties.CloneTyped();
                    d.IsExpressionColumn = true;
                    d.Name = calcCol.Name;
                    d.TypeConverter = calcCol.TypeConverter;
                    d.TypeEditor = calcCol.TypeEditor;
                    var cp = new BasisdatenViewFactoryProperties.BerechneteSpalteColumnProperty(d);
                    Properties.BerechneteSpalten.Add(cp);
                }
            }



        }

        /// <summary>
        /// This builds a map from each column's innermost column to its outer caption, for every
        /// column whose captions differ. Example: an outer caption "Einwohner gesamt" over an inner
        /// caption "EW" gives renamed[inner] = "Einwohner gesamt". Sachdaten column properties
        /// without an explicit caption then take that caption.
        /// </summary>
        private void UpdateRenamedColumns()
        {
            Dictionary<Column, string> renamed = new Dictionary<Column, string>();
            if (ViewItem != null && ViewItem.GetIDataSource() != null)
            {
                foreach (Column c in ViewItem.GetIDataSource().Columns)
                {
                    if (c.InnerMostColumn != null && (c.Caption != c.InnerMostColumnCaption))
                    {
                        renamed[c.InnerMostColumn] = c.Caption;
                    }
                }
            }
            // Properties is not checked for null here. EditAsync, the only caller shown, checks it
            // first.
            foreach (BasisdatenViewFactoryProperties.SachdatenProperties sd in Properties.Sachdaten)
            {
                ILTComponent data = sd.GetSachdatenTable(Document);
                IDataSource ds = data.ToDataSource();
                // Sources that cannot be turned into a data source are skipped.
                if (ds != null)
                {
                    foreach (var cc in sd.ColumnProperties)
                    {
                        // Explicit captions that are already set are never overwritten.
                        if (string.IsNullOrEmpty(cc.ExplicitCaption))
                        {
                            var c = ds.Columns[cc.BaseColumnName];
                            // The lookup uses the column object returned by the source. It only
                            // matches when that is the same key object stored from
                            // InnerMostColumn.
                            if (c != null)
                                if (renamed.TryGetValue(c, out string newCaption))
                                {
                                    cc.ExplicitCaption = newCaption;
                                }
                        }
                    }
                }
            }
        }


        public override Task<DialogResult> EditAsync(global::BriveVik.Easymap.App.Doc.EMDocument document, IWin32Window wndParent)
        {
            if (Properties == null)
            {
                MessageBox.Show(DynamicBasisdatenView_Resources.ErrErstelltMitPrereleaseVersion);
                return Task.FromResult(DialogResult.Cancel);

            }
            // Collects the current columns for the dialog. The collection is cleared again only
            // after a successful edit.
            Properties.Umbenennungen = new ColumnCaptionRenamings();
            if (ViewItem != null && ViewItem.GetIDataSource() != null)
            {
                foreach (Column col in ViewItem.GetIDataSource().Columns)
                {
                    Properties.Umbenennungen.AddColumn(col);
                }
            }
            // Renamed columns are synced first, then modified calculated columns, then added ones,
            // so the dialog starts from the live state.
            UpdateRenamedColumns();
            UpdateExternalModifiedCalculatedColumns();
            UpdateExternalAddedCalculatedColumns();
            Properties.TableCaption = Caption;
            DialogResult res = DialogResult.Cancel;
            // SetProperties with clone set to true replaces m_properties with a copy. As a result,
            // oldSettings stays the unchanged configuration from before the dialog.
            var oldSettings = Properties;
            bool bRestoreOriginalConfiguration = false;
            // While the dialog loop rebuilds the view, no live columns are added back into the
            // configuration the dialog produced.
            m_nSuspendUpdateExternalAddedCalculatedColumns++;
            var dlg = new DlgEditDynamicBasisdatenView(Caption, Document, Properties, Document.DataSources.RelevantDataSources().ExcludeSelf(Document, this));
            try
            {
                // The same dialog instance is shown again after each failed rebuild. The loop ends
                // only on cancel, which returns, or on a rebuild without an exception, which
                // breaks.
                do
                {
                    res = dlg.ShowDialog(wndParent);
                    if (res != DialogResult.OK)
                    {
                        // The old configuration is restored and rebuilt only if an earlier attempt
                        // in this loop failed. A plain cancel changes nothing.
                        if (bRestoreOriginalConfiguration)
                        {
                            SetProperties(oldSettings, false, true);
                            RecreateSelfUpdatingView();
                        }
                        return Task.FromResult(res);
                    }
                    // Cloning keeps the dialog's object separate from the view's configuration
                    // while the dialog can be shown again.
                    SetProperties(dlg.Properties, false, true);
                    using (new PleaseWait(Document.Form))
                    {
                        try
                        {
                            RecreateSelfUpdatingView();
                            // Any exception from the rebuild or from GetList is caught below and
                            // leads back to the dialog.
                            var list = GetList();
                            break;
                        }
                        catch (Exception ex)
                        {
                            bRestoreOriginalConfiguration = true;
                            TraceHelper.DisplayError(Document.Form.ToIWindow(), ex);
                        }
                    }
                } while (true);


            }
            finally
            {
                // This runs both on the cancel return and after the break, so the suspension
                // counter is always lowered again.
                dlg.Dispose();
                m_nSuspendUpdateExternalAddedCalculatedColumns--;
            }

            Properties.Umbenennungen = null;
            var sText = string.Format(DynamicBasisdatenView_Resources.EigenschaftenGeaendert, Caption);
            // Renaming the source and changing the configuration are grouped as one undo step.
            Document.UndoManager.BeginContainer(sText, null);
            try
            {
                Document.RecaptionDataSource(this, Properties.TableCaption);
                // The undo entry stores the configuration from before the dialog and the one now
                // in use.
                Document.UndoManager.AddUndo(sText, new PropertyChangeUndo(this, nameof(Properties), oldSettings, this.Properties));
            }
            finally
            {
                Document.UndoManager.EndContainer();
            }
            return Task.FromResult(res);
        }

        void IRequestCopyNotification.OnMadeCopy(RequestCopyNotificationArgs a)
        {
            (Properties as IRequestCopyNotification)?.OnMadeCopy(a);
        }
    }
}
