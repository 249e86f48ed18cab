/*
 * Supplies the hooks of CommandNeueGraphanalyseStandorteBasis for a graph analysis that links
 * objects of a DistrictLocationsLayer of the current structure (Struktur) to a point layer of the
 * structure that is its BaseLayer. It names the possible target structures and the matching source
 * and destination layers. It builds a query that inner-joins the data sources of the two
 * structures' references. It stores markers in the context so the base class can find the two key
 * columns the geocoders need, and finally sets arrow line caps on the analysis.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Indexing;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.Views;
using BriveVik.Data.Common.Views.Editors;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Easymap.Aggregation.References;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Aggregation.Components;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Layer.DistrictLocations;
using BriveVik.Maps.Aggregation.Layer.PointStructures;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Aggregation.Commands
{
	/// <summary>
	/// Befehl
	/// </summary>
	[CommandOrdinal(10), Category("04_Bearbeiten")]
	[HideInMainMenu]
	internal class CommandNeueGraphanalyseStandortZuBausteinen : CommandNeueGraphanalyseStandorteBasis
	{
		public CommandNeueGraphanalyseStandortZuBausteinen(EMAggregationStructureComponent astSrc,
			EMDocument doc)
			: base(astSrc, doc, Command_Resources.CommandNeueGraphanalyseStandortZuBausteinenDesc)
		{
		}

		protected override string GetXamlImageContent()
		{
			return Command_Resources.BeziehungenDistrikteZuStandorten;
		}

		/// <summary>
		/// Hides the command unless the base allows it and GetPossibleTargets yields at least one
		/// structure; FirstOrDefault stops after the first item.
		/// </summary>
		protected override bool CalcVisible
		{
			get
			{
				if (!base.CalcVisible)
					return false;
				if (PossibleTargets.FirstOrDefault() == null)
					return false;
				return true;
			}
		}

		/// <summary>
		/// Sets Destination to null when the base layer is not an AggregationStructure.
		/// </summary>
		protected override void AutoDetectDestination()
		{
			Destination = Struktur.BaseLayer as AggregationStructure;
		}

		/// <summary>
		/// Accepts only a DistrictLocationsLayer that belongs to this command's own structure.
		/// </summary>
		protected override bool IsValidSrcLayer(ILogicalLayer l)
		{
			DistrictLocationsLayer dll = l as DistrictLocationsLayer;
			return dll != null && dll.Structure == Struktur;
		}

		/// <summary>
		/// Uses Destination, so Destination must be set before layers are detected; the `as` cast
		/// leaves psll null for other layer types, and then the method returns false.
		/// </summary>
		protected override bool IsValidDstLayer(ILogicalLayer l)
		{
			PointStructureLogicalLayer psll = l as PointStructureLogicalPointLayer;
			if (psll is ILogicalDeadBorderLayer || psll is ILogicalAreatextLayer)
				return false;
			return psll != null && psll.PointStructure == Destination;
		}

		/// <summary>
		/// Yields zero, one or two entries, depending on which of the two interfaces the base layer
		/// implements.
		/// </summary>
		protected override IEnumerable<IGeographicStructure> GetPossibleTargets()
		{
			AggregationStructure ast = Struktur.BaseLayer as AggregationStructure;
			if (ast == null)
				yield break;
			// direkt Punktkarte
			ILogicalPointLayer ll = ast.BaseLayer as ILogicalPointLayer;
			if (ll != null)
				yield return ll;
			// Aggregiertes Standortebene
			PointStructure ps = ast.BaseLayer as PointStructure;
			if (ps != null)
				yield return ps;
		}

		/// <summary>
		/// InsertAbfrageAsync returns null when this is false, so BuildAbfrageDef and
		/// GetViewCaption run only when the cast below succeeds.
		/// </summary>
		protected override bool CanBuildAbfrageDef()
		{
			return Struktur.BaseLayer is AggregationStructureComponent;
		}

		protected override void BuildAbfrageDef(InsertAbfrageContext ctx)
		{
			AggregationStructureComponent ast = Struktur.BaseLayer as AggregationStructureComponent;
			// If the method returns early here or below, no source items are added,
			// InsertAbfrageAsync finds neither key column and throws.
			if (ast == null)
				return;
			EMDataSourceReference topRef = Struktur.Reference as EMDataSourceReference;
			if (topRef == null)
				return;
			EMDataSourceReference botRef = ast.Reference as EMDataSourceReference;
			if (botRef == null)
				return;

			// die beiden Datenquellen eintragen
			SourceItem siTop = new SourceItem(topRef.InvariantDataSource);
			// The caption comes from the type descriptor of the data source itself, not from the
			// reference.
			siTop.DataSourceCaption = UITypeDescriptor.Default.GetTypeDescription(
				 topRef.InvariantDataSource).Caption;
			siTop.View = ctx.View;
			ctx.Host.SelectedSourceItems.Add(siTop);
			SourceItem siBot = new SourceItem(botRef.InvariantDataSource);
			siBot.DataSourceCaption = UITypeDescriptor.Default.GetTypeDescription(
				 botRef.InvariantDataSource).Caption;
			siBot.View = ctx.View;
			ctx.Host.SelectedSourceItems.Add(siBot);

			// und verbinden
			Relation rel = new Relation();
			// Both sides of the join use the same index type.
			rel.LeftIndexType = typeof(LTKeyComparerIndex);
			rel.RightIndexType = rel.LeftIndexType;
			// auf AST wird verwiesen
			rel.Left = siBot;
			// The bottom source (the referenced structure) is the left side, keyed by its To
			// column; the top source is the right side, keyed by its From column.
			rel.LeftKeyColumnName = botRef.InvariantToColumnName;
			rel.Right = siTop;
			rel.RightKeyColumnName = topRef.InvariantFromColumnName;
			rel.Type = JoinMode.InnerJoin;
			ctx.Host.Relations.Add(rel);

			// marker eintragen
			ctx.ExtendedProperties["siRef1"] = siBot;
			// These four markers are read back by IsFromColumn and IsToColumn while the base class
			// scans the columns.
			ctx.ExtendedProperties["siRef2"] = siTop;
			ctx.ExtendedProperties["fromColName"] = topRef.InvariantToColumnName;
			ctx.ExtendedProperties["toColName"] = botRef.InvariantFromColumnName;
		}

		/// <summary>
		/// Matches the column of the top source whose name equals topRef.InvariantToColumnName, as
		/// stored under "fromColName".
		/// </summary>
		protected override bool IsFromColumn(InsertAbfrageContext ctx, SourceItem s, Column c)
		{
			return s == ctx.ExtendedProperties["siRef2"] && Equals(c.Name, ctx.ExtendedProperties["fromColName"]);
		}

		/// <summary>
		/// Matches the column of the bottom source whose name equals
		/// botRef.InvariantFromColumnName, as stored under "toColName".
		/// </summary>
		protected override bool IsToColumn(InsertAbfrageContext ctx, SourceItem s, Column c)
		{
			return s == ctx.ExtendedProperties["siRef1"] && Equals(c.Name, ctx.ExtendedProperties["toColName"]);
		}

		protected override string GetViewCaption(InsertAbfrageContext ctx)
		{
			AggregationStructureComponent ast = Struktur.BaseLayer as AggregationStructureComponent;
			// Reads Caption through ILTComponent; ast is non-null here because CanBuildAbfrageDef
			// already checked the cast.
			ILTComponent cmp = ast;
			return string.Format(Command_Resources.FmtZuordnung0Zu1, Struktur.Caption, cmp.Caption);
		}

		protected override void OnInitAnalysis(InsertAbfrageContext ctx, Graphanalyse analyse)
		{
			analyse.SetUnivariat(true);
			// The base call runs first, so its colour and size classification is set before the
			// line caps are added on top.
			base.OnInitAnalysis(ctx, analyse);
			analyse.GraphanalyseImplementation.Properties.LineCapStart = LineCap.ArrowAnchor;
			analyse.GraphanalyseImplementation.Properties.LineCapEnd = LineCap.Round;
		}
	}
}
