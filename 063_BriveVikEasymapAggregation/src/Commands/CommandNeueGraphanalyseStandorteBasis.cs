/*
 * Runs a command that builds a line-style graph analysis between two layers of one map, through a
 * fixed sequence. OnExecuteAsync saves the state fields and asks for missing choices. The user
 * picks a target structure if there is more than one, and then always picks a map; the chosen map
 * decides SrcLayer and DstLayer through the derived class's layer tests. InsertAbfrageAsync then
 * has the derived class define a query, keeps only the columns it marks, and records where the
 * From and To keys land in the output. InsertAnalyse creates a Graphanalyse whose two geocoders
 * resolve those keys against the source and destination layers. It places the analysis in the
 * map's layer list and links its visibility to those layers. The finally block of OnExecuteAsync
 * restores Destination, SrcLayer and DstLayer, so no choice carries over to the next run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Indexing;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.Views;
using BriveVik.Data.Common.Views.Editors;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Easymap.App.Analysen.Factory;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Dialogs;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Easymap.Aggregation.References;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Layer.DistrictLocations;
using BriveVik.Maps.Aggregation.Layer.PointStructures;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using LTComponent = BriveVik.Common.ComponentModel.LTComponent;

namespace BriveVik.Easymap.Aggregation.Commands
{
	/// <summary>
	/// Basisklasse
	/// </summary>
	internal abstract class CommandNeueGraphanalyseStandorteBasis : AggregationStructureCommand
	{
		/// <summary>
		/// Destination, SrcLayer and DstLayer hold state for one execution only; OnExecuteAsync and
		/// PossibleMaps restore them after use.
		/// </summary>
		private IGeographicStructure m_dest;
		private GeographicLayer m_src;
		private GeographicLayer m_dst;

		public CommandNeueGraphanalyseStandorteBasis(EMAggregationStructureComponent astSrc,
			EMDocument doc, string cmdDescription)
			: base(astSrc, doc, cmdDescription)
		{
		}

		/// <summary>
		/// Disables the command when GetPossibleTargets yields nothing; Count enumerates the whole
		/// sequence.
		/// </summary>
		protected override bool CalcEnabled
		{
			get
			{
				if (!base.CalcEnabled)
					return false;
				if (PossibleTargets.Count() <= 0)
					return false;
				return true;
			}
		}

		protected abstract void AutoDetectDestination();

		public IGeographicStructure Destination
		{
			get { return m_dest; }
			set { m_dest = value; }
		}

		public GeographicLayer SrcLayer
		{
			get { return m_src; }
			set { m_src = value; }
		}

		public GeographicLayer DstLayer
		{
			get { return m_dst; }
			set { m_dst = value; }
		}

		protected abstract bool IsValidSrcLayer(ILogicalLayer l);

		protected abstract bool IsValidDstLayer(ILogicalLayer l);

		/// <summary>
		/// For each role the last matching layer found wins; a role with no match keeps its
		/// previous value rather than being cleared.
		/// </summary>
		protected void AutoDetectlayers(GeographicArea map)
		{
			if (map == null)
				return;
			foreach (GeographicLayer gl in map.FindByType<GeographicLayer>(false))
			{
				// Analysis layers are skipped, so an existing analysis on the map is never picked
				// as a source or destination.
				if (gl is IAnalysisLayer)
					continue;
				if (IsValidSrcLayer(gl.LogicalLayer))
					SrcLayer = gl;
				if (IsValidDstLayer(gl.LogicalLayer))
					DstLayer = gl;
			}
		}

		/// <summary>
		/// Calls GetPossibleTargets on every access, so each enumeration reruns the derived class's
		/// checks.
		/// </summary>
		protected IEnumerable<IGeographicStructure> PossibleTargets
		{
			get { return GetPossibleTargets(); }
		}

		protected abstract IEnumerable<IGeographicStructure> GetPossibleTargets();

		protected abstract void BuildAbfrageDef(InsertAbfrageContext ctx);

		protected abstract bool IsFromColumn(InsertAbfrageContext ctx, SourceItem s, Column c);

		protected abstract bool IsToColumn(InsertAbfrageContext ctx, SourceItem s, Column c);

		protected abstract string GetViewCaption(InsertAbfrageContext ctx);

		/// <summary>
		/// Carries data from BuildAbfrageDef through column selection to InsertAnalyse;
		/// AbfrageName, FromColName and ToColName are set only after the query has been added to
		/// the document.
		/// </summary>
		protected class InsertAbfrageContext
		{
			public IViewEditorHost Host;
			public EMView View;
			public string AbfrageName;
			public string FromColName;
			public string ToColName;
			/// <summary>
			/// Derived classes store their own markers here, for example the source items and
			/// column names used by IsFromColumn and IsToColumn.
			/// </summary>
			public Dictionary<string, object> ExtendedProperties = new Dictionary<string, object>();
		}

		/// <summary>
		/// Returns null without touching the document when CanBuildAbfrageDef is false.
		/// </summary>
		protected async Task<InsertAbfrageContext> InsertAbfrageAsync()
		{
			if (!CanBuildAbfrageDef())
				return null;

			// Abfrage anlegen
			EMView vw = new EMView(Document);
			vw.ViewMode = ViewMode.ViewDefEditor;
			IViewEditorHost pnlViewDef = vw.CreateViewEditorHost();
			InsertAbfrageContext ctx = new InsertAbfrageContext();
			ctx.Host = pnlViewDef;
			ctx.View = vw;

			// View-Def implementation
			BuildAbfrageDef(ctx);

			// Holt Spalte der Abfragedatasource
			int nOuterColIdxFrom = -1;
			// nOuterID counts only the columns that were added, so it is the position of each
			// added column in the query output. For example, if the From column is the first added
			// column and the To column is the second, the indices are 0 and 1, whatever their
			// positions in the source tables.
			int nOuterColIdxTo = -1;
			int nOuterID = 0;
			foreach (SourceItem si in pnlViewDef.SelectedSourceItems)
			{
				IDataSource ids = si.GetIDataSource();
				foreach (Column col in ids.Columns)
				{
					bool isFrom = IsFromColumn(ctx, si, col);
					bool isTo = IsToColumn(ctx, si, col);
					// IsAnalysisUsedToColumn receives the index the column would get if it is
					// added.
					bool isAna = IsAnalysisUsedToColumn(ctx, si, col, nOuterID);
					if (isFrom || isTo || isAna)
					{
						pnlViewDef.AddColumnDefinition(si, col.Name);
						if (isFrom)
							nOuterColIdxFrom = nOuterID;
						if (isTo)
							nOuterColIdxTo = nOuterID;
						nOuterID++;
					}
				}
			}

			// Hook for derived classes before UpdateAll applies the definition.
			OnAfterColumnsSelected(ctx);

			pnlViewDef.UpdateAll();

			// determine abfrage captions
			DataSource ds = (DataSource)vw.GetList();
			// GetNextName is applied until no existing view has the caption, so the new query
			// never duplicates an existing caption.
			vw.Caption = GetViewCaption(ctx);
			while (Document.ViewManager.Views.FindByCaption(vw.Caption) != null)
				vw.Caption = LTComponentHelper.GetNextName(vw.Caption, false);
			// sets out colum in the given outerdatasource by OuterColIdxFrom
			if (nOuterColIdxFrom < 0 || nOuterColIdxTo < 0)
				throw new Exception("Passende Spalten nicht gefunden");
			// Abfrage im Dokument anlegen
			await DocumentHelper.CreateEMViewAsync(Document, vw, false);
			ctx.AbfrageName = vw.Name;
			// ds was taken before the view was added to the document; its columns are indexed by
			// the positions counted above.
			ctx.FromColName = ds.Columns[nOuterColIdxFrom].Name;
			ctx.ToColName = ds.Columns[nOuterColIdxTo].Name;

			OnAfterAbfrageCreated(ctx);
			return ctx;
		}

		protected virtual bool CanBuildAbfrageDef()
		{
			return true;
		}

		protected virtual bool IsAnalysisUsedToColumn(InsertAbfrageContext ctx, SourceItem s, Column c, int outerID)
		{
			return false;
		}

		protected virtual void OnAfterColumnsSelected(InsertAbfrageContext ctx)
		{
		}

		protected virtual void OnAfterAbfrageCreated(InsertAbfrageContext ctx)
		{
		}

		/// <summary>
		/// Tests each map by running AutoDetectlayers on it and keeps the map only if both a source
		/// and a destination layer are found. Because the destination test depends on Destination,
		/// Destination has to be chosen first. The finally block restores both layer fields, so
		/// probing leaves them unchanged.
		/// </summary>
		protected IEnumerable<GeographicArea> PossibleMaps
		{
			get
			{
				List<GeographicArea> lst = new List<GeographicArea>();
				foreach (GeographicArea map in Document.NodeManager.FindByType<GeographicArea>(false))
				{
					GeographicLayer glSrcOld = SrcLayer; GeographicLayer glDstOld = DstLayer;
					try
					{
						AutoDetectlayers(map);
						if (SrcLayer != null && DstLayer != null)
							lst.Add(map);
					}
					finally
					{
						SrcLayer = glSrcOld; DstLayer = glDstOld;
					}
				}
				return lst;
			}
		}

		/// <summary>
		/// Without a parent window nothing is asked, so Destination and the layers keep their
		/// current values.
		/// </summary>
		private void AskMissingInfos(IWin32Window parentWindow)
		{
			if (parentWindow == null)
				return;

			// Auswahl von Standortebene
			if (Destination == null)
			{
				// A single target is taken without a dialog; in any other case the user chooses
				// from a dialog.
				if (PossibleTargets.Count() != 1)
				{
					SelectTreeItem dlgAuswahl =
						 new SelectTreeItem(typeof(AggregationStructure), PossibleTargets.Cast<ILTComponent>());
					InitWizardDialog(dlgAuswahl, GetXamlImageContent(), false);
					dlgAuswahl.Caption = Command_Resources.AuswahlDerZielStandortebene;
					dlgAuswahl.ApplyPageDescription = false;
					dlgAuswahl.Description = Command_Resources.MehrereStandortebenenFuerDieBeziehungsanalyse;
					if (dlgAuswahl.ShowDialog(parentWindow) != DialogResult.OK)
						return;
					// The `as` cast gives null if the chosen object is not an
					// AggregationStructure, and OnExecuteAsync then stops.
					Destination = dlgAuswahl.SelectedObject as AggregationStructure;
				}
				else
					Destination = PossibleTargets.First();
			}

			// Auswahl von Karte
			if (PossibleMaps.Count() == 0)
			{
				if (parentWindow != null)
					MessageBox.Show(parentWindow, Command_Resources.GibtKeinePassendeKarte, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			else
			{
				// The map dialog is always shown, even when only one map qualifies; PossibleMaps
				// is evaluated again for it.
				SelectTreeItem dlgAuswahl =
					 new SelectTreeItem(typeof(GeographicArea), PossibleMaps.Cast<ILTComponent>());
				InitWizardDialog(dlgAuswahl, GetXamlImageContent(), false);
				dlgAuswahl.Caption = Command_Resources.AuswahlDerKarte;
				dlgAuswahl.Description = Command_Resources.KarteAuswaehlenFuerBeziehungen;
				if (dlgAuswahl.ShowDialog(parentWindow) != DialogResult.OK)
					return;
				// This is the only step that sets SrcLayer and DstLayer for the run; a cancelled
				// dialog leaves them unset.
				AutoDetectlayers(dlgAuswahl.SelectedObject as GeographicArea);
			}
		}

		/// <summary>
		/// Sets both ends of the size range to 0.1 and both colours to black, giving fixed line
		/// styling that derived classes can extend.
		/// </summary>
		protected virtual void OnInitAnalysis(InsertAbfrageContext ctx, Graphanalyse analyse)
		{
			analyse.SetUnivariat(true);
			Klassifizierung kl = analyse.GraphanalyseImplementation.KlassifizierungFarbe;
			kl.GenerateOpenBounds = true;
			kl.GenAequidistant(1, 0, 1);
			kl.ApplySizes(0.1d, 0.1d);
			kl.ApplyColors(BriveVik.Drawing.Color.Black, BriveVik.Drawing.Color.Black);
		}

		/// <summary>
		/// Each guard returns without changes, so a missing piece just means no analysis is
		/// inserted.
		/// </summary>
		private void InsertAnalyse(IWin32Window parentWindow,
			InsertAbfrageContext ctx)
		{
			// A null context means the query was not built.
			if (ctx == null || ctx.AbfrageName == null)
				return;
			if (Destination == null)
				return;
			if (SrcLayer == null || DstLayer == null)
				return;
			if (SrcLayer.GeographicArea != DstLayer.GeographicArea)
				return;

			GeographicArea map = SrcLayer.GeographicArea;
			if (map == null)
				return;
			// Looks the query up again by the name it was given when it was added to the document.
			IView abf = Document.ViewManager.Views[ctx.AbfrageName];
			if (abf == null)
				return;
			// The first property of the query's list becomes the analysis data column, and its
			// type becomes the classification data type.
			PropertyDescriptor pdText = abf.GetList().GetItemProperties(null)[0];

			Graphanalyse analyse = new Graphanalyse();
			analyse.SetUnivariat(true);
			analyse.Caption = abf.Caption;
			analyse.DataSource = abf;
			analyse.Map = map;
			analyse.DataColumnNames[0] = pdText.Name;
			// Geocoder resolves the From key against the source layer, and Geocoder2 resolves the
			// To key against the destination layer.
			analyse.Geocoder =
				new MapObjectGeocoder
				{
					Layer = SrcLayer,
					m_FieldKey = ctx.FromColName,
				};
			analyse.Geocoder2 =
				new MapObjectGeocoder
				{
					Layer = DstLayer,
					m_FieldKey = ctx.ToColName,
				};
			analyse.SetUnivariat(true);
			analyse.GraphanalyseImplementation.KlassifizierungFarbe.DataType = pdText.PropertyType;
			// The virtual hook runs after the data source, geocoders and data type are set, so
			// overrides can rely on them.
			OnInitAnalysis(ctx, analyse);

			// EM-Specifische Dinge
			analyse.WindowlessComponentFactory = new EMAnalyseLayerFactory(Document);
			AnalyseFactory.InitWithAppDefaults(analyse);
			AnalysisInitializationProcess.AddAnalysisToDoc(analyse, Document);

			// Einhängen in Layer unter dem Routentabellen
			int nInsertPos = GetResultInsertPosition();
			// int.MaxValue means both layers are area layers; the analysis is then not moved.
			if (nInsertPos != int.MaxValue)
				map.Childs.MoveChildTo(analyse.AnalyseLayer, nInsertPos);
			// Verlinkung mit Sichbarkeitssteuerung
			SichtbarkeitsweitergabeBinding.AddSichtbarkeitsweitergabe(Document, SrcLayer, analyse);
			// Visibility is always linked to the source layer, but to the destination layer only
			// when it is not an area layer.
			if (DstLayer != null && !(DstLayer.LogicalLayer is ILogicalAreaLayer))
				SichtbarkeitsweitergabeBinding.AddSichtbarkeitsweitergabe(Document, DstLayer, analyse);
		}

		/// <summary>
		/// Takes the lower map-level index of the non-area layers, for example 2 if the source's
		/// top-level ancestor sits at 5 and the destination's at 2.
		/// </summary>
		private int GetResultInsertPosition()
		{
			int index = int.MaxValue;
			if (!(SrcLayer.LogicalLayer is ILogicalAreaLayer))
				index = Math.Min(index, GetLayerInsertPosition(SrcLayer));
			if (!(DstLayer.LogicalLayer is ILogicalAreaLayer))
				index = Math.Min(index, GetLayerInsertPosition(DstLayer));
			return index;
		}
		/// <summary>
		/// Walks up the parents to the ancestor that is a direct child of a GeographicArea and
		/// returns that ancestor's index; it returns -1 if it reaches a layer with no parent.
		/// </summary>
		private int GetLayerInsertPosition(WindowlessComponent gl)
		{
			if (gl.Parent is GeographicArea)
				return gl.Parent.Childs.IndexOf(gl);
			if (gl.Parent == null)
				return -1;
			return GetLayerInsertPosition(gl.Parent);
		}

		protected override async Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs))
				return;

			// Saves the current values so the finally block can restore them even if the query
			// step throws.
			IGeographicStructure destOld = Destination;
			GeographicLayer srcOld = SrcLayer;
			GeographicLayer dstOld = DstLayer;
			try
			{
				IWin32Window parentWindow = commandExecuteArgs.GetParentWindow();
				// Auswahl Standortebene + Karte
				AskMissingInfos(parentWindow);
				if (Destination == null || SrcLayer == null || DstLayer == null)
					return;
				// Both layers must belong to the same map, because the analysis draws on a single
				// map.
				if (SrcLayer.GeographicArea != DstLayer.GeographicArea)
					return;
				// InsertAnalyse checks for a null context, which means the query was not built.
				InsertAbfrageContext ctx = await InsertAbfrageAsync();
				InsertAnalyse(parentWindow, ctx);
			}
			finally
			{
				Destination = destOld; SrcLayer = srcOld; DstLayer = dstOld;
			}
		}
	}
}
