/*
 * Defines an editing command that builds a graph analysis from an aggregation structure and its
 * base layer. BuildAbfrageDef left-joins the structure's reference data source to the structure's
 * own data and stores both source items and two column names in ctx.ExtendedProperties. The
 * IsFromColumn, IsToColumn and IsAnalysisUsedToColumn callbacks read those entries back.
 * IsAnalysisUsedToColumn records an outer column index, OnAfterAbfrageCreated turns that index
 * into a column name, and OnInitAnalysis binds the analysis to that boolean column, so the three
 * steps depend on running in that order.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.Views.Editors;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Easymap.Aggregation.References;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Aggregation.Layer.DistrictLocations;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Easymap.Aggregation.Commands
{
    [Category("04_Bearbeiten")]
    [CommandOrdinal(10)]
    [HideInMainMenu]
    class CommandNeueGraphanalyseStandortZuDistriktBeziehungen : CommandNeueGraphanalyseStandorteBasis
    {
        public CommandNeueGraphanalyseStandortZuDistriktBeziehungen(
            Components.EMAggregationStructureComponent astSrc, EMDocument doc
            ) : base(astSrc, doc, Command_Resources.CommandNeueGraphanalyseStandortZuDistriktBeziehungenDesc) { }

        protected override string GetXamlImageContent()
        {
            return Command_Resources.BeziehungenDistrikteZuStandorten;
        }

        protected override void AutoDetectDestination()
        {
            // The target is the structure's base layer; because of the `as` casts, Destination
            // becomes null if the base layer is not an AggregationStructure.
            this.Destination = (Struktur as Maps.Aggregation.Physical.AggregationStructure).BaseLayer as Maps.Aggregation.Physical.AggregationStructure;
        }

        protected override bool IsValidSrcLayer(Maps.Providers.ILogicalLayer l)
        {
            // Only district-location layers that belong to this command's own structure qualify as
            // sources.
            DistrictLocationsLayer dll = l as DistrictLocationsLayer;

            return dll != null && dll.Structure == this.Struktur;
        }

        protected override bool IsValidDstLayer(Maps.Providers.ILogicalLayer l)
        {
            var al = l as Maps.Aggregation.Layer.AggregationBaseLayer;

            // Dead-border and area-text layers are aggregation layers too, but they are excluded
            // explicitly. The remaining aggregation layers qualify only if they belong to
            // Destination, so the result depends on Destination already being set.
            if (al is Maps.Providers.ILogicalDeadBorderLayer || al is Maps.Providers.ILogicalAreatextLayer)
                return false;

            return al != null && al.Structure == this.Destination;
        }

        protected override IEnumerable<Maps.Providers.IGeographicStructure> GetPossibleTargets()
        {
            // Beziehungen nicht unbedingt von GeographicStructure, sondern von den möglichen ursprünglichen Zielen
            yield return (Struktur as Maps.Aggregation.Physical.AggregationStructure).BaseLayer as Maps.Aggregation.Physical.AggregationStructure;
        }

        protected override bool CanBuildAbfrageDef()
        {
            // The structure must carry an EMDataSourceReference, because that reference supplies
            // the data source and column names that BuildAbfrageDef joins on.
            var adsRefing = (this.Struktur as Maps.Aggregation.Physical.AggregationStructure).Reference as EMDataSourceReference;

            if (adsRefing == null)
                return false;

            if (this.Struktur == null)
                return false;

            return true;
        }

        protected override void BuildAbfrageDef(InsertAbfrageContext ctx)
        {
            var adsRefing = (this.Struktur as Maps.Aggregation.Physical.AggregationStructure).Reference as EMDataSourceReference;

            if (adsRefing == null)
                return;

            var theStructure = this.Struktur;

            if (theStructure == null)
                return;

            // The reference data source is the left side of the join.
            BriveVik.Data.Common.Views.SourceItem siRef = new BriveVik.Data.Common.Views.SourceItem(adsRefing.InvariantDataSource)
            {
                DataSourceCaption = UITypeDescriptor.Default.GetTypeDescription(adsRefing.InvariantDataSource).Caption,
                View = ctx.View
            };
                        
            ctx.Host.SelectedSourceItems.Add(siRef);

            BriveVik.Data.Common.Views.SourceItem siLocationData = new BriveVik.Data.Common.Views.SourceItem(theStructure)
            {
                DataSourceCaption = UITypeDescriptor.Default.GetTypeDescription(theStructure).Caption,
                View = ctx.View
            };

            ctx.Host.SelectedSourceItems.Add(siLocationData);

            // With a left join, every reference row is kept. A row whose InvariantToColumnName
            // value matches no key in the structure's data still appears, with its location
            // columns empty.
            Relation r = new Relation
            {
                LeftIndexType = typeof(BriveVik.Data.Common.Indexing.LTKeyComparerIndex),
                RightIndexType = typeof(BriveVik.Data.Common.Indexing.LTKeyComparerIndex),
                Left = siRef,
                LeftKeyColumnName = adsRefing.InvariantToColumnName,
                Right = siLocationData,
                RightKeyColumnName = theStructure.ToDataSource().GetKeyColumnName(),
                Type = JoinMode.LeftJoin
            };

            ctx.Host.Relations.Add(r);

            // These four entries are the only link between this method and the column callbacks
            // below, so their keys must match the lookups exactly. fromColName holds the
            // reference's To column name, and toColName holds its From column name.
            ctx.ExtendedProperties["siRef"] = siRef;
            ctx.ExtendedProperties["siLocationData"] = siLocationData;
            ctx.ExtendedProperties["fromColName"] = adsRefing.InvariantToColumnName;
            ctx.ExtendedProperties["toColName"] = adsRefing.InvariantFromColumnName;
        }

        protected override bool IsFromColumn(InsertAbfrageContext ctx, BriveVik.Data.Common.Views.SourceItem s, BriveVik.Data.Common.Column c)
        {
            // Both the From and the To column must come from the reference source, and they are
            // matched by name against the stored entries.
            return s == ctx.ExtendedProperties["siRef"] && object.Equals(ctx.ExtendedProperties["fromColName"], c.Name);
        }

        protected override bool IsToColumn(InsertAbfrageContext ctx, BriveVik.Data.Common.Views.SourceItem s, BriveVik.Data.Common.Column c)
        {
            return s == ctx.ExtendedProperties["siRef"] && object.Equals(ctx.ExtendedProperties["toColName"], c.Name);
        }

        protected override bool IsAnalysisUsedToColumn(InsertAbfrageContext ctx, BriveVik.Data.Common.Views.SourceItem s, BriveVik.Data.Common.Column c, int outerID)
        {
            // Matches only the column on the structure's source whose name
            // GetSafeStructurePropertyName produces for LocationLocatedInBaseAggregate.
            bool result= s == ctx.ExtendedProperties["siLocationData"] && object.Equals(c.Name, 
                Easymap.Aggregation.Commands.Tabellen.Internal.ColumnVisibilities.GetSafeStructurePropertyName("LocationLocatedInBaseAggregate"));
            if (!result) return false;

            // The position is stored as an index. OnAfterAbfrageCreated later replaces it with the
            // name of the view's column at that position; for example, outerID 3 becomes the name
            // of ds.Columns[3].
            ctx.ExtendedProperties["LiegtInColOuterIndex"] = outerID;
            return true;
        }

        protected override void OnAfterAbfrageCreated(InsertAbfrageContext ctx)
        {
            // Calls the base's after-created hook first; the name lookup below needs
            // the view's list to exist.
            base.OnAfterAbfrageCreated(ctx);

            // If no column was matched, this is skipped and LiegtInColName stays unset, so
            // OnInitAnalysis leaves the data columns as the base set them.
            if (ctx.ExtendedProperties.ContainsKey("LiegtInColOuterIndex"))
            {
                var ds = (BriveVik.Data.Common.DataSource)ctx.View.GetList();
                ctx.ExtendedProperties["LiegtInColName"] = ds.Columns[(int)ctx.ExtendedProperties["LiegtInColOuterIndex"]].Name;
            }
        }

        protected override string GetViewCaption(InsertAbfrageContext ctx)
        {
            // The caption joins the structure's display caption with its base layer's display
            // caption through the FmtZuordnung0Zu1 format.
            return string.Format(Command_Resources.FmtZuordnung0Zu1, Struktur.GetDisplayCaption(), (Struktur as Maps.Aggregation.Physical.AggregationStructure).BaseLayer.GetDisplayCaption());
        }

        protected override void OnInitAnalysis(InsertAbfrageContext ctx, Graphanalyse analyse)
        {
            // Univariate mode is set before the base initialisation runs, so the base sees a
            // univariate analysis.
            KlassifizierteAnalyseImplementationHelper.SetUnivariat(analyse, true);

            base.OnInitAnalysis(ctx, analyse);
           
            var kl = analyse.GraphanalyseImplementation.KlassifizierungFarbe;

            string colName = null;

            if (ctx.ExtendedProperties.ContainsKey("LiegtInColName"))
                colName = ctx.ExtendedProperties["LiegtInColName"].ToString();

            if (colName != null)
            {
                // The first data column is replaced by the flag column. Colour classification is
                // then switched to bool, with both forced bounds turned off.
                analyse.DataColumnNames[0] = colName;

                BriveVik.Data.Common.Column c = analyse.Table.Columns[colName];
                BriveVik.Common.Logging.TraceHelper.Assert(c != null && c.DataType == typeof(bool), false);

                kl.DataType = typeof(bool);
                kl.ForceMin = false;
                kl.ForcedMax = false;
            }

            // Detail clipping is applied whether or not the flag column was found.
            analyse.GraphanalyseImplementation.Properties.ClippingMode = Maps.Analysis.Common.GraphanalyseImplementationProperties.ClippingModes.DetailClipping;
        }
    }
}
