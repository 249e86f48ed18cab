/*
 * Builds the colour legend for a two-variable grid analysis and links legend entries and map
 * objects in both directions. GetLegendDescription rewrites the common classification so that each
 * class carries VectorValue bounds taken from its matching X and Y classes. It then asks the
 * shared classification support for a description and adds hit counts, a data caption, a two-part
 * formatter and the X and Y class counts. GetMatchingChilds walks the analysis layer's virtual
 * children and yields those whose two aggregated values fall in a clicked entry's range.
 * GetMatchingEntriesForElement goes the other way and finds the entry for a single map element.
 * Every member reads the analysis passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Maps.Analysis.Data.ResultTables;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions.BostonGrid;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.Mouse;
using IWindowlessContainer = BriveVik.WindowlessComponents.IWindowlessContainer;
using static System.MathEx;

namespace BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors.Internal
{
    internal class BostonGridAnalysisLegendDescriptionProvider : IInternalLegendDescriptionProvider, ILegendEntryHitInfoSelectionTarget, IMapObjectLegendEntryProvider
    {
        /// <summary>
        /// Only colour legends are handled, so any other feature throws NotSupportedException. The
        /// check runs after both assignments because BostonGrid is derived from Analyse; a null
        /// analysis therefore throws ArgumentException.
        /// </summary>
        public BostonGridAnalysisLegendDescriptionProvider(BostonGridFlaechenfaerbung analyse, EditedFeature editedFeature)
        {
            this.EditedFeature = editedFeature;
            this.Analyse = analyse;
            if (editedFeature != EditedFeature.Color)
                throw new NotSupportedException();
            if (BostonGrid == null)
                throw new ArgumentException();
        }

        public bool IsSupported(EditedFeature ef)
        {
            return ef == EditedFeature.Color;
        }

        /// <summary>
        /// Analyse is set only in the constructor, from a BostonGridFlaechenfaerbung, so this cast
        /// yields null only when Analyse is null.
        /// </summary>
        protected BostonGridFlaechenfaerbung BostonGrid =>
            Analyse as BostonGridFlaechenfaerbung;

        public MapBasedAnalysis Analyse { get; private set; }

        public EditedFeature EditedFeature { get; private set; }

        public DescriptionType GetLegendDescriptionType()
        {
            // Runs the same two transformation steps as GetLegendDescription, so the reported type
            // matches the description that would be built; a null classification gives Invalid.
            var k = BostonGrid?.KlassifizierungCommon;
            var theKlass = Helper.TransformKlassifizierung(Analyse, k);
            theKlass = TransformKlassifizierung(theKlass);
            if (theKlass == null)
                return DescriptionType.Invalid;
            var descriptionType =
                AnalysisLegendDescriptionSupport.KlassifizierungDescriptionSupport.GetDescriptionType(theKlass);
            return descriptionType;
        }

        public ILegendDescription GetLegendDescription(LegendDescriptionRequirements requirements)
        {
            var bg = BostonGrid;
            if (bg == null)
                return null;
            var k = bg.KlassifizierungCommon;
            var theKlass = Helper.TransformKlassifizierung(Analyse, k);
            theKlass = TransformKlassifizierung(theKlass);
            var sizingContext = SizingContextHelper.GetSizingContext(bg);
            var desc = AnalysisLegendDescriptionSupport.KlassifizierungDescriptionSupport.GetDescription(theKlass, null,
                EditedFeature, sizingContext, requirements);
            // Statistics, the data caption and the formatter are added to the description the
            // support returned; ApplyStatistics compares that description's entry count against
            // the X-by-Y grid size.
            ApplyStatistics(desc);
            ApplyDataDescription(desc);
            ApplyFormatter(desc);
            // Records the X and Y class counts in the extended properties; with 3 X classes and 4
            // Y classes, this gives the 12 entries that ApplyStatistics expects.
            desc.ExtendedProperties[NumEntriesX, -1] = bg.KlassifizierungX.Klassen.Count;
            desc.ExtendedProperties[NumEntriesY, -1] = bg.KlassifizierungY.Klassen.Count;
            desc.SetDataDims(2);
            desc.SetPreferredClassLabel(GetPreferredClassLabel());

            return desc;
        }

        public const string NumEntriesX = "NumEntriesX";
        public const string NumEntriesY = "NumEntriesY";
        private const int FirstDataColumn = 1;

        /// <summary>
        /// The template is the pattern, then the Von, between and Bis texts for dimension 1, a "/"
        /// part, and the same three texts for dimension 2, with every part separated by "|".
        /// </summary>
        private static string GetPreferredClassLabel()
        {
            var valueDelimiter = "/";
            return
                "{Muster}" +
                "|{BostonGridWertText(Von,1)}" +
                "|{BostonGridZwischenText(1)}" +
                "|{BostonGridWertText(Bis,1)}" +
                "|" +
                valueDelimiter +
                "|{BostonGridWertText(Von,2)}" +
                "|{BostonGridZwischenText(2)}" +
                "|{BostonGridWertText(Bis,2)}";
        }

        protected virtual void ApplyDataDescription(ILegendDescription desc)
        {
            // Table columns 1 and 2 hold the X and Y data; their innermost captions are joined
            // with DataDescriptionDelimiter, so "Income" and "Age" become "Income/Age". If either
            // column is null, no caption is set.
            var col1 = BostonGrid.GeoSelectedTable.Columns[FirstDataColumn];
            var col2 = BostonGrid.GeoSelectedTable.Columns[FirstDataColumn + 1];
            if (col1 != null && col2 != null)
            {
                var datacap1 = col1.InnerMostColumnCaption;
                var datacap2 = col2.InnerMostColumnCaption;
                desc.SetDataDescription($"{datacap1}{DataDescriptionDelimiter}{datacap2}");
            }
        }

        public static char DataDescriptionDelimiter = '/';

        private void ApplyFormatter(ILegendDescription desc)
        {
            var clsDesc = desc as ClassificationDescription;
            // The assert records that a classification description without a formatter is expected
            // here; the null check below still returns quietly for any other description type.
            TraceHelper.Assert(clsDesc != null && clsDesc?.Formatter == null);
            if (clsDesc == null)
                return;
            var rt = BostonGrid.GetResultTable();
            var vc1 = rt.GetValueColumn(EditedFeature);
            // vc2 is searched among the columns other than vc1, so the two formatter parts come
            // from different value columns, passed in X, Y order.
            var vc2 = rt.Columns.Except(new[] {vc1}).GetValueColumn(EditedFeature);
            if (vc1 == null || vc2 == null)
                return;
            var vf = new VectorFormatter(vc1.TypeConverter, vc2.TypeConverter);
            clsDesc.Formatter = vf;
        }

        /// <summary>
        /// Returns null for null input. Otherwise, for each grid triple, it finds the common
        /// class's index in k and rewrites the class at that index in the clone. For example, an X
        /// class 0–10 "low" and a Y class 5–8 "young" give von (0,5), bis (10,8) and the label
        /// "low/young".
        /// </summary>
        private Klassifizierung TransformKlassifizierung(Klassifizierung k)
        {
            if (k == null)
                return k;
            var result = k.CloneTyped();
            var bg = BostonGrid;
            foreach (var tripel in bg.GetWerteklassenTripels())
            {
                var index = k.Klassen.IndexOf(tripel.WerteklasseCommon);
                var werteklasse = result.Klassen[index];
                werteklasse.von = new VectorValue(tripel.WerteklasseX.von, tripel.WerteklasseY.von);
                werteklasse.bis = new VectorValue(tripel.WerteklasseX.bis, tripel.WerteklasseY.bis);
                werteklasse.bezeichnung = tripel.WerteklasseX.bezeichnung + "/" + tripel.WerteklasseY.bezeichnung;
            }

            return result;
        }

        private void ApplyStatistics(ILegendDescription desc)
        {
            var clsDesc = desc as ClassificationDescription;
            if (clsDesc == null)
                return;
            var statInfos = GetVectorStatistics();
            if (statInfos == null)
                return;
            TraceHelper.Assert(clsDesc.Statistics == null);
            clsDesc.Statistics = new CommonStatistics();
            clsDesc.Statistics.Minimum = statInfos.Minimum;
            clsDesc.Statistics.Maximum = statInfos.Maximum;
            // With a 3×4 count grid but only 10 entries, the counts cannot be mapped one to one,
            // so only Minimum and Maximum are kept.
            if (statInfos.Belegungen.GetLength(0) * statInfos.Belegungen.GetLength(1) != clsDesc.Entries.Count)
            {
                clsDesc.StatisticsAvailability = StatisticsAvailability.Partial;
                return; // das Splitting hat nicht so gereicht, wie vom Klassifiker gewünscht
            }

            for (var i = 0; i < BostonGrid.KlassifizierungX.Count; i++)
            for (var j = 0; j < BostonGrid.KlassifizierungY.Count; j++)
            {
                // Entries are expected in row-major order, X outer and Y inner. With 4 Y classes,
                // X class 2 and Y class 1 map to entry 2*4+1 = 9.
                var k = i * BostonGrid.KlassifizierungY.Count + j;
                if (k < clsDesc.Entries.Count)
                {
                    var stat = new Statistics();
                    stat.HitCount = statInfos.Belegungen[i, j];
                    clsDesc.Entries[k].Statistics = stat;
                }
            }

            clsDesc.StatisticsAvailability = StatisticsAvailability.Complete;
        }

        /// <summary>
        /// Belegungen is indexed [X class, Y class]; Minimum and Maximum hold the raw values that
        /// had the smallest and largest numeric value in each dimension.
        /// </summary>
        private class VectorStatistics
        {
            public int[,] Belegungen { get; set; }
            public VectorValue Minimum { get; set; }
            public VectorValue Maximum { get; set; }
        }

        private VectorStatistics GetVectorStatistics()
        {
            var result = new VectorStatistics();
            var gridData = BostonGrid.GeoSelectedTable;
            // Reads columns 1 and 2 of every row in the geo-selected table; rows whose array is
            // null or not two values long are skipped.
            var multiData = GetMultiDaten(gridData, new[] {1, 2});
            var belegungen = new int[BostonGrid.KlassifizierungX.Count, BostonGrid.KlassifizierungY.Count];
            // The running bounds start at the opposite extremes so that the first finite value
            // replaces both; if no finite value is found, the min and max entries stay null and
            // the VectorValues get null parts.
            var minY = double.MaxValue;
            var maxY = double.MinValue;
            var minX = double.MaxValue;
            var maxX = double.MinValue;
            var minValues = new object[2];
            var maxValues = new object[2];
            foreach (var objv in multiData)
                if (objv != null && objv.Length == 2)
                {
                    UpdateMinMax(objv, 0, BostonGrid.KlassifizierungX.DataType, minValues, maxValues, ref minX, ref maxX);
                    UpdateMinMax(objv, 1, BostonGrid.KlassifizierungY.DataType, minValues, maxValues, ref minY, ref maxY);
                    var jx = BostonGrid.KlassifizierungX.AnalyseIndex(objv[0]);
                    var jy = BostonGrid.KlassifizierungY.AnalyseIndex(objv[1]);
                    // A value outside every class has AnalyseIndex -1; such a row still widens
                    // min/max above but adds no hit count.
                    if (jx != -1 && jy != -1) belegungen[jx, jy]++;
                }

            result.Belegungen = belegungen;
            result.Minimum = new VectorValue(minValues[0] as IComparable, minValues[1] as IComparable);
            result.Maximum = new VectorValue(maxValues[0] as IComparable, maxValues[1] as IComparable);
            return result;
        }

        /// <summary>
        /// Compares values as doubles through ForceToDouble but stores the original object, so the
        /// bounds keep the data's own type. NaN and infinity are ignored. Because the two tests are
        /// independent, the first value sets both bounds: for 3, 7, 5 the result is min 3 and max
        /// 7.
        /// </summary>
        private static void UpdateMinMax(object[] objValues, int valueIndex, Type dataType, object[] minValues,
            object[] maxValues, ref double dMin, ref double dMax)
        {
            var objValue = objValues[valueIndex];
            var dv = NumericSimulation.ForceToDouble(objValue, dataType);
            if (double.IsNaN(dv) || double.IsInfinity(dv))
                return;
            if (dv > dMax)
            {
                dMax = dv;
                maxValues[valueIndex] = objValue;
            }

            if (dv < dMin)
            {
                dMin = dv;
                minValues[valueIndex] = objValue;
            }
        }

        /// <summary>
        /// An iterator that yields one array per row, holding the values of colNrs in their given
        /// order, read through each column's PropertyDescriptor; rows are read only as the caller
        /// enumerates.
        /// </summary>
        public static IEnumerable<object[]> GetMultiDaten(IDataSource ds, int[] colNrs)
        {
            foreach (var row in ds)
            {
                var result = new object[colNrs.Length];
                for (var i = 0; i < result.Length; i++) result[i] = ds.Columns[colNrs[i]].PropertyDescriptor.GetValue(row);
                yield return result;
            }
        }

        IWindowlessContainer ILegendEntryHitInfoSelectionTarget.GetTargetContainer()
        {
            // Returns null when there is no analysis or when its layer is not a
            // WindowlessContainer.
            var o = BostonGrid?.AnalyseLayer;
            return o as WindowlessContainer;
        }

        /// <summary>
        /// Reads a single object's values by its ID from the aggregated table instead of scanning
        /// rows; returns null when the object has no ID or there is no table.
        /// </summary>
        protected object[] GetMultiDaten(int objectIndex, int[] colNrs)
        {
            var id = BostonGrid.ObjectID(objectIndex);
            if (id == null || BostonGrid.AggregatedTable == null) return null;
            var result = new object[colNrs.Length];
            for (var i = 0; i < result.Length; i++) result[i] = BostonGrid.AggregatedTable.GetValueByKey(id, colNrs[i]);
            return result;
        }

        /// <summary>
        /// Yields the virtual children whose aggregated column 1 and column 2 values lie within the
        /// hit entry's X and Y ranges. An interval entry supplies From and To as the range; a
        /// discrete entry uses its Value as both bounds.
        /// </summary>
        IEnumerable<IWindowlessComponent> ILegendEntryHitInfoSelectionTarget.GetMatchingChilds(
            LegendBuilderHitInfo hitInfo)
        {
            var layer = BostonGrid?.AnalyseLayer as IVirtualChildProvidingLayer;
            if (layer == null)
                yield break;
            if (BostonGrid.AggregatedTable == null)
                yield break;

            // If the hit entry is neither an interval nor a discrete class, no object matches.
            VectorValue min = null;
            VectorValue max = null;
            var ice = hitInfo?.LegendListEntry as IntervalClassEntry;
            if (ice != null)
            {
                min = ice.From as VectorValue;
                max = ice.To as VectorValue;
            }

            var dce = hitInfo?.LegendListEntry as DiscreteClassEntry;
            if (dce != null)
            {
                min = dce.Value as VectorValue;
                max = min;
            }

            if (ice == null && dce == null)
                yield break;

            for (var objectIndex = 0; objectIndex < layer.VChildCount; objectIndex++)
            {
                var id = BostonGrid.ObjectID(objectIndex);
                if (id == null) continue;
                var bMatches = true;
                // Column 1 is tested against the X bounds and column 2 against the Y bounds; a
                // missing value in either column excludes the object.
                for (var i = 1; i <= 2; i++)
                {
                    var objValue = BostonGrid.AggregatedTable.GetValueByKey(id, i) as IComparable;
                    if (objValue == null)
                    {
                        bMatches = false;
                        break;
                    }

                    var minValue = i == 1 ? min.ValueX : min.ValueY;
                    var maxValue = i == 1 ? max.ValueX : max.ValueY;
                    var bMatchesOne = false;
                    // A value equal to the lower bound always matches, which lets discrete entries
                    // (min equal to max) match even though the range test below is half-open; a
                    // null bound leaves that side open. For X bounds 0 and 10, X=0 matches and
                    // X=10 does not.
                    if (minValue != null && objValue.CompareTo(minValue) == 0)
                        bMatchesOne = true;
                    else if (minValue == null || objValue.CompareTo(minValue) >= 0)
                        if (maxValue == null || objValue.CompareTo(maxValue) < 0)
                            bMatchesOne = true;
                    bMatches &= bMatchesOne;
                    if (!bMatches)
                        break;
                }

                if (bMatches)
                {
                    var vchild = layer.GetVChild(objectIndex);
                    if (vchild != null)
                        yield return vchild;
                }
            }
        }

        /// <summary>
        /// Reads the element's X and Y values through its object ID and returns the first entry
        /// whose bounds contain both, or an empty array when the element is not a virtual child,
        /// has no ID or values, or matches no entry.
        /// </summary>
        IEnumerable<ILegendListEntry> IMapObjectLegendEntryProvider.GetMatchingEntriesForElement(
            IWindowlessComponent mow, IEnumerable<ILegendListEntry> entries)
        {
            var failResult = new ILegendListEntry[0];
            var vc = mow as IVirtualChild;
            if (vc == null)
                return failResult;
            if (BostonGrid?.KlassifizierungCommon == null)
                return failResult;
            var id = BostonGrid.ObjectID(vc.Index);
            if (id == null)
                return failResult;
            var x = BostonGrid.AggregatedTable.GetValueByKey(id, 1) as IComparable;
            var y = BostonGrid.AggregatedTable.GetValueByKey(id, 2) as IComparable;
            if (x == null || y == null)
                return failResult;
            // Working copies of the X and Y classifications are regenerated with one class, so
            // kx[0] and ky[0] can be reused. Each entry's bounds are written into that single
            // class, and Analyse is then used to test whether the value falls inside it.
            var kx = BostonGrid.KlassifizierungX.CloneTyped();
            kx.GenAequidistant(1, 0.0, 1.0);
            var ky = BostonGrid.KlassifizierungY.CloneTyped();
            ky.GenAequidistant(1, 0.0, 1.0);

            foreach (var entry in entries)
            {
                VectorValue minw, maxw;
                var ie = entry as IntervalClassEntry;
                if (ie != null)
                {
                    minw = (VectorValue) ie.From;
                    maxw = (VectorValue) ie.To;
                }
                else
                {
                    var de = entry as DiscreteClassEntry;
                    if (de == null)
                        continue;
                    minw = (VectorValue) de.Value;
                    maxw = minw;
                }

                kx[0].von = minw?.ValueX;
                kx[0].bis = maxw?.ValueX;
                ky[0].von = minw?.ValueY;
                ky[0].bis = maxw?.ValueY;

                var xClass = kx.Analyse(x);
                var yClass = ky.Analyse(y);
                // Only the first entry matching in both dimensions is returned, even if later
                // entries would also match.
                if (xClass == kx[0] && yClass == ky[0])
                    return new ILegendListEntry[] {entry};
            }

            return failResult;
        }
    }
}
