/*
 * Builds analyses for an EMDocument in three steps that callers run in order. Create makes an
 * instance of AnalysisType, either through a custom handler or through a parameterless
 * constructor. InitializeAnalysis fills the instance from AnalysisEditSettings. Insert then adds
 * it to the document's analysis manager inside one undo container. Initialization first sets the
 * caption, the layer factory and the data source. It then branches on map-based versus
 * record-based analyses to set layers, geocoders and couplings, and finally preselects data
 * columns and applies the application's default fonts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;


using BriveVik.Classify;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Utilities;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Analysen.Internal;
using BriveVik.Easymap.App.Analysen.PropertyPages;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Geocoder.AnalysisGeocoder;
using BriveVik.Easymap.App.Kopplung;
using BriveVik.Easymap.App.UndoItems;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Maps.Analysis.PropertyPages.AutomaticInitialization;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;
using BriveVik.Undo;
using BriveVik.WindowlessComponents;
using PropertyPageHelper = BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageHelper;

namespace BriveVik.Easymap.App.Analysen.Factory
{
	public class AnalyseFactory
	{
		/// <summary>
		/// These layer types go to the editor navigator for every analysis that is not a
		/// MapBasedAnalysis. Map-based analyses supply their own RequiredLayerTypes instead.
		/// </summary>
		private static Type[] DefaultRequiredLayerTypes = new Type[] { typeof(ILogicalAreaLayer), typeof(ILogicalPointLayer) };

		public AnalyseFactory()
		{
		}

		public AnalyseFactory(EMDocument document)
		{
			Document = document;
		}

		/// <summary>
		/// InitializeAnalysis and Insert dereference this property, so it must be set before either
		/// is called. Create only uses it for the parent window of its error dialog.
		/// </summary>
		public EMDocument Document { get; set; }

		public Type AnalysisType { get; set; }

		/// <summary>
		/// Invoked on every instance Create returns, before it is handed back. Initialization from
		/// settings is a separate, later step.
		/// </summary>
		public ImmediateAnalysisInitializeDelegate ImmediateAnalysisInitialize { get; set; }

		/// <summary>
		/// When set, this replaces construction through Activator. It receives AnalysisType and
		/// must return a non-null analysis, or Create throws.
		/// </summary>
		public CreateAnalysisInstanceDelegate CustomCreateAnalysisInstanceHandler { get; set; }

		#region Analyse
		public Analysis Create()
		{
			if (AnalysisType == null) throw new InvalidOperationException();

			Analysis result = null;
			if (CustomCreateAnalysisInstanceHandler != null)
			{ result = CustomCreateAnalysisInstanceHandler(AnalysisType); }
			else
			{ result = CreateNewAnalysisInstance(Document, AnalysisType); }
			// CreateNewAnalysisInstance returns null only after it has already shown the error, so
			// this exception follows a message the user has seen.
			if (result == null) throw new InvalidOperationException();

			ImmediateAnalysisInitialize?.Invoke(result);
			return result;
		}

		/// <summary>
		/// Initialisiert die erstellte Analyse mit den gewählten settings
		/// </summary>
		public void InitializeAnalysis(Analysis a, AnalysisEditSettings initSettings)
		{
			if (a == null) throw new ArgumentNullException(nameof(a));
			if (initSettings == null) throw new ArgumentNullException(nameof(initSettings));


			InternalInitAnalysis(a, initSettings);
		}


		/// <summary>
		/// Fügt die Analyse in die Projekt-Elemente ein
		/// </summary>
		public void Insert(Analysis a)
		{
			if (a == null) throw new InvalidOperationException();
			if (a.IsDisposed) throw new ObjectDisposedException("a");
			Common.Logging.TraceHelper.Assert(!a.EditingMode, false);

			// All insertion steps share one undo container so they can be undone as a single
			// action. The finally block closes the container even when a step fails.
			var um = Document.UndoManager;
			if (um != null)
				um.BeginContainer(Analysen_Resources.UndoEinfuegenEinerAnalyse);

			try
			{
				a.UpdateOutputLayer();
				Document.AnalysisManager.Items.Add(a);

				InsertDataBindings(a);
				AddAutoContentLegend(a);

				if (um != null)
					um.AddUndoDirect(new CreateUndo(Document, a, Document.AnalysisManager, false));

				PropertyPageHelper.AddTelemetryLogs(a);
			}
			catch (Exception exc)
			{
				// Errors are shown to the user and not rethrown, so Insert returns normally even
				// when a step failed.
				Common.Logging.TraceHelper.DisplayError(Document.Form.ToIWindow(), exc,
					Analysen_Resources.FehlerBeimErstellenDerAnalyse,
					true, true);
			}
			finally
			{
				if (um != null)
					um.EndContainer();
			}
		}

		private static Analysis CreateNewAnalysisInstance(EMDocument doc, Type tAnalysis)
		{
			try
			{
				// The type needs a public parameterless constructor. Any failure, including a type
				// that is not an Analysis, is shown as an error and turns into null.
				object analysisInstance = Activator.CreateInstance(tAnalysis);
				Common.Logging.TraceHelper.Assert(analysisInstance is Analysis, false);
				if (!(analysisInstance is Analysis))
					throw new Exception("Typ ist keine gültige Analyse");

				return analysisInstance as Analysis;
			}
			catch (Exception exc)
			{
				Common.Logging.TraceHelper.DisplayError(doc?.Form.ToIWindow(), exc,
					Analysen_Resources.FehlerBeimErstellenDerAnalyse,
					true, true);
				return null;
			}
		}

		/// <summary>
		/// Labelled analyses get the configured default labelling font in world units, with their
		/// unit then set to points. One-dimensional charts get the default font name but keep their
		/// size, style and unit. For example, a 10 pt bold chart font becomes a 10 pt bold font in
		/// the default face.
		/// </summary>
		public static void InitWithAppDefaults(Analysis a)
		{
			var lblnalysis = a as ILabelledAnalysis;
			if (lblnalysis?.LabellingStyle != null)
			{
				lblnalysis.LabellingStyle.Font = System.FontHelper
					.AssignUnitRaw(GlobalSettings.Current.DefaultAnalysisLabellingFont, GraphicsUnit.World);
				lblnalysis.LabellingStyle.SetUnit(Units.Point, true);
			}

			var diag = a as IDiagramAnalysis;
			if (diag != null)
			{
				var chart = diag.Chart as Charts.BaseOneDimChart;
				if (chart != null && chart.Font != null && chart.Font.Name != GlobalSettings.Current.DefaultAnalysisLabellingFont.Name)
				{
					// set font size so that we don't loose the value
					var f = chart.Font;
					chart.Font = new Font(GlobalSettings.Current.DefaultAnalysisLabellingFont.Name, f.Size, f.Style, f.Unit);
				}
			}
		}

		private void InternalInitAnalysis(Analysis a,
			AnalysisEditSettings initSettings)
		{
			if (initSettings == null) throw new ArgumentNullException(nameof(initSettings));
			if (a == null) throw new ArgumentNullException(nameof(a));


			// BeginInit and EndInit bracket only the base assignments. The type-specific setup
			// runs after EndInit.
			a.BeginInit();


			// Caption muss zuerst zugewiesen werden, da sie evt. für die Vorbelegung Spaltennamen 
			// benötigt wird
			a.Caption = LTComponentHelper.GetNextCaption(Document.AnalysisManager, a.Caption, false);

			// Output layers of this analysis are created through EMAnalyseLayerFactory, which also
			// registers their control UIs in the document.
			a.WindowlessComponentFactory = new EMAnalyseLayerFactory(Document);
			a.DataSource = initSettings.DataSource;
			a.DataInspectionOps = initSettings.DataInspectionOptions;
			

			a.EndInit();

			// The casts to the matching settings type throw InvalidCastException if the settings
			// do not fit the analysis kind.
			var maba = a as MapBasedAnalysis;
			if (maba != null)
				InitAnalysisMapBased(maba, (MapBasedAnalysisEditSettings)initSettings);

			var relMaba = a as RecordbasedAnalysis;
			if (relMaba != null)
				InitAnalysisRecordBased(relMaba, (RecordBasedAnalysisEditSettings)initSettings);

			InitAnalysisData(a, initSettings);

			InitWithAppDefaults(a);

			// #34086
			a.SetCurrentSizesValid();
		}

		/// <summary>
		/// Uses the preselected columns. Only diagram analyses fall back to every chart-capable
		/// column of the data source when none were preselected, and with no columns the analysis
		/// is left untouched. The first column's data type selects special defaults. Data
		/// initialization runs only if a feature to edit was chosen.
		/// </summary>
		private void InitAnalysisData(Analysis a, AnalysisEditSettings initSettings)
		{
			IEnumerable<Column> dataColumns = initSettings.PreselectedDataColumns;
			var diagAnalysis = a as IDiagramAnalysis;
			if (diagAnalysis != null)
			{
				if (dataColumns == null || dataColumns.IsEmpty())
				{
					dataColumns = GetDiagramAnalysisColumns(a.DataSource);
				}
			}

			if (dataColumns == null || dataColumns.IsEmpty()) return;


			var initData = AutomaticInitializationDefaults.CreateInitializeAnalysisDataHelper(
				a);

			initData.ColumnNames = dataColumns.Select(_c => _c.Name);
			initData.KeepGenModeIfNonEmpt = true;

			AutomaticInitializationDefaults.InitForSpecialDataTypes(initData, dataColumns.Select(_c => _c.DataType).FirstOrDefault());

			if (initData.PreferredEditedFeature != EditedFeature.None)
				initData.InitializeWithData();
		}

		private void InitAnalysisMapBased(MapBasedAnalysis a, MapBasedAnalysisEditSettings mapBasedSettings)
		{
			// Map-based settings must carry a MapBoundGeocoderDefinition. Its layer and bound
			// column become the analysis layer and the group-by column, and the definition is
			// registered as a coupling in the document.
			var md = mapBasedSettings?.AnalyseGeocoderDefinition as MapBoundGeocoderDefinition;
			if (md == null) throw new InvalidOperationException();

			a.Layer = md.Layer;
			a.GroupByColumnName = md.BoundColumn.Name;

			if (a.CanUseLayerLabelDefaults)
				a.UseLayerLabelDefaults = GlobalSettings.Current.DefaultMapBasedAnalysisUseLayerLabelDefaults;

			KopplungHelper.AddKopplung(Document, md);

			// Relational analyses also need the target column, coupled the same way.
			var rel = a as IRelationalMapbasedAnalysis;
			if (rel != null)
			{
				var md2 = mapBasedSettings.AnalyseGeocoderDefinition2 as MapBoundGeocoderDefinition;
				if (md2 == null) throw new InvalidOperationException();
				rel.GroupByColumnName2 = md2.BoundColumn.Name;
				KopplungHelper.AddKopplung(Document, md2);
			}

			InitByAnalysisEditor(a, a.RequiredLayerTypes);
		}

		private void InitAnalysisRecordBased(RecordbasedAnalysis a, RecordBasedAnalysisEditSettings recBasedSettings)
		{
			// The first geocoder definition is required. The edited geocoder is converted into a
			// persistent single-column geocoder against the data source before it is assigned.
			if (recBasedSettings?.GeocoderSettings?.AnalyseGeocoderDefinition == null)
				throw new InvalidOperationException();

			a.Map = recBasedSettings.Map;


			var gc = recBasedSettings.GeocoderSettings.GetGeocoder();
			gc = GeocoderConversion.EditGeocoderToPersistantGeocoder(Document, a.DataSource as ILTComponent, gc, GeocoderConversionModes.SingleColumn);

			a.Geocoder = gc;
			KopplungHelper.AddKopplung(Document, recBasedSettings.GeocoderSettings.AnalyseGeocoderDefinition);


			var o2a = a as IRelationalRecordbasedAnalysis;
			if (o2a != null)
			{
				// Relational record-based analyses need GeocoderSettings2 to be set, because it is
				// dereferenced without a check. Its definition must also be present.
				if (recBasedSettings.GeocoderSettings2.AnalyseGeocoderDefinition == null)
					throw new InvalidOperationException();

				var gc2 = recBasedSettings.GeocoderSettings2.GetGeocoder();
				gc2 = GeocoderConversion.EditGeocoderToPersistantGeocoder(Document, a.DataSource as ILTComponent, gc2, GeocoderConversionModes.SingleColumn);
				o2a.Geocoder2 = gc2;
				KopplungHelper.AddKopplung(Document, recBasedSettings.GeocoderSettings2.AnalyseGeocoderDefinition);
			}

			InitByAnalysisEditor(a, DefaultRequiredLayerTypes);
		}

		private void InitByAnalysisEditor(Analysis a)
		{
			var mba = a as MapBasedAnalysis;
			if (mba != null)
				InitByAnalysisEditor(a, mba.RequiredLayerTypes);
			else
				InitByAnalysisEditor(a, DefaultRequiredLayerTypes);
		}

		/// <summary>
		/// Runs the editor's new-item initialization against a navigator over the document,
		/// restricted to the given layer types, and then disposes the editor. Analyses without an
		/// editor are skipped.
		/// </summary>
		private void InitByAnalysisEditor(Analysis a, Type[] tReqLayerTypes)
		{
			var ed = a.GetEditor();
			if (ed != null)
			{
				var navi = AnalysisDependentObjectNavigator.GetForAnalysis(a, Document, tReqLayerTypes);
				ed.InitializeNew(navi);

				ed.Dispose();
			}
		}

		private void InsertDataBindings(Analysis a)
		{
			// Each binding descriptor becomes a document data binding. It is bound immediately
			// only if an object with its target name already exists; otherwise it stays in the
			// list unbound.
			var descrs = a.GetBindingDesriptors();
			foreach (var descr in descrs)
			{
				var bindingObj = Analysen.Bindings.EMBindingDescriptorConverter.CreateBindingForBindingDescriptor(Document, descr);
				Document.DataBindingManager.DataBindings.Add(bindingObj);

				if (Document.FindNamedObject(bindingObj.BindTo) != null)
					bindingObj.Bind();
			}

			AnalysisState.AddRowState(Document, a);
		}
		#endregion

		/// <summary>
		/// Returns null when the source, its table or its columns are missing. Otherwise it returns
		/// a deferred filter of the columns that charts can use.
		/// </summary>
		private IEnumerable<Column> GetDiagramAnalysisColumns(object dataSource)
		{
			if (dataSource == null) return null;
			var tab = dataSource.ToDataSource();
			if (tab == null) return null;

			var cols = tab.Columns;
			if (cols == null) return null;
			return cols.Where(_c => Charts.EditorHelper.DataTypeHelper.CanUseForCharts(_c));
		}

		private void AddAutoContentLegend(Analysis a)
		{
			// A null document or null settings counts as false, so no legend is added.
			var automatic = Document?.DocumentSettings?.AutoInsertContentLegends;
			if (!automatic.GetValueOrDefault()) return;

			if (a != null)
			{
				Factories.WindowlessComponents.LegendElements.AnalysisContentLegendFactoryExtensions.AddContentLegend(Document, a);
			}
		}
	}
}
