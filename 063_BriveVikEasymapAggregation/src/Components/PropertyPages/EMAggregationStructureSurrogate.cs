/*
 * Property-grid surrogate for an aggregation structure's settings, with a variant for location
 * structures. The constructor caches the hierarchical key length and fills three statistic
 * counters, either at once or later at idle priority, and raises PropertyChanged when the counters
 * are ready. The key type and key length setters check the relevant command and may ask the user,
 * but they only store pending values. Commit then applies the key type, runs the base commit and
 * applies the key length, in that order. Names and the formatted-key flag are written straight to
 * the structure as soon as they are edited.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.UIElements;
using BriveVik.Common.Winforms;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Winforms;
using BriveVik.Drawing;
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Easymap.Aggregation.References;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Aggregation.UI;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Components.PropertyPages
{
    /// <summary>
    /// This is a container for data to allow editing it in the properties window.
    /// </summary>
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    public class EMAggregationStructureSurrogate : EMAggregationStructureSurrogateBase, INotifyPropertyChanged
    {
        static EMAggregationStructureSurrogate()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(EMAggregationStructureSurrogate));
        }

        /// <summary>
        /// Makes the grid show the two resource captions passed to BoolTypeConverter instead of the
        /// words true and false for the key type.
        /// </summary>
        public class IsHierarchischTypeConverter : BoolTypeConverter
        {
            public IsHierarchischTypeConverter() : base(PropertyPages_Resources.HierarchischerSchluessel, PropertyPages_Resources.FreiVergebenerSchluessel) { }
        }


        //* member variables

        int m_nInformationalHierarchicalKeyLen;

        /// <summary>
        /// These counters stay null until CalcStatistikVars runs. When the calculation is deferred,
        /// the grid shows empty statistic cells until the PropertyChanged notifications arrive.
        /// </summary>
        int? m_nStatAggregatCount;
        int? m_nStatUnassignedBausteine;
        int? m_nStatAssignedBausteine;

        public EMAggregationStructureSurrogate(EMAggregationStructureComponent struktur, bool allowDelayedStatistik)
            : base(struktur, allowDelayedStatistik)
        {
            // The key length is a pending copy: Schluessellaenge edits only this field, and the
            // structure changes only when ApplySchluessellaenge runs during Commit.
            m_nInformationalHierarchicalKeyLen = m_struktur.InformationalHierarchicalKeyLen;

            // If allowDelayedStatistik is false, the counting runs inside the constructor. If it
            // is true, it is queued at DefaultIdle priority so construction returns without
            // counting.
            if (!allowDelayedStatistik)
            {
                CalcStatistikVars();
            }
            else
            {
                Deferrer.EnqueueDeferredAction(CalcStatistikVars, Deferrer.Priority.DefaultIdle);
            }
        }

        [CategoryRes(typeof(PropertyPages_Resources), "Bezeichnung", Order = 6)]
        [LTPropertyRes("EinGebiet", Order = 11)]
        public override string NameSingular
        {
            get => m_struktur.GetEntityName(Maps.Providers.EntityNameArgs.Singular);
            // A null or empty value is ignored, so the grid cannot clear the singular name. The
            // locations variant below passes any value through.
            set { if (!string.IsNullOrEmpty(value)) m_struktur.SetEntityName(Maps.Providers.EntityNameArgs.Singular, value); }
        }

        [CategoryRes(typeof(PropertyPages_Resources), "Bezeichnung", Order = 6)]
        [LTPropertyRes("MehrereGebiete", Order = 12)]
        public override string NamePlural
        {
            get => m_struktur.GetEntityName(Maps.Providers.EntityNameArgs.Plural);
            set { if (!string.IsNullOrEmpty(value)) m_struktur.SetEntityName(Maps.Providers.EntityNameArgs.Plural, value); }
        }

        [CategoryRes(typeof(PropertyPages_Resources), "Struktur", Order = 5)]
        [LTPropertyRes("Bausteinebene", Order = 10)]
        public override string BaseTable
        {
            // The caption comes from the structural UI descriptor's description of the base layer.
            // There is no setter, so the grid shows the value read-only.
            get { TypeDescription desc = BriveVik.Maps.Aggregation.UI.UITypeDescriptor.StructuralUIDescriptor.Default.GetTypeDescription(m_struktur.BaseLayer, null, default(BriveVik.Drawing.Size), false);
                return desc.Caption;
            }
        }


        #region Schluesselsystematik

        /// <summary>
        /// Used as the Condition of PropIsKeyHierarchisch. It builds the key-type command for the
        /// opposite of the pending value, updates it, and returns 1 when the command is enabled and
        /// 2 otherwise.
        /// </summary>
        private int ShowPropIsKeyHierarchisch
        {
            get
            {
                CommandSchluesseltypAendern cmd = new(m_struktur, Document) { NewIsHierarchisch = !m_bIsKeyHierarchisch };
                cmd.Update(null);
                if (cmd.Enabled) return 1;
                else return 2;
            }
        }

        [CategoryRes(typeof(PropertyPages_Resources), "Schluesselsystematik", Order = 4)]
        [LTPropertyRes("Zuordnung", Order = 10, Condition = "ShowPropIsKeyHierarchisch")]
        [TypeConverter(typeof(IsHierarchischTypeConverter))]
        [RedundantProperty]
        [ShowsUI]
        [RefreshProperties(RefreshProperties.All)]
        public bool PropIsKeyHierarchisch
        {
            get { return IsKeyHierarchisch; }
            // The incoming value is not read; any edit toggles the pending key type. The command
            // is checked first, then the user is asked through AskShouldExecute. Only after
            // confirmation does the pending field flip. The structure is not changed until Commit.
            set
            {
                CommandSchluesseltypAendern cmd = new(m_struktur, Document) { NewIsHierarchisch = !IsKeyHierarchisch };
                if (!cmd.Enabled) return;
                if (!cmd.AskShouldExecute(Document.MainForm)) return;
                m_bIsKeyHierarchisch = !IsKeyHierarchisch;
                RaisePropertyChanged(nameof(PropIsKeyHierarchisch));
            }
        }
        /// <summary>
        /// Runs from Commit. Nothing happens when the pending key type already equals the
        /// structure's. Otherwise the command is updated and, if enabled, executed for the pending
        /// value.
        /// </summary>
        private void ApplyPropIsKeyHierarchisch(IExecutionContext executionContext)
        {
            if (IsKeyHierarchisch == m_struktur.IsKeyHierarchisch) return; // no change, nothing to do

            CommandSchluesseltypAendern cmd = new(m_struktur, Document) { NewIsHierarchisch = IsKeyHierarchisch };
            cmd.Update(null);
            if (!cmd.Enabled) return;
            cmd.ExecuteAsync(executionContext).AssertCompleted();
            RaisePropertyChanged(nameof(PropIsKeyHierarchisch));
        }

        [CategoryRes(typeof(PropertyPages_Resources), "Schluesselsystematik", Order = 4)]
        [LTPropertyRes("Schluessellaenge", Condition = "IsKeyHierarchisch", Order = 11)]
        [RefreshProperties(RefreshProperties.All)]
        [RedundantProperty]
        [ShowsUI]
        public int Schluessellaenge
        {
            get { return m_nInformationalHierarchicalKeyLen; }
            // The command is looked up by its DefaultName; if the structure has none, the edit is
            // dropped. If CheckExecutionAllowed refuses, any status message is shown and the
            // pending length keeps its old value. Otherwise only the pending field is set.
            set
            {
                if (m_struktur.Commands[CommandHierarchischeSchluessellaengeAendern.DefaultName] is not CommandHierarchischeSchluessellaengeAendern cmd)
                    return;

                cmd.NewKeyLen = value;

                string statusMessage = null;
                if (!cmd.CheckExecutionAllowed(ref statusMessage))
                {
                    if (statusMessage != null)
                        MessageBox.Show(statusMessage);

                    return;
                }

                m_nInformationalHierarchicalKeyLen = value;
            }
        }
        /// <summary>
        /// Uses the same command as the setter. NewKeyLen is set again from the pending field
        /// because the setter's value may have been changed by later edits. The command runs only
        /// if it is enabled after Update.
        /// </summary>
        private void ApplySchluessellaenge(IExecutionContext executionContext)
        {
            if (!(m_struktur.Commands[CommandHierarchischeSchluessellaengeAendern.DefaultName] is CommandHierarchischeSchluessellaengeAendern cmd))
                return;

            cmd.NewKeyLen = m_nInformationalHierarchicalKeyLen;

            cmd.Update(null);
            if (!cmd.Enabled) return;
            cmd.ExecuteAsync(executionContext).AssertCompleted();
            m_nInformationalHierarchicalKeyLen = m_struktur.InformationalHierarchicalKeyLen; // if the command somehow modified the input...
        }


        /// <summary>
        /// Shows the own-share length only for a hierarchical key with a document, and only when
        /// StructuralTree.KeineStandorte leaves at least one layer from GetDirectDependentLayers.
        /// </summary>
        private bool ShowSchluessellaengeEigenanteil
        {
            get
            {
                return IsKeyHierarchisch && Document != null
                    && StructuralTree.KeineStandorte(StructuralTree.GetDirectDependentLayers(m_struktur, Document.AggregationStructureManager.Strukturen)).Count() > 0;
            }
        }

        [CategoryRes(typeof(PropertyPages_Resources), "Schluesselsystematik", Order = 4)]
        [LTPropertyRes("Schluessellaenge_Eigenanteil", Condition = "ShowSchluessellaengeEigenanteil", Order = 12)]
        [RefreshProperties(RefreshProperties.All)]
        [RedundantProperty]
        public int SchluessellaengeEigenanteil
        {
            // The own share is the pending length minus the key length of the first such layer
            // that is an EMAggregationStructureComponent. For example, 5 minus 3 gives 2. With no
            // such layer it equals the full length, and without a document it is -1.
            get
            {
                if (Document == null) return -1;
                if (StructuralTree.KeineStandorte(StructuralTree.GetDirectDependentLayers(m_struktur, Document.AggregationStructureManager.Strukturen)).FirstOrDefault()
                    is not EMAggregationStructureComponent neighbor) return Schluessellaenge;
                var neighborLen = neighbor.InformationalHierarchicalKeyLen;
                return (Schluessellaenge - neighborLen);
            }
            // Inverse of the getter: with a layer of length 3, entering 2 sets Schluessellaenge to
            // 5. This goes through that setter, so the same command check and message apply.
            set
            {
                if (Document == null) return;
                if (StructuralTree.KeineStandorte(StructuralTree.GetDirectDependentLayers(m_struktur, Document.AggregationStructureManager.Strukturen)).FirstOrDefault()
                    is not EMAggregationStructureComponent neighbor)
                {
                    Schluessellaenge = value;
                    return;
                }
                var neighborLen = neighbor.InformationalHierarchicalKeyLen;
                Schluessellaenge = (value + neighborLen);
            }
        }

        [CategoryRes(typeof(PropertyPages_Resources), "Schluesselsystematik", Order = 4)]
        [LTPropertyRes("FormatierteGebietsnummernAnzeigen", Condition = "IsKeyHierarchisch", Order = 13)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool DisplayHierarchFormattedKeys
        {
            // Unlike the key type and key length, this flag is written to the structure
            // immediately rather than at Commit.
            get { return m_struktur.DisplayHierarchFormattedKeys; }
            set { m_struktur.DisplayHierarchFormattedKeys = value; }
        }

        #endregion


        #region "Aenderbar

        [CategoryRes(typeof(PropertyPages_Resources), "Aenderbar", Order = 2)]
        [LTPropertyRes("DistriktdatenAenderbar", Order = 13)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool CanModifyDistriktdaten
        {
            // Reads the district property store as a DataSourceBasedDistrictDataProvider and asks
            // whether its Standard metadata category can be modified.
            get { DataSourceBasedDistrictDataProvider dataProv = m_struktur.DistrictPropertyStore as DataSourceBasedDistrictDataProvider;
                return dataProv.CanModify(DistrictMetadataCategories.Standard); }
        }

        [CategoryRes(typeof(PropertyPages_Resources), "Aenderbar", Order = 2)]
        [LTPropertyRes("ZuordnungAenderbar", Order = 11)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool CanModifyRef
        {
            // True only when the reference implements IWritableReference and reports that it can
            // be modified. Any other reference gives false.
            get { return m_struktur.Reference is IWritableReference reference && reference.CanModifyReference; }
        }

        #endregion "Aenderbar


        #region Statistik

        [CategoryRes(typeof(PropertyPages_Resources), "Statistik", Order = 1)]
        [LTPropertyRes("AnzahlDistrikte", Order = 11)]
        [ReadOnly(true)]
        public int? StatAggregatCount
        {
            get { return m_nStatAggregatCount; }
            set { m_nStatAggregatCount = value; }
        }

        [CategoryRes(typeof(PropertyPages_Resources), "Statistik", Order = 1)]
        [LTPropertyRes("NichtZugeordneteBausteine", Order = 12)]
        [ReadOnly(true)]
        public int? StatUnassignedBausteine
        {
            get { return m_nStatUnassignedBausteine; }
            set { m_nStatUnassignedBausteine = value; }
        }

        [CategoryRes(typeof(PropertyPages_Resources), "Statistik", Order = 1)]
        [LTPropertyRes("ZugeordneteBausteine", Order = 13)]
        [ReadOnly(true)]
        public int? StatAssignedBausteine
        {
            get { return m_nStatAssignedBausteine; }
            set { m_nStatAssignedBausteine = value; }
        }

        #endregion


        #region Methoden

        private void CalcStatistikVars()
        {
            using (new PleaseWait())
            {
                // Counts by enumeration: every stored key of the district property store is
                // walked, and so are the base-area keys that GetBaseAreaKeysIn returns for
                // DBNull.Value.
                StatAggregatCount = m_struktur.DistrictPropertyStore.StoredKeys.Cast<object>().Count();

                StatUnassignedBausteine = AggregationStructure.GetBaseAreaKeysIn(m_struktur, DBNull.Value, AggregationStructure.CheckAreaInFlags.UseAttachTestParents).Cast<object>().Count();

                // Assigned is all base-layer elements minus unassigned. For example, 120 elements
                // with 20 unassigned gives 100.
                var cntAll = (int)m_struktur.BaseLayer.Elements.Count;
                var unass = StatUnassignedBausteine;
                StatAssignedBausteine = unass == null ? null : cntAll - unass;
                
                // All three notifications are raised so that a grid opened before deferred
                // counting finished refreshes its statistic cells.
                RaisePropertyChanged(nameof(StatAggregatCount));
                RaisePropertyChanged(nameof(StatUnassignedBausteine));
                RaisePropertyChanged(nameof(StatAssignedBausteine));
            }
        }

        /// <summary>
        /// The key type is applied before the base commit and the key length after it, so the
        /// length command's Update and Enabled check see the structure in its new state. The result
        /// is the base commit's alone; the two Apply steps do not change it.
        /// </summary>
        public override bool Commit()
        {
            ApplyPropIsKeyHierarchisch(null);
            bool result = base.Commit();
            ApplySchluessellaenge(null);

            return result;
        }

        #endregion


        // Implement INotifyPropertyChanged interface
        public event PropertyChangedEventHandler PropertyChanged;

        // Raise the event with the appropriate name
        void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventArgs e = new(propertyName);
            // make a copy to use it atomically
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
                handler(this, e);
        }
    }

    /// <summary>
    /// Surrogate for location structures. It has only names and the base-layer caption, with no key
    /// or statistic properties; allowDelayedStatistik is passed on to the base only.
    /// </summary>
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    public class EMAggregationStructureLocationsSurrogate : EMAggregationStructureSurrogateBase
    {
        static EMAggregationStructureLocationsSurrogate()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(EMAggregationStructureSurrogate));
        }


        public EMAggregationStructureLocationsSurrogate(EMAggregationStructureComponent struktur, bool allowDelayedStatistik)
            : base(struktur, allowDelayedStatistik) { }

        [CategoryRes(typeof(PropertyPages_Resources), "Bezeichnung", Order = 5)]
        [LTPropertyRes("EinStandort", Order = 11)]
        public override string NameSingular { get => m_struktur.GetEntityName(Maps.Providers.EntityNameArgs.Singular); set => m_struktur.SetEntityName(Maps.Providers.EntityNameArgs.Singular, value); }

        [CategoryRes(typeof(PropertyPages_Resources), "Bezeichnung", Order = 5)]
        [LTPropertyRes("MehrereStandorte", Order = 12)]
        public override string NamePlural { get => m_struktur.GetEntityName(Maps.Providers.EntityNameArgs.Plural); set => m_struktur.SetEntityName(Maps.Providers.EntityNameArgs.Plural, value); }

        [CategoryRes(typeof(PropertyPages_Resources), "Struktur", Order = 4)]
        [LTPropertyRes("Distriktebene", Order = 10)]
        public override string BaseTable { get { TypeDescription desc = BriveVik.Maps.Aggregation.UI.UITypeDescriptor.StructuralUIDescriptor.Default.GetTypeDescription(m_struktur.BaseLayer, null, default(BriveVik.Drawing.Size), false);
                return desc.Caption;
            }
        }
    }
}
