/*
 * Builds the column and join structure of a dynamic base-data view for a document. The view starts
 * from one district component, which is resolved from the Properties and must be an IListSource.
 * BuildView calls AddSachdaten once for each configured subject-data entry. Each call
 * left-outer-joins the district rows with assignment tables, coupling tables and the subject-data
 * table, then groups the result by the district key. The partial results are inner-joined on their
 * keys and wrapped in a DataSourceViewItem. CreateOuterColumns then rebuilds the visible columns,
 * reusing settings from the view's previous columns, and UpdateKopplungen registers row-state
 * couplings. RebuildView wraps all of this in batch-update, edit and undo-container calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common.Indexing;
using BriveVik.Data.Common.Specialized;
using static System.ExtensionMethods_Data_Common;
using BriveVik.Maps.Aggregation.Common;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Data.Common.Views;
using BriveVik.Easymap.App.Doc;
using BriveVik.Data.Common;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Common.Logging;
using BriveVik.Common;
using BriveVik.Easymap.Aggregation.References;
using BriveVik.Easymap.App.DataManager;
using static System.ExtensionMethods;
using BriveVik.Data;
using BriveVik.Easymap.App.CalculatedData;
using BriveVik.Easymap.Aggregation.Data;
using System.Diagnostics;
using System.ComponentModel;
using BriveVik.Data.Common.Columns;
using BriveVik.Data.Common.Columns.Expression;
using BriveVik.Data.List;
using BriveVik.Maps.Providers;
using BriveVik.Common.Xml;
using BriveVik.Easymap.Aggregation.Commands.Internal;

namespace BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal
{
    internal class DynamicBasisdatenViewUpdater
    {
        /// <summary>
        /// Component resolved from the Properties for this document. It is the district layer that
        /// every join chain starts from, and it is null when Properties is null.
        /// </summary>
        ILTComponent m_component;
        EMDocument m_doc;
        BasisdatenViewFactoryProperties m_properties;
        /// <summary>
        /// m_doc must be assigned before Properties, because the Properties setter calls
        /// GetCreatedForStructure with the document.
        /// </summary>
        public DynamicBasisdatenViewUpdater(BasisdatenViewFactoryProperties properties, EMDocument doc)
        {
            m_doc = doc;
            Properties = properties;
        }

        public BasisdatenViewFactoryProperties Properties
        {
            get
            {
                return m_properties;
            }
            // Each assignment resolves the component again. A null value clears it, and a
            // component that is not an IListSource throws ArgumentException.
            set
            {
                m_properties = value;
                m_component = m_properties == null ? null : m_properties.GetCreatedForStructure(m_doc);
                if (m_component != null && !(m_component is IListSource))
                {
                    throw new ArgumentException("Die in den Properties angegebene Komponente muss IListSource implementieren");
                }
            }
        }

        public EMDocument Document
        {
            get { return m_doc; }
        }

        /// <summary>
        /// Compares by reference against each column's InnerColumn and returns the first match, or
        /// null when no column wraps cInner.
        /// </summary>
        private static Column GetColumnForInnerColumn(IEnumerable<Column> cols, Column cInner)
        {
            return cols
                .Where(c => (Object)c.InnerColumn == (Object)cInner)
                .FirstOrDefault();
        }

        /// <summary>
        /// An empty key name is turned into null, so callers can fall back with the ?? operator.
        /// </summary>
        private static string GetkeyColumnName(object list)
        {
            string result = list.ToDataSource().GetKeyColumnName();

            if (!string.IsNullOrEmpty(result))
                return result;
            return null;
        }

        /// <summary>
        /// Follows InnerMostColumn at least once and keeps following it while the result is still
        /// an AggregatedColumn. The argument itself is therefore never returned as it is.
        /// </summary>
        private static Column GetAllerinnersteColumn(Column c)
        {
            do
            {
                c = c.InnerMostColumn;
            } while (c is AggregatedColumn);
            return c;
        }

        private static Column GetColumnForAllerinnersteColumn(IEnumerable<Column> cols, Column cInnermost)
        {
            return cols
                .Where(c => (Object)GetAllerinnersteColumn(c) == (Object)cInnermost)
                .FirstOrDefault();
        }

        /// <summary>
        /// Returns true when gsBezug equals tabelleFuer or any base layer reached by following
        /// AggregationStructure.BaseLayer downwards. For example, with A aggregating B, B
        /// aggregating C, and gsBezug equal to C, the call recurses twice before it matches; a null
        /// anywhere along the way gives false.
        /// </summary>
        internal static bool IsBezugValid(IGeographicStructure tabelleFuer, IGeographicStructure gsBezug)
        {
            if (tabelleFuer == null || gsBezug == null)
                return false;
            if (BaseLayerComparer.Instance.Equals(gsBezug, tabelleFuer)) return true;
            if (!(tabelleFuer is AggregationStructure))
                return false;
            var aggs = (AggregationStructure)tabelleFuer;
            if (aggs.BaseLayer == null)
                return false;
            return IsBezugValid(aggs.BaseLayer, gsBezug);
        }

        /// <summary>
        /// Joins table name and reference name with a dot; for example, "Umsatz" and "PLZ" give
        /// "Umsatz.PLZ".
        /// </summary>
        public static string GetSourceItemName(BasisdatenViewFactoryProperties.SachdatenProperties sd)
        {
            if (sd == null) throw new ArgumentNullException();
            return sd.SachdatenTableName + "." + sd.SachdatenBezugName;
        }

        /// <summary>
        /// Returns a grouped view item with one row per district key, or null when the entry cannot
        /// be joined. A null sd yields the district data alone. With bDistrictKeyOnly, only the
        /// district key column is taken over and no assignment joins are added. keyColumnName
        /// receives the key's name in the returned item.
        /// </summary>
        private IViewItem AddSachdaten(IView vw, BasisdatenViewFactoryProperties.SachdatenProperties sd, bool bDistrictKeyOnly, UniqueNameCreator unc, out string keyColumnName)
        {
            // sd kann null sein
            if (unc == null) throw new ArgumentNullException("unc");
            keyColumnName = null;

            // A missing or deleted component gives null with keyColumnName left null.
            if (m_component.IsNullOrDeleted())
            {
                return null;
            }

            ILTComponent sdbild = null;
            IGeographicStructure sdbez = m_component as IGeographicStructure;

            // Incomplete names, a deleted table, a deleted reference layer, or a reference layer
            // not reachable through base layers all return null, and BuildView then skips this
            // entry.
            if (sd != null)
            {
                if (sd.SachdatenTableName == null || sd.SachdatenAggKeyColumn == null || sd.SachdatenBezugName == null)
                {
                    return null;
                }

                sdbild = sd.GetSachdatenTable(Document);
                sdbez = sd.GetSachdatenBezug(Document);

                if (sdbild != null && sdbild.Deleted)
                {
                    sdbild = null;
                }

                if (sdbez is ILTComponent && ((ILTComponent)sdbez).Deleted)
                {
                    sdbez = null;
                }
                if (sdbez != null && !IsBezugValid(m_component as IGeographicStructure, sdbez))
                {
                    sdbez = null;
                }

                if (sdbild == null || sdbez == null)
                {
                    return null;
                }

            }


            // The chain starts with the district component's own rows; viCurrent always holds the
            // newest, outermost item of the chain.
            SourceItem siDistrikte = new SourceItem(m_component);
            siDistrikte.Name = unc.GetName("Distrikt-Basisdaten");
            siDistrikte.View = vw;
            ViewItem viCurrent = siDistrikte;

            AggregationStructure ag = m_component as AggregationStructure;

            // Only district property stores based on DataSourceBasedDistrictDataProvider can be
            // joined here; any other store type throws.
            if (ag != null && ag.DistrictPropertyStore != null &&
                !(ag.DistrictPropertyStore is DataSourceBasedDistrictDataProvider))
                throw new NotSupportedException();

            // Aggregation structures expose their key as "Key"; other components take the key
            // column name from their data source.
            string joinKeyColumnName = ag == null ? GetkeyColumnName(m_component) : "Key";
            keyColumnName = joinKeyColumnName;

            // Every join nests its left input's columns under "L." and its right input's columns
            // under "R.". gsColPrefix, keyColumnName and untereZuordnung therefore record the path
            // by which district columns, the key and the assignment columns can be reached in
            // viCurrent. Each of them gets one more "L." after every join.
            string gsColPrefix = string.Empty;
            List<string> lstObereZuordnungen = new List<string>(); // Spaltename der Zuordnungsdatenbank eingefügt werden soll (ggf. muss noch ein "L." davor gestellt werden)
            string untereZuordnung = string.Empty;

            // The assignment joins update keyColumnName through ref, so the key for the following
            // joins is taken from it afterwards.
            if (!bDistrictKeyOnly)
            {
                viCurrent = (ViewItem)AppendObereZuordnungen(vw, viCurrent, ref keyColumnName, ref gsColPrefix, ref lstObereZuordnungen, unc);
                viCurrent = (ViewItem)AppendUntereZuordnungen(vw, viCurrent, ref keyColumnName, ref gsColPrefix, ref lstObereZuordnungen, unc);
                joinKeyColumnName = keyColumnName;
            }

            Column columnForAggregation = ((IColumnCollection)siDistrikte.GetIDataSource()).Columns[joinKeyColumnName ?? GetkeyColumnName(m_component)];

            // Walks down the aggregation chain from the component to the reference layer, adding
            // one coupling-table join per level. With a null sd, sdbez is the component itself and
            // the loop stops immediately. A component that is not an aggregation skips the loop
            // entirely.
            while (ag != null)
            {
                if (ag == sdbez) break;

                var kv = ag.Reference as EMDataSourceReference;

                if (kv == null)
                    throw new NotSupportedException();

                // Coupling table of this aggregation level; it maps the current level's key
                // (to-column) to the next lower level's key (from-column).
                SourceItem siKopplungsTable = new SourceItem(kv.InvariantDataSource);
                siKopplungsTable.Name = unc.GetName("Sachdaten-Zuordnung");
                siKopplungsTable.View = vw;

                JoinViewItemSpez jwi = new JoinViewItemSpez(viCurrent, siKopplungsTable, typeof(LTKeyComparerIndex));
                jwi.View = vw;
                jwi.LeftKeyColumnName = joinKeyColumnName;
                jwi.RightKeyColumnName = kv.InvariantToColumnName;
                jwi.JoinMode = JoinMode.LeftOuter;
                jwi.Name = unc.GetName(string.Format("Join auf {0}", siKopplungsTable.Name));

                viCurrent = jwi;

                // Example: for A aggregating B on base C, after A's join the key for B's level is
                // "R.<from>". After B's join, "R.<from of B>" refers to C, and the earlier names
                // carry one more "L.".
                joinKeyColumnName = "R." + kv.InvariantFromColumnName;
                keyColumnName = "L." + keyColumnName;
                gsColPrefix = "L." + gsColPrefix;
                untereZuordnung = "L." + untereZuordnung;

                // The walk continues through aggregations, ends when the base layer is the
                // reference layer, and returns null when the chain reaches neither.
                if (ag.BaseLayer is AggregationStructure) ag = (AggregationStructure)ag.BaseLayer;
                else if (BaseLayerComparer.Instance.Equals(ag.BaseLayer, sdbez)) ag = null;
                else return null;
            }

            if (sdbild != null)
            {
                // sdbild is only set when sd is non-null, so this check only guards that pairing.
                if (sd == null) throw new InvalidOperationException("sd == null");

                SourceItem siSachdaten = new SourceItem(sdbild);

                string newSiName = GetSourceItemName(sd);

                // Debug builds check that the source-item name built by GetSourceItemName equals
                // the table's own name plus the reference name, and throw if they differ.
                if (GlobalConfig.DebugFeatures)
                {
                    string orgSiName = sdbild.Name + "." + sd.SachdatenBezugName;

                    if (orgSiName != newSiName)
                    {
                        throw new Exception("[LT-Meldung] Fehler beim Umstellen der SachdatenBezugName-Logik. Bei Tobias melden!");
                    }
                }

                siSachdaten.Name = unc.GetName(newSiName);
                siSachdaten.View = vw;

                // Joins the subject-data rows on their aggregation key column; DBNull keys are not
                // joined, so those district rows keep empty subject-data columns.
                JoinViewItem jwi = new JoinViewItem(viCurrent, siSachdaten, typeof(LTKeyComparerIndex));
                jwi.View = vw;
                jwi.LeftKeyColumnName = joinKeyColumnName;
                jwi.RightKeyColumnName = sd.SachdatenAggKeyColumn;
                jwi.JoinMode = JoinMode.LeftOuter;
                jwi.DBNullHandling = JoinDBNullHandling.DontJoinDBNull;
                jwi.Name = unc.GetName(string.Format("Join auf {0}", siSachdaten.Name));

                // After this join the district columns and the assignment columns sit one level
                // deeper on the left side.
                keyColumnName = "L." + keyColumnName;
                gsColPrefix = "L." + gsColPrefix;
                untereZuordnung = "L." + untereZuordnung;

                viCurrent = jwi;

                joinKeyColumnName = null;
            }

            // Groups the joined rows, so several subject-data rows of one district collapse into
            // one row.
            AggregateViewItem viAggSachdaten = new AggregateViewItem(viCurrent);
            viAggSachdaten.View = vw;

            if (siDistrikte.GetIDataSource() == null)
            {
                throw new InvalidOperationException("siDistrikte.GetIDataSource()==null");
            }

            // District columns become result columns. Only the key is grouped and every other
            // column takes the last value; infrastructure columns are left out.
            foreach (Column col in siDistrikte.GetIDataSource().Columns)
            {
                if (col == null)
                    throw new InvalidOperationException("siDistrikte.GetIDataSource().Columns liefert eine null-Column");

                if (bDistrictKeyOnly)
                {
                    // nur die Schlüsselspalte der Distrikt-Basisdaten übernehmen
                    if (gsColPrefix + col.Name != keyColumnName)
                        continue;
                }

                if (col.IsInfrastructureColumn)
                    continue;

                AggregateViewItem.ResultColumnDefinition resColDef = new AggregateViewItem.ResultColumnDefinition();
                resColDef.BaseColumnName = gsColPrefix + col.Name;
                // Example: with gsColPrefix "L.L." and column "Key", the name "L.L.Key" equals
                // keyColumnName and becomes the GroupBy column.
                resColDef.GroupByMode = resColDef.BaseColumnName == keyColumnName ? GroupByMode.GroupBy : GroupByMode.Last;
                viAggSachdaten.GroupByModes.Add(resColDef);
            }
            // Assignment column names already hold the prefixes from the assignment joins;
            // untereZuordnung adds the "L." levels from the later coupling and subject-data joins.
            foreach (string gsUntergeordneteID in lstObereZuordnungen)
            {
                AggregateViewItem.ResultColumnDefinition resColDef = new AggregateViewItem.ResultColumnDefinition();
                resColDef.BaseColumnName = untereZuordnung + gsUntergeordneteID;
                resColDef.GroupByMode = BriveVik.Data.Common.Specialized.GroupByMode.Last;
                viAggSachdaten.GroupByModes.Add(resColDef);
            }
            // Subject-data columns come from the right side of the last join, hence the "R."
            // prefix. Explicit captions are tagged with IndicatorStaticCaption, so that
            // CreateOuterColumns keeps them instead of deriving a caption.
            if (sd?.ColumnProperties != null)
            {
                foreach (BasisdatenViewFactoryProperties.SachdatenColumnProperty sdcp in sd.ColumnProperties)
                {
                    AggregateViewItem.ResultColumnDefinition resColDef = new AggregateViewItem.ResultColumnDefinition();
                    resColDef.BaseColumnName = "R." + sdcp.BaseColumnName;
                    resColDef.GroupByMode = sdcp.GroupByMode;
                    if (!string.IsNullOrEmpty(sdcp.ExplicitCaption))
                    {
                        resColDef.ExplicitCaption = IndicatorStaticCaption + sdcp.ExplicitCaption;
                    }
                    viAggSachdaten.GroupByModes.Add(resColDef);
                }
            }
            viAggSachdaten.Name = unc.GetName("Arbeitstabelle");

            if (viAggSachdaten.GetIDataSource() == null)
                throw new InvalidOperationException("viAggSachdaten.GetIDataSource() == null");
            if (viCurrent.GetIDataSource() == null)
                throw new InvalidOperationException("viCurrent.GetIDataSource() == null");

            // Translates the key name from the join result to the aggregate's output column, found
            // through that column's InnerColumn.
            keyColumnName = GetColumnForInnerColumn(viAggSachdaten.GetIDataSource().Columns, viCurrent.GetIDataSource().Columns[keyColumnName]).Name;
            viCurrent = viAggSachdaten;
            return viCurrent;
        }

        /// <summary>
        /// District data only: with bDistrictKeyOnly false, the assignment joins are still added.
        /// </summary>
        private IViewItem AddOhneSachdaten(IView vw, UniqueNameCreator unc, out string keyColumnName)
        {
            return AddSachdaten(vw, null, false, unc, out keyColumnName);
        }

        private void CheckValid(IViewItem vi)
        {
        }

        /// <summary>
        /// Aggregation structures directly depending on gs among the document's structures,
        /// filtered by StructuralTree.KeineStandorte.
        /// </summary>
        private IEnumerable<AggregationStructure> GetObereStrukturen(IGeographicStructure gs)
        {
            return StructuralTree.KeineStandorte(StructuralTree.GetDirectDependentLayers(gs, Document.AggregationStructureManager.Strukturen));
        }

        private IEnumerable<AggregationStructure> GetObereStrukturen()
        {
            return GetObereStrukturen(m_component as IGeographicStructure);
        }

        /// <summary>
        /// Top-level call: starts at the component, uses the current key as the left join column
        /// and includes the lock columns.
        /// </summary>
        private IViewItem AppendObereZuordnungen(IView vw, IViewItem viCurrent, ref string keyColumnName, ref string gsColPrefix, ref List<string> lstObereZuordnungen, UniqueNameCreator unc)
        {
            return AppendObereZuordnungen(m_component as IGeographicStructure, keyColumnName, true,
                        vw, viCurrent, ref keyColumnName, ref gsColPrefix, ref lstObereZuordnungen, unc);
        }

        /// <summary>
        /// For each upper structure with a single-assignment reference, left-outer-joins its
        /// assignment table on the from-column. It then prefixes every tracked name with "L." and
        /// records the "R." to-column, plus the lock column at the top level, in
        /// lstObereZuordnungen. The to-column is also stored per structure in obereStruktureRefCol,
        /// which the recursive pass needs.
        /// </summary>
        private IViewItem AppendObereZuordnungen(IGeographicStructure gs, string leftJoinColumnName, bool appendLockState,
            IView vw, IViewItem viCurrent, ref string keyColumnName, ref string gsColPrefix, ref List<string> lstObereZuordnungen, UniqueNameCreator unc)
        {
            // With InsertZuordnungen off, the chain and all ref arguments stay unchanged.
            if (!Properties.InsertZuordnungen)
                return viCurrent;
            Dictionary<AggregationStructure, string> obereStruktureRefCol = new Dictionary<AggregationStructure, string>();

            foreach (AggregationStructure agg in GetObereStrukturen(gs))
            {
                EMDataSourceReference inRef = agg.Reference as EMDataSourceReference;

                if (inRef != null && !inRef.UseMultiAssignment)
                {
                    // Deleted assignment tables are skipped without a join.
                    if (inRef.InvariantDataSource.Deleted)
                        continue;
                    SourceItem obereStrukturZuordnungen = new SourceItem(inRef.InvariantDataSource);
                    // Achtung: siehe JoinViewItem weiter unten
                    obereStrukturZuordnungen.Name = unc.GetName("Obere Zuordnung");
                    obereStrukturZuordnungen.View = vw;
                    JoinViewItem jwi = new JoinViewItem(viCurrent, obereStrukturZuordnungen, typeof(LTKeyComparerIndex));
                    jwi.View = vw;
                    jwi.LeftKeyColumnName = leftJoinColumnName;
                    jwi.RightKeyColumnName = inRef.InvariantFromColumnName;
                    jwi.JoinMode = JoinMode.LeftOuter;
                    jwi.Name = unc.GetName(string.Format("Join auf {0}", obereStrukturZuordnungen.Name));

                    keyColumnName = "L." + keyColumnName;
                    leftJoinColumnName = "L." + leftJoinColumnName;
                    gsColPrefix = "L." + gsColPrefix;
                    for (int i = 0; i < lstObereZuordnungen.Count; i++)
                    {
                        lstObereZuordnungen[i] = "L." + lstObereZuordnungen[i];
                    }
                    foreach (AggregationStructure key in obereStruktureRefCol.Keys.ToArray())
                    {
                        obereStruktureRefCol[key] = "L." + obereStruktureRefCol[key];
                    }

                    lstObereZuordnungen.Add("R." + inRef.InvariantToColumnName);
                    if (appendLockState)
                        lstObereZuordnungen.Add("R." + inRef.InvariantLockColumnName);
                    obereStruktureRefCol[agg] = "R." + inRef.InvariantToColumnName;

                    viCurrent = jwi;
                }
            }

            // The recursive pass joins the upper structures of each structure joined above, using
            // its stored to-column as the left key. It leaves out lock columns.
            if (Properties.InsertZuordnungenRecursive)
            {
                foreach (AggregationStructure agg in GetObereStrukturen(gs))
                {
                    if (obereStruktureRefCol.ContainsKey(agg))
                    {
                        // The recursion collects its own "L." levels in a fresh prefix. That
                        // prefix is then prepended to this level's gsColPrefix and to every stored
                        // reference column, because those names did not see the inner joins.
                        string dummyGsColPrefix = string.Empty;
                        viCurrent = AppendObereZuordnungen(agg, obereStruktureRefCol[agg],
                            false, vw, viCurrent, ref keyColumnName, ref dummyGsColPrefix, ref lstObereZuordnungen, unc);
                        gsColPrefix = dummyGsColPrefix + gsColPrefix;
                        foreach (AggregationStructure key in obereStruktureRefCol.Keys.ToArray())
                        {
                            obereStruktureRefCol[key] = dummyGsColPrefix + obereStruktureRefCol[key];
                        }
                    }
                }
            }
            return viCurrent;
        }

        /// <summary>
        /// Adds one join for location-type aggregations whose reference is single-assignment and
        /// whose table exists. The key is then taken from the join's outer left key, and the lock
        /// column is appended to the same list the upper assignments use.
        /// </summary>
        private IViewItem AppendUntereZuordnungen(IView vw, IViewItem viCurrent, ref string keyColumnName, ref string gsColPrefix, ref List<string> lstUntereZuordnungen, UniqueNameCreator unc)
        {
            if (unc == null) throw new ArgumentNullException("unc == null");
            if (Properties == null || !Properties.InsertUntereZuordnungen)
                return viCurrent;

            AggregationStructure ast = m_component as AggregationStructure;
            if (ast == null)
                return viCurrent;
            if (ast.StructureType != AggregationStructure.AggregationStructureTypes.Standorte)
                return viCurrent;

            EMDataSourceReference inRef = ast.Reference as EMDataSourceReference;
            if (inRef == null)
                return viCurrent;
            if (inRef.UseMultiAssignment)
                return viCurrent;
            if (inRef.InvariantDataSource.IsNullOrDeleted())
                return viCurrent;

            SourceItem untereZuordnungen = new SourceItem(inRef.InvariantDataSource);
            untereZuordnungen.Name = unc.GetName("Untere Zuordnung");
            untereZuordnungen.View = vw;

            JoinViewItem jwi = new JoinViewItem(viCurrent, untereZuordnungen, typeof(LTKeyComparerIndex));
            jwi.View = vw;
            jwi.LeftKeyColumnName = keyColumnName;
            jwi.RightKeyColumnName = inRef.InvariantToColumnName;
            jwi.JoinMode = JoinMode.LeftOuter;
            jwi.Name = unc.GetName(string.Format("Join auf {0}", untereZuordnungen.Name));

            keyColumnName = jwi.OuterLeftKeyColumnName; // Achtung: ein Left-Outer-Join sorgt dafür, dass es keine Namensüberschneiung gibt!! (sonst: Fehler)
            gsColPrefix = "L." + gsColPrefix;
            viCurrent = jwi;

            for (int i = 0; i < lstUntereZuordnungen.Count; i++)
            {
                lstUntereZuordnungen[i] = "L." + lstUntereZuordnungen[i];
            }
            lstUntereZuordnungen.Add("R." + inRef.InvariantLockColumnName);

            return viCurrent;
        }

        /// <summary>
        /// Each valid subject-data entry gives one grouped item; from the second valid entry onward
        /// only the district key is requested, so the district columns appear once. For example,
        /// with three entries where the second returns null, the first and third are joined, and
        /// with none valid the district data is used alone.
        /// </summary>
        private void BuildView(DynamicBasisdatenView vw)
        {
            Stopwatch sw = new Stopwatch();
            Trace.TraceInformation($"DynamicBasisdatenViewUpdater.BuildView Start");
            sw.Start();

            IViewItem vi = null;
            string keyColumnName = null;

            UniqueNameCreator unc = new UniqueNameCreator();

            foreach (BasisdatenViewFactoryProperties.SachdatenProperties sd in Properties.Sachdaten)
            {
                string dummyKeyColumnName;
                IViewItem viCurrent = AddSachdaten(vw, sd, vi != null, unc, out dummyKeyColumnName);
                    if (viCurrent != null)
                    {
                        if (vi != null)
                        {
                            JoinViewItem jwi = new JoinViewItem(vi, viCurrent, typeof(BriveVik.Data.Common.Indexing.LTKeyComparerIndex));
                            jwi.View = vw;
                            jwi.LeftKeyColumnName = keyColumnName;
                            jwi.RightKeyColumnName = dummyKeyColumnName;
                            // The inner join keeps rows whose district keys match on both sides,
                            // and the duplicate right key column is hidden.
                            jwi.JoinMode = JoinMode.Inner;
                            jwi.Name = "Zusammenfassung der Abfragen";
                            // The combined key is the left key's name as it appears in the join
                            // result, so the next join uses that name.
                            keyColumnName = jwi.OuterLeftKeyColumnName;
                            var c = jwi.GetIDataSource().Columns[jwi.OuterRightKeyColumnName];
                            if (c != null) c.Hidden = true;

                            vi = jwi;
                        }
                        else
                        {
                            keyColumnName = dummyKeyColumnName;
                            vi = viCurrent;
                        }
                    }
                }
            
            // mindestens die Distrikt-Basisdaten:
            if (vi == null)
            {
                vi = AddOhneSachdaten(vw, unc, out keyColumnName);
            }

            CheckValid(vi);

            // Alle DataSource an den Root-Layer anhängen:
            DataSourceViewItem dvi = new DataSourceViewItem(vi);
            dvi.View = vw;

            // Must run before vw.ViewItem is replaced, because CreateOuterColumns reads the
            // previous view item through dvi.View.ViewItem to carry over column settings.
            CreateOuterColumns(dvi);

            vw.ViewItem = dvi;

            CheckValid(dvi);

            // Runs after the new item is assigned, because UpdateKopplungen reads the columns
            // through vw.ViewItem.
            UpdateKopplungen(vw);

            sw.Stop();
            Trace.TraceInformation($"DynamicBasisdatenViewUpdater.BuildView Fertig (Benötigte Zeit: {sw.ElapsedMilliseconds} ms)");
        }

        /// <summary>
        /// Matches by InnerColumnName against the property name and returns the first match or
        /// null.
        /// </summary>
        private Column GetForInnerColumn(BriveVik.Data.Common.DataSourceBase ds, PropertyDescriptor pd)
        {
            return ds.Columns.Where(_c => _c.InnerColumnName == pd.Name).FirstOrDefault();
        }

        /// <summary>
        /// Caption prefix marking a caption fixed by configuration; HasExplicitCaption tests for it
        /// and GetExplicitCaption removes it.
        /// </summary>
        private const string IndicatorStaticCaption = "$SC$";

        private static bool HasExplicitCaption(Column col)
        {
            return col.Caption != null && col.Caption.StartsWith(IndicatorStaticCaption);
        }

        private static string GetExplicitCaption(Column col)
        {
            if (col.Caption != null)
            {
                // Replace removes every occurrence of the marker, not only the leading one.
                return col.Caption.Replace(IndicatorStaticCaption, string.Empty);
            }
            return null;
        }

        /// <summary>
        /// Used to discard a remembered column of the same name that now comes from a different
        /// innermost data source.
        /// </summary>
        private static bool IsBasedOnSameInnermostDataSource(Column col1, Column col2)
        {
            if (col1 == null || col2 == null) return false;
            if (col1.InnerMostColumn == null || col2.InnerMostColumn == null) return false;
            return object.Equals(col1.InnerMostColumn.DataSource, col2.InnerMostColumn.DataSource);
        }

        private static void DbgCheckColumn(Column c)
        {
        }


        /// <summary>
        /// Rebuilds newDs's column set from the typed list's properties. Columns already present
        /// are kept, except infrastructure columns, which are dropped. Missing ones are created
        /// with settings from the list's column and, where possible, caption, visibility and format
        /// from the same-named column of the previous view. Computed, externally managed, row-index
        /// and row-state columns are added afterwards.
        /// </summary>
        private void CreateOuterColumns(DataSourceViewItem dvi)
        {
            if (dvi == null || dvi.SourceItem == null)
                return;


            DataSourceViewItem oldDvi = dvi.View.ViewItem as DataSourceViewItem;
            var oldDS = oldDvi == null ? null : oldDvi.GetIDataSource().ToIDataSource() as DataSourceBase;
            DataSourceBase newDs = dvi.GetIDataSource().ToIDataSource() as DataSourceBase;
            if (newDs == null)
                return;

            object list = dvi.SourceItem.GetDataSource();
            var typedList = list.GetTypedList();
            if (typedList == null)
                return;

            bool bSortColumnCollectionFound = false;

            // index is the running position for columns to be placed. invalidIndex starts at 1000
            // and moves up in steps of 100 when the data source changes. SortColumns later
            // renumbers from 0, so these values only set the order.
            int index = -1;
            int invalidIndex = 1000;
            // Innermost data source of the last remembered column that had a position; set only
            // when such a column is found.
            object parentsDataSource = null;
            var visibilities = new ColumnVisibilities(Properties, Document);

            List<Column> cols = new List<Column>();
            var hashCaptions = new HashSet<string>();
            string districtKeyName = null;
            foreach (PropertyDescriptor pd in typedList.GetItemProperties(null))
            {
                Column c = GetForInnerColumn(newDs, pd);
                if (c != null)
                {
                    if (c.IsInfrastructureColumn)
                    {
                        continue;
                    }
                }

                Column c2 = ((IColumnCollection)list.ToIDataSource()).Columns[pd.Name];

                if (c == null)
                {
                    // Columns from aggregated reference data sources are shown only when their
                    // structure is the component or the component's base layer; otherwise they
                    // become read-only and invisible.
                    var si = dvi.SourceItem.FindSourceItemForColumn(pd.Name);
                    TraceHelper.Assert(si != null, false);
                    var aids = si == null ? null : si.GetDataSource() as AggInvariantReferenceDataSource;
                    bool isAggregatedRef = aids != null;
                    bool toBeHidden = aids != null &&
                        !BaseLayerComparer.Instance.Equals(aids.Struktur, m_component as IGeographicStructure) &&
                        !BaseLayerComparer.Instance.Equals(aids.Struktur.BaseLayer, m_component as IGeographicStructure);

                    c = new WritableEMViewColumn(pd);
                    c.HasIdentity = true;
                    c.HasSettings = true;
                    c.DataType = pd.PropertyType;
                    Column.CopySettings(c2.PropertyDescriptor, c, false);
                    c.Hidden = c2.Hidden;
                    // Columns that come neither from district data nor from aggregated references
                    // and have no converter get the default number format for their data type.
                    if (si.Name != "Distrikt-Basisdaten" && !isAggregatedRef && c.TypeConverter == null)
                    {
                        c.TypeConverter = FormatSettingsProvider.Current.GetDefaultFormatSetting(c.DataType) as TypeConverter;
                        c.TypeEditor = null;
                    }
                    c.SetDataSourceCore(newDs);

                    WritableEMViewColumn wvc = (WritableEMViewColumn)c;
                    // The name of the source item decides how the innermost identity column is
                    // searched: assignment tables use their from-column or to-column, everything
                    // else its key column.
                    WritableEMViewColumn.InnermostIdentityColumnSearch iics = WritableEMViewColumn.InnermostIdentityColumnSearch.LookForKeyColumn;
                    if (si.Name.StartsWith("Obere Zuordnung"))
                        iics = WritableEMViewColumn.InnermostIdentityColumnSearch.LookForReferenceFrom;
                    if (si.Name.StartsWith("Untere Zuordnung"))
                        iics = WritableEMViewColumn.InnermostIdentityColumnSearch.LookForReferenceTo;
                    wvc.AutoDetectInnermostIdentityColumnName(iics);
                    wvc.CalcReadOnly();
                    if (toBeHidden)
                    {
                        wvc.ReadOnly = true;
                        wvc.Visible = false;
                    }

                    Properties.Ergebnisspalten.SetColumnName(c, si == null ? null : si.Name);

                    // The previous view's column of the same name is looked up before any
                    // duplicate renaming below.
                    Column cMerk = oldDS == null ? null : oldDS.Columns[c.Name];

                    if (cMerk != null && !IsBasedOnSameInnermostDataSource(c, cMerk))
                        cMerk = null;

                    // Example: a second "Umsatz" becomes "Col_Duplicate1_Umsatz". A third one
                    // tries that name, finds it taken and becomes "Col_Duplicate2_Umsatz".
                    if (hashCaptions.Contains(c.Name))
                    {
                        int hashCap = 1;
                        string hashCur = null;
                        do
                        {
                            hashCur = string.Format("Col_Duplicate{0}_{1}", hashCap++, c.Name);
                        } while (hashCaptions.Contains(hashCur));
                        c.Name = hashCur;
                    }

                    if (c.InnerMostColumnName == "Key" && si.Name == "Distrikt-Basisdaten")
                    {
                        districtKeyName = c.Name;
                    }

                    // Platzierung der Spalten im gegebenen View:
                    if (parentsDataSource != null && parentsDataSource != (object)c.InnerMostColumn?.DataSource)
                    {
                        // neuer DataSource fängt an -> Index-Wert verschieben
                        invalidIndex += 100;
                        index = invalidIndex;
                    }

                    bool toPlace = false;

                    if (cMerk != null)
                    {
                        // Caption aus der ersetzten Spalte übernehmen, aber nicht für berechnete Spalten:
                        if (!isAggregatedRef)
                        {
                            // Caption der Spalten im DistrictTable nicht verändern!!! Bestimmte Routinen bauen auf deren Caption auf!

                            if (!HasExplicitCaption(c))
                            {
                                c.Caption = cMerk.Caption;
                            }
                            else
                            {
                                c.Caption = GetExplicitCaption(c);
                            }
                        }
                        else
                        {
                            // die Caption für berechnete Spalten einmalig erzwingen!
                            // Gleichzeitig wird dann auch die Spalten-Umbenennung verhindert.
                            c.Caption = c.InnerMostColumnCaption;
                        }
                        c.Visible = cMerk.Visible;
                        c.ExtendedProperties.AddRange(cMerk.ExtendedProperties);
                        c.TypeConverter = cMerk.TypeConverter;
                        c.TypeEditor = cMerk.TypeEditor;

                        // A remembered column with a stored position resets index, so later new
                        // columns from the same source follow right after it; a remembered column
                        // without a position is placed like a new one.
                        var ci = c.GetColumnIndex(-1);
                        if (ci >= 0)
                        {
                            index = ci;
                            parentsDataSource = c.InnerMostColumn?.DataSource;
                        }

                        bSortColumnCollectionFound = bSortColumnCollectionFound ||
                            c.ExtendedProperties["GridSortFlags", 0] != 0;
                        toPlace = ci < 0;
                    }
                    else
                    {
                        // On the first build there is no previous view, so new columns get no
                        // position.
                        toPlace = oldDS != null;
                        // für nicht-ersetzte Spalten:
                        if (HasExplicitCaption(c))
                        {
                            c.Caption = GetExplicitCaption(c);
                        }
                        else
                        {
                            c.Caption = c2.InnerMostColumnCaption;
                            Properties.Umbenennungen?.DoRenameColumn(c);
                        }
                    }

                    // Captions must be unique among the columns collected so far; GetNextName is
                    // applied until the caption is free.
                    if (cols.FindByCaptionLocal(c.Caption) != null)
                    {
                        do
                        {
                            c.Caption = LTComponentHelper.GetNextName(c.Caption, false);
                        } while (cols.FindByCaptionLocal(c.Caption) != null);
                    }


                    CorrectTypeConverter(c);

                    if (toPlace)
                    {
                        if (si != null && si.Name == "Distrikt-Basisdaten" && c.InnerMostColumnName == "PropFill") // Diese Data-Map kommt in der 'Distriktbasisdaten'-View nicht rein
                        {
                            c.SetColumnIndex(-1);
                        }
                        else
                        {
                            c.SetColumnIndex(++index);
                        }
                    }
                    c.ExtendedProperties["SourceItemName"] = si == null ? null : si.Name;
                    // New district columns are hidden unless ColumnVisibilities allows them;
                    // remembered columns keep their earlier visibility.
                    if (si != null && si.Name == "Distrikt-Basisdaten" && cMerk == null && !visibilities.ViewBasisColumn(c.InnerMostColumn))
                    {
                        c.Visible = false;
                    }
                }
                cols.Add(c); // neue Spalten an die Liste anhängen
                hashCaptions.Add(c.Name);
                DbgCheckColumn(c);
            }

            List<Column> colsFuerSortierung = cols;

            // The view is unchanged when the collected columns are exactly newDs's columns in the
            // same order; this is checked by position, one column at a time.
            bool viewHatKeineSachdaten = newDs.Columns.Count == colsFuerSortierung.Count;
            int ikol = 0;
            foreach (Column colNeu in colsFuerSortierung)
            {
                viewHatKeineSachdaten = viewHatKeineSachdaten && newDs.Columns[ikol++] == colNeu;
            }


            if (viewHatKeineSachdaten)
            {
                // Keine Sachdaten?! Einfach die alten berechneten Spalten mit Wert im DataSource lassen!
                return;
            }

            // Computed columns are created again on every rebuild. A remembered column of the same
            // name gives settings and visibility, and then caption, extended properties, converter
            // and editor from the configuration are applied over them.
            foreach (BasisdatenViewFactoryProperties.BerechneteSpalteColumnProperty berSpalte in Properties.BerechneteSpalten)
            {
                ExpressionColumn expCol = new ExpressionColumn();
                expCol.Name = berSpalte.Name;


                Column cMerk = oldDS == null ? null : oldDS.Columns[expCol.Name];
                if (cMerk != null)
                {
                    Column.CopySettings(cMerk.PropertyDescriptor, expCol, false);
                    expCol.ExtendedProperties.AddRange(cMerk.ExtendedProperties);
                    expCol.Visible = cMerk.Visible;
                }

                expCol.Caption = berSpalte.Caption;
                expCol.ExtendedProperties.AddRange(berSpalte.ExtendedProperties);
                if (berSpalte.TypeConverter != null)
                    expCol.TypeConverter = berSpalte.TypeConverter;
                if (berSpalte.TypeEditor != null)
                    expCol.TypeEditor = berSpalte.TypeEditor;

                cols.Add(expCol); // neue Spalten an die Liste anhängen
                DbgCheckColumn(expCol);
            }

            // Externally managed columns of the previous view that are not configured computed
            // columns are carried over as serialized clones. After that the whole list is ordered
            // and renumbered.
            if (oldDS != null)
            {
                // extern verwaltete Spalten übernehmen, die keine berechneten Spalten sind;
                // cols werden umgeordnet:

                foreach (Column colAlt in oldDS.Columns)
                {
                    var ecBase = colAlt as IExternalManagedColumn;
                    if (ecBase == null)
                        continue;

                    var expColBer = Properties.BerechneteSpalten.Where(_bsp => _bsp.Name == colAlt.Name).FirstOrDefault();

                    if (expColBer == null)
                    {
                        Column col = colAlt.CloneBySerialization();
                        cols.Add(col);
                        DbgCheckColumn(col);
                    }
                }

                SortColumns(cols);


                if (!bSortColumnCollectionFound && cols.Count > 1)
                {
                    cols[1].SetColumnIndex(1);
                }
            }


            // Row-index and row-state columns are added after all other columns.
            newDs.Columns.Clear();
            foreach (Column col in cols)
            {
                DbgCheckColumn(col);
                newDs.Columns.Add(col);
            }

            newDs.Columns.Add(new RowIndexColumn());
            newDs.Columns.Add(new BriveVik.Easymap.App.DataManager.EMRowState.EMRowStateColumn(newDs));


            // Expressions are set only after all columns are in newDs, so they can refer to any of
            // them. Version 1 expressions are set through Expression and written back with
            // SetExpression; later versions go to InternalExpression.
            foreach (BasisdatenViewFactoryProperties.BerechneteSpalteColumnProperty berSpalte in Properties.BerechneteSpalten)
            {
                ExpressionColumn expCol = newDs.Columns[berSpalte.Name] as ExpressionColumn;
                if (expCol != null)
                {
                    try
                    {
                        if (berSpalte.Version < 2)
                        {
                            expCol.Expression = berSpalte.Expression;
                            berSpalte.SetExpression(expCol);
                        }
                        else
                        {
                            expCol.InternalExpression = berSpalte.Expression;
                        }
                        expCol.VerifyExpression();
                    }
                    catch
                    {
                    }
                }
            }

            // Identity detection runs on the final column set.
            var wdvi = newDs as WritableEMViewDataSource;
            if (wdvi != null)
                wdvi.AutoDetectIdentityColumnName();
        }

        /// <summary>
        /// Plain Int32 and Double converters are replaced by the default format setting for the
        /// column's data type; other converters are kept.
        /// </summary>
        private void CorrectTypeConverter(Column c)
        {
            var tc = c.TypeConverter;
            if (tc is System.ComponentModel.Int32Converter ||
                tc is System.ComponentModel.DoubleConverter)
            {
                c.TypeConverter = FormatSettingsProvider.Current.GetDefaultFormatSetting(c.DataType) as System.ComponentModel.TypeConverter;
            }
        }

        /// <summary>
        /// The query over cols is materialized into an array before cols is cleared. The columns
        /// are numbered 0 to n-1 in that order, and cols is refilled in the same order.
        /// </summary>
        private void SortColumns(List<Column> cols)
        {
            int index = 0;
            var qry = cols.GetOrdered();
            var arr = qry.ToArray();
            foreach (var col in arr)
            {
                TraceHelper.Assert(col.HasSettings, false);
                col.SetColumnIndex(index++);
            }

            cols.Clear();
            cols.AddRange(arr);
        }

        private static bool HasAsReference(AggregationStructure ast, SourceItem si)
        {
            var er = ast.Reference as EMDataSourceReference;
            return er != null && er.InvariantDataSource.Name == si.DataSourceName;
        }

        /// <summary>
        /// When set, UpdateKopplungen also registers the to-columns of upper assignments.
        /// </summary>
        public bool CreateUpperKopplung { get; set; }

        /// <summary>
        /// Rebuilds the row-state registrations of the view. It adds an undo savepoint, removes the
        /// view's hidden entries, then links the district key column to the component's key. With
        /// CreateUpperKopplung, it also links each upper assignment's to-column to its structure's
        /// key.
        /// </summary>
        void UpdateKopplungen(IView vw)
        {
            RowStateManager rsm = Document.RowStateManager;

            if (vw == null || vw.ViewItem == null || rsm == null)
                return;

            DataSourceBase newDs = vw.ViewItem.GetIDataSource().ToIDataSource() as DataSourceBase;
            if (newDs == null)
                return;
            Document.RowStateManager.AddUndoSavepoint();

            // The register is copied to an array because entries are removed while iterating.
            foreach (var re in Document.RowStateManager.Register.ToArray())
            {
                if (re.DataSourceName == vw.Name && re.Hidden)
                {
                    rsm.RemoveRegEntry(vw, re.ColumnName, re.LayerKey, false);
                }
            }

            foreach (Column c in newDs.Columns)
            {
                SourceItem si = vw.ViewItem.FindSourceItemForColumn(c.Name);
                if (si != null)
                {
                    if (c.InnerMostColumnName == "Key" && si.Name == "Distrikt-Basisdaten")
                    {
                        rsm.AddRegEntry(vw, c.Name, m_component.Key(), true);
                    }

                    // Obere-Strukturen-Kopplung?
                    if (si.Name.StartsWith("Obere Zuordnung") && CreateUpperKopplung)
                    {
                        // "Obere-Strukturen-Kopplung"
                        foreach (AggregationStructure aggObereKopplung in GetObereStrukturen())
                        {
                            var kv = aggObereKopplung.Reference as EMDataSourceReference;

                            if (kv == null) continue;
                            // A column belongs to an upper structure only when its source item
                            // reads that structure's assignment table and its innermost column is
                            // the reference's to-column.
                            if (si.DataSourceName != kv.InvariantDataSource.Name) continue;
                            if (c.InnerMostColumnName != kv.InvariantToColumnName) continue;

                            rsm.AddRegEntry(vw, c.Name, aggObereKopplung.Key(), true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Throws ArgumentException for views other than DynamicBasisdatenView. The undo container
        /// opened here is cancelled in the outer finally, after success or after an exception.
        /// </summary>
        public void RebuildView(View vw)
        {
            DynamicBasisdatenView bdv = vw as DynamicBasisdatenView;
            if (bdv == null)
            {
                throw new ArgumentException();
            }

            Document.UndoManager.BeginContainer("$__Erneuern einer Arbeitstabelle__", null);

            // The grids showing the view are unbound during the rebuild and bound again to its new
            // columns and rows at its end.
            bdv.BeginBatchUpdate();
            bdv.BeginEdit();

            try
            {
                try
                {
                    BuildView(bdv);
                }
                finally
                {
                    // Edits end, bindings are refreshed (except in preview) and the view is reset
                    // even when BuildView throws, and EndBatchUpdate follows those steps.
                    bdv.EndEdit(false);
                    if (!bdv.IsPreview)
                        bdv.UpdateEMViewBindings(Document);
                    bdv.Reset();
                }
            }
            finally
            {
                bdv.EndBatchUpdate();
                Document.UndoManager.CancelContainer();
            }
        }
    }
}
