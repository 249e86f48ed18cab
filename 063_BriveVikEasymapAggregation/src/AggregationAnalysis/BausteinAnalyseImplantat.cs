/*
 * Connects a map-based analysis to a base-layer calculation held in Berechnung. It pushes the
 * analysis's data source, key column and first data column into the calculation, and builds the
 * aggregated table as one key column plus one value column per data column. Swapping the
 * calculation moves a property-changed subscription, so a new distance provider triggers a license
 * check and, when licensed, a one-time credit booking. It also gathers binding descriptors, extra
 * result columns, errors and external resources from the calculation. It stores the calculation,
 * the credit flag and the classification handler as XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Maps.Aggregation.Calculations;
using BriveVik.Maps.Aggregation.Calculations.DistanceCalculation;
using BriveVik.Maps.Aggregation.Calculations.Internal;
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Common.Xml;
using BriveVik.Common.Help;
using BriveVik.Common.Interfaces;
using BriveVik.Common.UIElements;
using BriveVik.Common.Graphics;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Maps.Analysis.Bindings;
using BriveVik.Maps.Analysis.Data.ResultTables.TypeConverters;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Common.Data;
using BriveVik.Easymap.Aggregation.AggregationAnalysis.Editors;
using BriveVik.Easymap.Aggregation.AggregationAnalysis.BindingDescriptors;

using BriveVik.Data.Common;
using System.ComponentModel;
using BriveVik.Common;
using BriveVik.Common.Logging;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.FormatSettings;
using BriveVik.Classify;
using BriveVik.Common.Collections;
using BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal.Metrics;
using System.Windows.Forms;

namespace BriveVik.Easymap.Aggregation.AggregationAnalysis
{		
	/// <summary>
	/// Each public member reads from Analyse and Berechnung, so both must be assigned before the
	/// table, binding and result-column methods are called.
	/// </summary>
	public class BausteinAnalyseImplantat : IXmlSerializable, IErrorState, IExternalResourceDependent
	{
        /// <summary>
        /// Column name that AddCustomResultColumns looks up and, if absent, creates for the
        /// original data values.
        /// </summary>
        public static string OrgWertColumnName = "Org_Wert";

        /// <summary>
        /// Column name that AddCustomResultColumns looks up and, if absent, creates for the
        /// assignment column.
        /// </summary>
        public static string AggColumnName = "_Zuordnung__";

        /// <summary>
        /// Leaves Analyse and Berechnung null; ReadXml fills Berechnung but not Analyse, so Analyse
        /// must be set before the table or binding methods run.
        /// </summary>
        public BausteinAnalyseImplantat()
        {
        }
		public BausteinAnalyseImplantat(MapBasedAnalysis analyse)
		{
            // Going through the property subscribes the change handlers.
            Analyse = analyse;
            // No calculation exists yet at this point, so TypeDescription falls back to the
            // Distriktanalyse resource text.
            Analyse.Caption = TypeDescription;
        }
        private MapBasedAnalysis m_analyse;    //  bausteingesteuert

        public MapBasedAnalysis Analyse
        {
            get { return m_analyse; }
            set
            {
                // Unsubscribes from the old analysis first, so a replaced analysis no longer calls
                // back into this object.
                if(m_analyse != null)
                {
                    m_analyse.Changed -= m_analyse_Changed;
                    m_analyse.ChangedWhileEditing -= m_analyse_Changed;
                }
                m_analyse = value;
                if (m_analyse != null)
                {
                    // The same handler serves both normal changes and changes made while editing.
                    m_analyse.Changed += m_analyse_Changed;
                    m_analyse.ChangedWhileEditing += m_analyse_Changed;
                }
            }
        }
        private void m_analyse_Changed(object sender, LTComponentChangedEventArgs e)
        {
            // Only analysis events carry a change type; other component events are ignored.
            var ae = e as AnalysisEventArgs;
            if (ae == null) return;

            // nur Klassifizierungsinfos?
            if ((ae.ChangeType & AnalysisChangeType.DisplayChanged) == 0) return;

            // The classification is searched for the Schritte feature with exact matching; if any
            // link in the provider chain is null, the event is dropped silently.
            var kValProvider = Analyse as IKlassifizierteAnalyseImplementationProvider;
            var klass = kValProvider?.AnalysisImplementation?.GetKlassifizierungByEditedFeature(EditedFeature.Schritte, EditedFeatureMatchMode.Exact);
            if (klass == null) return;

            // The handler is optional; without one, classification changes are not forwarded.
            if (KlassifizierungChangedHandler == null) return;
            KlassifizierungChangedHandler.HandleKlassifizierungChanged(klass);
        }

        /// <summary>
        /// Refresh callback that AttachBerechnung and HandleAggregatesPropertyDescriptorChanged
        /// invoke; when null, no refresh happens.
        /// </summary>
        public Action AnalyseUpdateTables { get; set; }

        public string TypeDescription
        {
            get
            {
               // A calculation that describes itself provides the caption; otherwise the default
               // resource text is used.
               var meta = Berechnung as IEditingMetaDescription;
               return meta != null ? meta.ObjectDescription : AggregationAnalysis_Resources.Distriktanalyse;
            }
        }

        public IIconProvider GetTypeIconProvider()
        {
            return Berechnung as IIconProvider;
        }
		public IBaseLayerCalculation Berechnung
		{
			get	{	return	m_berechnung;	}
			set	
			{
                // Assigning the same or a null calculation does nothing, so this setter cannot
                // clear the calculation.
                if (m_berechnung == value) return;
			    if (value == null) return;
				// Detaching before the swap removes the PropertyChanged subscription from the old
				// location calculation.
				DetachBerechnung();
				m_berechnung	=	value;
				AttachBerechnung();
			}
		}

	    Int32 GetDataColumnCount()
	    {
            var aImpl = (Analyse as IKlassifizierteAnalyseImplementationProvider)?.AnalysisImplementation;
            // Falls back to 2 when the analysis has no classified implementation.
            return aImpl?.Count ?? 2;
        }
        static Int32 GetBaseIndex(Int32 nColumn)
        {
            // Maps column 0 to 0 and every other column to 2; for example, 1 gives 2 and 5 gives
            // 2.
            if (nColumn == 0) return 0;
            return 2;
        }

        private static void AssertValidColumn(object dataSource, string columnName)
        {
            ColumnCollection cols = (dataSource.ToDataSource())?.Columns;
            // A null column name, or a data source without columns, counts as a missing column.
            Boolean ok = columnName != null && cols?[columnName] != null;
            TraceHelper.Assert(ok, "Spalte " + columnName + " existiert nicht in Tabelle " + (dataSource.ToDataSource())?.Caption + ".");
        }
        /// <summary>
        /// Prüft ob die entsprechende Spalte eine Pseudospalte ist, z.B. _Umkreistreffer_1_ +  _Umkreistreffer_2_ oder _MINDIST_1_
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public Boolean IsPseudoColumn(String columnName)
        {
            // Calculations that do not declare pseudo columns have none, so every name is treated
            // as a real column.
            if (!(m_berechnung is IAcceptsPseudoDataColumnNames pseudoProv)) return false;
            var pe = pseudoProv.GetPseudoDataColumnNames();
            return pe.Where(_pc => _pc.ColumnName == columnName).FirstOrDefault() != null;
        }

        public void InitAggregationTable()
        {
            // Cleared on every run, so TranslateDataCoumnNameToAggregatedColumnName returns null
            // afterwards.
            m_valueColumnName = null;

            TraceHelper.Assert(m_berechnung == null || m_berechnung is IListSource, "Berechnung null");

            // Nachdenken: wir prüfen schon im weiteren Verlauf der Methode, ob die Spalte existiert
            // hier reicht es also, wenn wir einen neuen Key der Analyse übergeben.
            IDataBoundsBaseLayerCalculation calc = m_berechnung as IDataBoundsBaseLayerCalculation;
            
            // Without a data source, a key column or a tabular calculation, the calculation is
            // unbound and the aggregated table is left as it is.
            if (Analyse == null || Analyse.DataSource == null || Analyse.GroupByColumnName == null || m_berechnung.ToDataSource() == null)
            {
                if (calc != null) calc.DataSource = null;
                return;
            }

            if (calc != null)
            {
                // The calculation receives only the first data column; any further data columns
                // exist only in the aggregated table.
                calc.DataSource = Analyse.DataSource;
                calc.KeyColumnName = Analyse.GroupByColumnName;

                // Spaltenexistenzprüfungen
                AssertValidColumn(Analyse.DataSource, Analyse.GroupByColumnName);
                if (Analyse.DataColumnNames.Count > 0)
                {
                    // Pseudo columns are produced by the calculation and are not in the source
                    // table, so they skip the existence check.
                    if(Analyse.DataColumnNames[0] != null && !IsPseudoColumn(Analyse.DataColumnNames[0]))
                    {
                        AssertValidColumn(Analyse.DataSource, Analyse.DataColumnNames[0]);
                    }
                    calc.DataColumnName = Analyse.DataColumnNames[0];
                }
            }

            // The aggregated table is rebound only when the calculation instance has changed.
            Boolean calcChanged = Analyse.AggregatedTable.InnerDataSource != m_berechnung;
            if (calcChanged)
            {
                Analyse.AggregatedTable.SetDataSource(m_berechnung);
            }

            // One key column plus one per data column; for example, 3 data columns give 4 columns:
            // Gebiet, Daten_0, Daten_1, Daten_2.
            Int32 nAggCount = Analyse.DataColumnNames.Count + 1;
            // EndInit runs in the finally block, so the table leaves init mode even when column
            // setup throws.
            Analyse.AggregatedTable.BeginInit();
            try
            {
                ColumnCollection calcCols = m_berechnung.ToDataSource().Columns;

                // Only the column count is compared; when it matches, the columns are kept, and
                // converters are refreshed only if HandleAggregatesPropertyDescriptorChanged set
                // the flag.
                if(Analyse.AggregatedTable.Columns.Count == nAggCount)
                {
                    if (_mustUpdateTypeConverters) UpdateColumnTypeConverters();
                }
                else
                {
                    Analyse.AggregatedTable.Columns.Clear();
                    AggregatedColumn ag = Analyse.AggregatedTable.AddColumn(BausteinAggregat.ClassifiedKeyColumnName, "Gebiet", Maps.Aggregation.Calculations.Internal.BausteinAggregat.ClassifiedKeyColumnIndex);
                    for (Int32 i = 0; i < nAggCount - 1; i++)
                    {
                        string sName = string.Format("Daten_{0}", i);
                        // The aggregation mode for data column i is read at index i + 1 of
                        // AgrregationModes.
                        ag = Analyse.AggregatedTable.AddColumn(BausteinAggregat.ClassifiedValueColumnName, sName, (BriveVik.Data.Common.Specialized.GroupByMode)Analyse.AgrregationModes[i + 1]);
                        var originalConverter = IConverterWrapper.ExtractConverter(Analyse.GetTypeConverter(i));
                        // The analysis's converter is cloned when possible, so the column does not
                        // share that instance.
                        ag.TypeConverter = originalConverter.CloneIfClonable();
                        TraceHelper.Assert(originalConverter is ObjectListTypeConverter);
                    }
                }
            }
            finally
            {
                Analyse.AggregatedTable.EndInit();
            }
        }

        /// <summary>
        /// The flag set here takes effect on the next InitAggregationTable run that keeps the
        /// existing columns.
        /// </summary>
        public void HandleAggregatesPropertyDescriptorChanged(PropertyDescriptor changedPropertyDescriptor)
        {
            _mustUpdateTypeConverters = true;

            if(AnalyseUpdateTables != null) AnalyseUpdateTables();
        }

        // location calc
        private void HandleDistanceProviderChanged()
        {
            // Only location calculations with a provider are checked, and once credits are booked
            // no further checks happen.
            if (!(Berechnung is BaseLayerLocationCalculation loc)) return;
            if( loc.DistanceCalculationProvider == null ) return;
            if (CreditsBilled) return;

            var licDependent	= EMMetricsRegistry.IsLicenseDependent(loc.DistanceCalculationProvider);
            // A nested call, raised when the provider is replaced below, returns here through the
            // counter.
            if (!licDependent || _inHandleDistanceProviderChanged > 0) return;		// kein Problem, alles ok

            // Blocks until the asynchronous license check has finished.
            var xxx = EMMetricsRegistry.IsLicensedAsync(loc.DistanceCalculationProvider).Result;
            if (!xxx)
            {
                // falls wir den test in der async Version machen wollen, kommt immer wieder der Test. Das ist nicht wünschenswert.
                _inHandleDistanceProviderChanged++;
                // The window is null when there is no layer control or it is not an IWin32Window.
                var win = (Analyse?.AnalyseLayer?.Control as System.Windows.Forms.IWin32Window)?.ToIWindow();
                // Assigning the replacement provider raises PropertyChanged again, which re-enters
                // this method while the counter is above zero.
                loc.DistanceCalculationProvider = EMMetricsRegistry.CheckReplaceProvider(win, Analyse, loc.DistanceCalculationProvider);
                _inHandleDistanceProviderChanged--;
            }
            else
            {
                // Credits nur verbuchen nach änderung
                CreditsBilled		=	true;
                EMMetricsRegistry.ConsumeCredits(loc.DistanceCalculationProvider, "Distriktanalyse").Wait();
            }
        }
        /// <summary>
        /// Counts active provider replacements; above zero, a nested provider-change event is
        /// ignored.
        /// </summary>
        private int _inHandleDistanceProviderChanged=0;
        /// <summary>
        /// Set by HandleAggregatesPropertyDescriptorChanged and read by InitAggregationTable.
        /// </summary>
        private Boolean _mustUpdateTypeConverters;
        private Boolean CreditsBilled { get; set; }

        /// <summary>
        /// Scans VAL columns and replaces the outer converter only when the inner converter uses
        /// the Sonderzeichen number type and the outer one is either missing or of that type with a
        /// different SonderformatType.
        /// </summary>
        private void UpdateColumnTypeConverters()
        {
            // Returns silently when the analysis or its aggregated table is missing or disposed.
            if (Analyse == null || Analyse.IsDisposed || Analyse.AggregatedTable == null || Analyse.AggregatedTable.IsDisposed) return;
            for (Int32 i = 0; i < Analyse.AggregatedTable.Columns.Count; i++)
            {
                Column c = Analyse.AggregatedTable.Columns[i];
                if (c.InnerColumnName != "VAL") continue;

                ObjectListTypeConverter typeConv = c.TypeConverter as ObjectListTypeConverter;
                FliesskommazahllFormatSetting oldf = typeConv?.InnerTypeConverter as FliesskommazahllFormatSetting;
                FliesskommazahllFormatSetting newf = c.InnerColumn?.TypeConverter as FliesskommazahllFormatSetting;

                // Any of these conditions skips only this column, so later VAL columns are still
                // examined in that pass.
                if (newf == null) continue;
                if (newf.NumberType !=  NumberType.Sonderzeichen) continue;
                if (oldf != null  && oldf.NumberType != NumberType.Sonderzeichen) continue;

                // An unchanged special format subtype needs no new converter.
                if (oldf != null && newf.SonderformatType == oldf.SonderformatType) continue;

                c.TypeConverter = new ObjectListTypeConverter(c.InnerColumn.TypeConverter.CloneIfClonable());
                // Column 0 is the key column, so aggregated column i maps to analysis converter i
                // - 1; for example, column 2 maps to SetTypeConverter(1).
                if (i > 0) Analyse.SetTypeConverter(i - 1, c.TypeConverter);
                // The result table is invalidated once per replaced converter.
                Analyse.InvalidateResultTable();
            }
        }
        private String m_valueColumnName;
        public string TranslateDataCoumnNameToAggregatedColumnName(string dataColumnName)
        {
            // The argument is ignored; the stored field is returned.
            return m_valueColumnName;
        }
        public ILTComponent BerechnungAsLtComponent { get { return m_berechnung as ILTComponent; } } //  statt Expression nur lesende Prop
		private IBaseLayerCalculation m_berechnung;
        #region Berechnung Attach/Detach
        /// <summary>
        /// Throws when the new calculation is not an ILTComponent; by then m_berechnung already
        /// holds it.
        /// </summary>
        void AttachBerechnung()
        {
            if (m_berechnung == null) return;

            if(BerechnungAsLtComponent == null) throw new ArgumentException("Berechnung muss ILTComponent implementieren.");
            if(m_berechnung is BaseLayerLocationCalculation loc) loc.PropertyChanged += BaseLayerLocationCalculation_PropertyChanged;

            // Lets the owner rebuild its tables for the new calculation.
            if(AnalyseUpdateTables != null) AnalyseUpdateTables();
        }
        void DetachBerechnung()
        {
            if (m_berechnung == null) return;
            if (m_berechnung is BaseLayerLocationCalculation loc) loc.PropertyChanged -= BaseLayerLocationCalculation_PropertyChanged;
        }
        void BaseLayerLocationCalculation_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change of the distance provider triggers the license check.
            if( e.PropertyName == nameof(BaseLayerLocationCalculation.DistanceCalculationProvider) )
            {
                HandleDistanceProviderChanged();
            }
        }
        #endregion
        #region Binding

		/// <summary>
		/// Structure and building-block descriptors are added only when those parts exist; if set,
		/// they must be ILTComponent or an exception is thrown. Analyse must be an
		/// IBausteinAggregatAnalyse, or the casts throw.
		/// </summary>
		public void AddBindingDesriptors(List<BindingDescriptor> list)
		{
            //  Bindung verlangt ComponentDefinition (Container == ComponentDefinition!)
            //  Wenn die Bindung so formuliert wird, muss es immer geklappt haben. 
            //  Falls hier Exceptions entstehen, ist besser, wenn sie geworfen werden, statt zu schweigen.
            if (this.BerechnungAsLtComponent == null) throw new System.InvalidOperationException("21093580: BerechnungAsLtComponent==null");
            if (this.Analyse == null) throw new System.InvalidOperationException("21093581: Analyse==null");

			ILTComponent	strukturAsComp	=	m_berechnung.Struktur as ILTComponent;
			if(m_berechnung.Struktur != null && strukturAsComp == null)
			{
				throw new System.Exception("m_berechnung.Struktur ist kein ILTComponent");
			}
			if(strukturAsComp != null)
			{
				list.Add(new BerechnungStrukturDescriptor((IBausteinAggregatAnalyse)Analyse, m_berechnung.Struktur));
			}
			ILTComponent bausteineAsComp	= m_berechnung.Bausteine as ILTComponent;
			if(m_berechnung.Bausteine != null && bausteineAsComp == null)
			{
				throw new System.Exception("m_berechnung.Bausteine ist kein ILTComponent");
			}
			if(bausteineAsComp != null)
			{
				list.Add(new BerechnungBausteinDescriptor((IBausteinAggregatAnalyse)Analyse, m_berechnung.Bausteine));
			}
            //  DataBinding für BAUSTEIN (Provider)
            ILTComponent providerAsComp = (m_berechnung as BaseLayerLocationCalculationWithData)?.DataSource as ILTComponent;
            // The data-source descriptor is added for every calculation with data, even when
            // providerAsComp is null.
            if(m_berechnung is BaseLayerLocationCalculationWithData)
            {
                list.Add(new BerechnungDataSourceDescriptor((IBausteinAggregatAnalyse)Analyse, providerAsComp));
            }



        }

        public LTHelpAttribute GetHelpAttribute()
        {
            // Delegates to the calculation; without one, no help attribute is returned.
            if (this.Berechnung != null)
                return LTHelpAttribute.GetHelpAttribute(this.Berechnung);
            return null;
        }

        /// <summary>
        /// True with no calculation yet or with a data-bound one.
        /// </summary>
        public Boolean DataSourceRequired => m_berechnung == null || m_berechnung is IDataBoundsBaseLayerCalculation;

        public void AddCustomResultColumns(DataSourceBase resultTable, List<Column> usedColumns)
        {
            //jetz fehlen noch die selbstdefinierten Spalten, hängen wir die dran ...
            // 1. Original Werte
            if (this.Berechnung is IDataBoundsBaseLayerCalculation calc)
            {
                // An existing column is reused only if it has this name and type; otherwise a new
                // column with the same name is added.
                if (!(resultTable.Columns[OrgWertColumnName] is BausteinOriginalValueColumn orgVals))
                {
                    orgVals = new BausteinOriginalValueColumn();
                    orgVals.Name = OrgWertColumnName;
                    orgVals.Caption = AggregationAnalysis_Resources.Originalwert;
                    resultTable.Columns.Add(orgVals);
                }
                orgVals.Berechnung = calc;
                // Both custom columns read the building-block key from result column index 1.
                orgVals.BausteinKeyColumnIndex = 1;
                orgVals.ApplyConverter();   // ist Provider gesetzt, brauchen die Daten die DisplOps basierend auf dem Provider
                // Columns reported in usedColumns are those this method keeps in the result table.
                usedColumns.Add(orgVals);
            }

            // 2. Aggregat oder so
            if (!(Berechnung is CalcVersorgungsgrad))
            {
                // Supply-degree calculations get no assignment column; every other calculation
                // does.
                if (!(resultTable.Columns[AggColumnName] is AggregatColumn aggVals))
                {
                    aggVals = new AggregatColumn();
                    aggVals.Name = AggColumnName;
                    aggVals.Caption = AggregationAnalysis_Resources.Zuordnung;
                    resultTable.Columns.Add(aggVals);
                }
                aggVals.Berechnung = Berechnung;
                aggVals.BausteinKeyColumnIndex = 1;
                aggVals.ApplyConverter(); // ist Provider gesetzt, brauchen die Daten die DisplOps basierend auf dem Provider
                usedColumns.Add(aggVals);
            }
        }
        #endregion
        //  synchronize Masks to Berechnung
        public void SyncMask()
        {
            //  setting Mask to Berechnung if it is a simple maskable and an LtMap exist
            if ((Berechnung is ISimpleMaskable berechnung) && (Analyse != null) && (Analyse.Layer != null))
            {
                // The layer mask is passed on only when just the data of visible objects counts
                // (VisibleMatched); any other mode clears the
                // calculation's mask.
                if (Analyse.DataInspectionOps == DataInspectionOps.VisibleMatched)
                    berechnung.Mask = Analyse.Layer.Mask;
                else
                    berechnung.Mask = null;
            }
        }
        public ISpecializedAnalysisEditingControllerFilters GetSpecializedObjectFilter()
        {
            // Creates a new filter object on each call.
            return new BausteinAggregatAnalyseObjectFilter(this);
        }

        public void OnAfterReadXml()
        {
            // die Reihenfolge muss dann dementsprechend die richtige sein.
            IBaseLayerCalculation calc = Analyse == null || Analyse.Items.Count == 0 ? null : Analyse.Items[0] as IBaseLayerCalculation;

            // Beim Laden dieser Analyse ist die Penner Legacy zu beachten: die Berechnung ist früher in der Bielfalt
            // Analyse.Items.[0] gelegen.
            // Um rückwärts zu Kompatibel zu sein, blasen wir die uralten Analysen auf und verstreuen die Items.[0] Berechnung
            if(calc != null)
            {
                Berechnung = calc;
                // Clears the whole Items list, not just the first entry, once the calculation has
                // moved to Berechnung.
                Analyse.Items.Clear();
            }
        }
        /// <summary>
        /// Optional; m_analyse_Changed forwards classification changes to it.
        /// </summary>
        public IKlassifizierungChangedHandler KlassifizierungChangedHandler { get; set; }

        #region IXmlSerializable Member

        public XmlSchema GetSchema()
        {
            // No schema; the layout comes from ReadXml and WriteXml.
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            var rh = new LTXmlReaderHelper(reader);
            // A missing B attribute keeps the current flag value; the attribute is read before
            // ReadElements moves on to child elements.
            CreditsBilled   = rh.GetAttribute("B", CreditsBilled);

            rh.ReadElements(null);
            // Goes through the setter, so a null result leaves the current calculation in place.
            Berechnung                  = (IBaseLayerCalculation)rh.Read("Berechnung");
            KlassifizierungChangedHandler = (IKlassifizierungChangedHandler)rh.Read("KlassifizierungChangedHandler");
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            var wh = new LTXmlWriterHelper(writer);
            wh.WriteAttributeString("B",        CreditsBilled);
            // Writing Berechnung first, then the handler, matches the read order in ReadXml.
            wh.WriteBaseClass(null);
                wh.Write("Berechnung",          (IXmlSerializable)Berechnung);
            // The handler is written only when it can serialize itself.
            if(KlassifizierungChangedHandler is IXmlSerializable ixs) wh.Write("KlassifizierungChangedHandler", ixs);
        }

        #endregion

        #region IErrorState Member
        /// <summary>
        /// Method <c>HasErrors</c>
        /// Tests if any is found
        /// </summary>
        /// <returns></returns>
        public bool HasErrors()
        {
            // Stops at the first error because GetErrors yields lazily.
            return GetErrors().Any();
        }
        /// <summary>
        /// Method <c>GetErrors</c>
        /// This Method tests the Berechnung property. If the Berechnung is null an ErrorStateItem is returned
        /// If the Berechnung is not null its errors are returned.
        /// </summary>
        /// <returns>List of ErrorStateItems</returns>
        public IEnumerable<ErrorStateItem> GetErrors()
        {
            // Without a calculation, one Stop error is reported; otherwise the calculation's own
            // errors, if it tracks any.
            if (Berechnung == null) yield return new ErrorStateItem(this, ErrorSeverity.Stop, AggregationPluginResources.ErrorBausteinAnalyseImplantat_NoCalculation);
            else if (Berechnung is IErrorState errors)
                foreach(var item in errors.GetErrors())
                    yield return item;
        }
        public static IEnumerable<ErrorStateItem> GetErrors(IAnalysis analyse, BausteinAnalyseImplantat implantat)
        {
            // Reports a missing implant as a Stop error owned by the analysis; otherwise returns
            // the implant's errors.
            if (implantat == null) yield return new ErrorStateItem(analyse, ErrorSeverity.Stop, AggregationPluginResources.ErrorBausteinAnalyseImplantat_NoCalculationObject);
            else
                foreach(var item in implantat.GetErrors())
                    yield return item;
        }

        public void SetAggregationDataErrors(MapBasedAnalysis analysis, Action setDataCoulnError)
        {
            // Applies only to data-bound calculations.
            if (!(Berechnung is IDataBoundsBaseLayerCalculation calc)) return;
            if(analysis.DataSource == null) return; //Problem halt nur bei Statistikdaten

            var cols = analysis.DataSource.ToDataSource()?.Columns;

            // A missing column collection also counts as a missing key column.
            if ((cols?[analysis.GroupByColumnName]) == null)
            {
                setDataCoulnError?.Invoke();
                return;
            }

            // The callback runs at most once, for the first missing real data column; null and
            // pseudo column names are skipped.
            for(Int32 i = 0; i < analysis.DataColumnNames.Count; i++)
            {
                if(analysis.DataColumnNames[i] != null && !IsPseudoColumn(analysis.DataColumnNames[i]) && cols[analysis.DataColumnNames[i]] == null)
                {
                    setDataCoulnError?.Invoke();
                    return;
                }
            }
        }


        #endregion

        #region ILtExternalResourceDependent Member

        public IEnumerable<IExternalResource> GetExternalResources()
        {
            // Returns a new list, empty when the calculation depends on no external resources.
            List<IExternalResource> l = new List<IExternalResource>();
            if (Berechnung is IExternalResourceDependent dep) l.AddRange(dep.GetExternalResources());

            return l;
        }

        #endregion
    }
}
