/*
 * Produces the entries offered when a table is dropped onto a container. For a map container it
 * yields one entry per analysis basic type and dimension that can take the source table, and for
 * every container it then yields a table factory, diagram factories and registered custom stubs,
 * each preset with the source data and columns. GetFactories is a lazy iterator, so nothing is
 * built until enumeration and properties set before that still apply. IsTableCompatible checks the
 * analysis candidates by instantiating each derivative, asking for its dependent tables and layers
 * and checking the column types.
 */
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Winforms;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Easymap.App.Analysen.PropertyPages;
using BriveVik.Easymap.Controls.Kopplung.EditController;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories.WindowlessComponents;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Charts.EditorHelper;

using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Easymap.App.Factories.Dialogs.PageSelectDropTableModeInternals
{
    /// <summary>
    /// Eine Kopie von PageSelectAnalyseDropTableMode.AvailableFactoriesEnumerator mit Anpassungen.
    /// </summary>
    internal class AvailableFactoriesEnumerator
    {
        #region Members

        #endregion

        #region Constructor

        /// <summary>
        /// Document and Analyseninformation are not constructor arguments; set them through their
        /// properties before enumerating.
        /// </summary>
        public AvailableFactoriesEnumerator(object sourceDataSource, IEnumerable<Column> sourceColumn, WindowlessContainer insertInto)
        {
            SourceDataSource = sourceDataSource;
            SourceColumns = sourceColumn;
            InsertInto = insertInto;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Quell-DataSource, wird oft benötigt, um eine neue Analyse abzuleiten.
        /// </summary>
        public object SourceDataSource { get; set; }

        public IEnumerable<Column> SourceColumns { get; set; }

        /// <summary>
        /// ToolBox-Controls (ohne MenuContainer und ToolBoxControl)
        /// </summary>
        public WindowlessContainer InsertInto { get; set; }

        public EMDocument Document { get; set; }

        /// <summary>
        /// Supplies the group, basic type and derivative tree that the map branch walks; it
        /// defaults to Analyseninformation.Default.
        /// </summary>
        public Analyseninformation Analyseninformation { get; set; } = Analyseninformation.Default;

        #endregion


        #region Methods

        /// <summary>
        /// Liefert alle ElementFactories die zum angegebenen Container passen.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<object> GetFactories()
        {
            // A missing Document only raises an assertion; enumeration continues and the factories
            // get a null Document.
            if (Document == null)
            {
                TraceHelper.Assert(false, "Document nicht gesetzt. Für die gelieferten Factories wird dann ebenfalls kein Dokument gesetzt.");
            }

            //Kartendokumente entsprechen den (MapGIS-)VisualViewer-Docs (mit einer oder mehreren Karten)
            if (InsertInto is GeographicArea)
            {
                #region VV analysen

                foreach (var agg in Analyseninformation.GrundtypGruppen)
                {
                    foreach (var agt in agg.Grundtypen)
                    {
                        // Only derivatives whose availability in this document is Default are
                        // kept. dims holds their distinct dimensions, so a basic type with
                        // derivatives in two dimensions yields two entries.
                        var derivate = agt.Derivate.Where(_der => _der.CanInsertDerivat(Document) == DerivatAvailabilities.Default).ToArray();
                        var dims = derivate.Select(_derivat => _derivat.Dimension).Distinct().ToArray();
                        // A single table-compatible derivative is enough to list every collected
                        // dimension of this basic type.
                        bool any = derivate.Where(_d => IsTableCompatible(_d)).FirstOrDefault() != null;
                        if (any)
                        {
                            foreach (var dim in dims)
                            {
                                var i = new AnalyseInfoOhneVerarbeitungstyp();
                                i.Grundtyp = agt;
                                i.Dimension = dim;
                                i.Gruppe = agg;
                                // Example: dims {A} sets OnlyOneChoice and the caption is the
                                // plain type caption; dims {A, B} yields two entries captioned
                                // "Caption: description of A" and "Caption: description of B".
                                i.OnlyOneChoice = dims.Length <= 1;
                                if (i.OnlyOneChoice)
                                {
                                    i.Caption = agt.Caption;
                                }
                                else
                                {
                                    i.Caption = agt.Caption + ": " + dim.Description;
                                }

                                yield return i;
                            }
                        }
                    }
                }

                #endregion
            }

            #region Fake-Factories für Tabellenandocken

            // Null when SourceColumns is null; the names are handed to the diagram and custom
            // factories as they are.
            var sourceColumnNames = SourceColumns?.Select(_c => _c.Name);

            {
                // The table factory is yielded whatever the container type is, so every drop
                // offers at least this entry.
                var fake = new TableElementFactory();
                fake.Document = Document;
                fake.PreselectedDataSource = SourceDataSource;
                if (SourceColumns != null)
                {
                    fake.PreselectedColumns = sourceColumnNames;
                }
                yield return fake;
            }

            // Diagramme
            {
                // SourceDataSource is cast to ILTComponent here, so a non-null source of another
                // type throws InvalidCastException during enumeration.
                var factories = PreselectedDiagramComponentFactory.CreateAvailableFactories((ILTComponent)SourceDataSource, sourceColumnNames);
                foreach (var fake in factories)
                {
                    fake.Document = Document;
                    fake.ShowPropertyWindow = true;
                    yield return fake;
                }
            }

            #endregion

            #region CustomFakeFactroies

            {
                // Only stubs whose IsAvailable accepts this document, source and column names are
                // yielded.
                foreach (var stub in CustomFakeFactories.Instance.GetAvailables(this.Document, (ILTComponent)this.SourceDataSource, sourceColumnNames))
                {
                    yield return stub;
                }
            }

            #endregion
        }

        /// <summary>
        /// Creates a throwaway instance and disposes it if it is IDisposable. The derivative counts
        /// as compatible when the source table is among the analysis's dependent tables, a
        /// map-based analysis also has at least one layer, the columns pass the classification
        /// check, and a diagram analysis also passes the chart check. A null derivat or a
        /// non-Analysis instance gives false.
        /// </summary>
        public bool IsTableCompatible(AnalyseDerivat derivat)
        {
            if (derivat == null)
                return false;

            bool found = false;
            var analyse = derivat.CreateInstance();
            var a = analyse as Analysis;

            if (a == null)
            {
                found = false;
            }
            else
            {
                var dc = AnalysisDependentObjectNavigator.GetForAnalysis(a, this.Document);
                found = dc.GetTables().Contains(this.SourceDataSource);
                if (a is MapBasedAnalysis)
                {
                    found &= !dc.GetLayers().IsEmpty();
                }
                found &= IsKlassifizierungCompatible();

                if (a is IDiagramAnalysis)
                {
                    found &= IsChartCompatible();
                }
            }

            if (analyse is IDisposable disposable)
                disposable.Dispose();

            return found;
        }

        /// <summary>
        /// No columns means compatible. Otherwise every column must be non-null and have a data
        /// type that classification supports.
        /// </summary>
        public bool IsKlassifizierungCompatible()
        {
            if (SourceColumns == null || !SourceColumns.Any())
                return true;

            bool result = SourceColumns.All(_c => _c != null && KlassifizierungHelper.IsSupportedType(_c.DataType));
            return result;
        }

        /// <summary>
        /// Same rule for charts: an empty or missing column list passes, otherwise each column must
        /// be usable for charts.
        /// </summary>
        public bool IsChartCompatible()
        {
            if (SourceColumns == null || SourceColumns.IsEmpty())
                return true;
            var result = SourceColumns.All(_c => BriveVik.Charts.EditorHelper.DataTypeHelper.CanUseForCharts(_c));
            return result;
        }
        #endregion
    }
}
