/*
 * Decides which browse results are offered, and which are preselected, as additional layers for
 * the maps already inserted. The constructor stores the current bounds and collects the normalized
 * file names that inserted maps propose. From the inserted maps it also derives the first filter
 * and whether insertion can be skipped. BrowseResultFilter keeps only additional-layer results
 * that cover more than 85 percent of those bounds and, for MELRANIA, were proposed. CompareNodes
 * and GetPreselectionScore both rank results by one cached overlap value, while the equality
 * comparer and the removal chooser are handed to the tree for duplicate handling.
 */
using BriveVik.Drawing;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.Coordinates;
using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.Maps.Providers.SpecialSupports;
using static BriveVik.Maps.Providers.Winforms.MapBrowserControls.MapSelectionTree;
using BriveVik.Projection;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LeafNodeInformation = BriveVik.Maps.Providers.Winforms.MapBrowserControls.MapSelectionTree.LeafNodeInformation;
using ChooseRemovedBrowseResultHandler = BriveVik.Maps.Providers.Winforms.MapBrowserControls.MapSelectionTree.ChooseRemovedBrowseResultHandler;

namespace BriveVik.Easymap.App.Factories.Dialogs
{
    internal class AdditionalLayerController
    {
        public string[] MelraniaTopoFiles { get; set; } = Array.Empty<string>();
        public List<string> LastSelectedConnectionStrings { get; set; } = new List<string>();
        /// <summary>
        /// Cache of overlap values keyed only by bounding box, so results sharing a box share a
        /// value. It stays valid because GeoBounds is set only in the constructor.
        /// </summary>
        private Dictionary<RectangleF, float> _nodeCompareValues = new Dictionary<RectangleF, float>();
        private AdditionalLayerTypes _initialFilter = AdditionalLayerTypes.VectorTiles;
        public AdditionalLayerController(IGeoBounds geoBounds, IEnumerable<ILogicalLayer> insertedMaps)
        {
            GeoBounds = geoBounds;
            InitMelraniaTopoFiles(insertedMaps);
            // Vector tiles are always offered. Layers are added to the first filter only when an
            // MELRANIA map is already inserted.
            if (insertedMaps.Any(_lm => _lm is MelraniaLogicalLayer)) _initialFilter |= AdditionalLayerTypes.Layer;
            // True when an inserted layer is already a decoration or topo-border layer, or when no
            // map is inserted at all.
            SkipInsertAdditionalLayers = insertedMaps.Any(_lm => IsAdditionalLayer(_lm)) || !insertedMaps.Any();
        }
        public IGeoBounds GeoBounds { get; private set; }
        public bool SkipInsertAdditionalLayers { get; private set; }
        /// <summary>
        /// Reduces a connection string to the lower-case file name of its display name. Two sources
        /// that differ only in folder or letter case therefore compare equal.
        /// </summary>
        static string NormalizeConnectionString(string connectionString)
        {
            string r = ConnectionStringHelper.GetDisplayFileName(connectionString);
            r = Path.GetFileName(r).ToLowerInvariant();
            return r;
        }
        void InitMelraniaTopoFiles(IEnumerable<ILogicalLayer> insertedMaps)
        {
            // Layers without a physical layer or map are skipped, only maps implementing
            // IAdditionalLayersProposal contribute, and Distinct drops repeated names.
            MelraniaTopoFiles = insertedMaps.Select(_ll => _ll.PhysicalLayer?.PhysicalMap).Where(_pl => _pl != null)
                                                  .OfType<IAdditionalLayersProposal>()
                                                  .SelectMany(_amp => _amp.GetProposedAdditionalLayerConnectionStrings()).Select(_lp => NormalizeConnectionString(_lp.ConnectionString))
                                                  .Distinct().ToArray();
        }
        /// <summary>
        /// The checks run in order and the first failing one rejects the result.
        /// </summary>
        public bool BrowseResultFilter(BrowseResult br)
        {
            if (!br.isAdditionalLayer) return false;
            if (!MatchesCoveredArea(br)) return false;
            if (!IsMelraniaSpecialMatch(br)) return false;
            return true;
        }
        private bool MatchesCoveredArea(BrowseResult br)
        {
            // Without a box or its projection the overlap cannot be computed, so the result is
            // rejected.
            if (br.boundingBox.IsEmpty || br.boundingBoxProj == null) return false;
            GeoBounds brBounds = new GeoBounds(br.boundingBox, SpatialReference.FromWktString(br.boundingBoxProj));
            float commonArea = GeoBounds.CommonAreaRate(brBounds);
            // The test is strict, so a rate of exactly 0.85 fails.
            return commonArea > 0.85f;
        }
        private bool IsMelraniaSpecialMatch(BrowseResult br)
        {
            // Only MELRANIA results must also be proposed by an inserted map.
            if (br.provider != "MELRANIA") return true;
            string normalized = NormalizeConnectionString(br.connectionString);
            bool topoMatch = MelraniaTopoFiles.Contains(normalized);
            return topoMatch;
        }
        public int CompareNodes(LeafNodeInformation node1, LeafNodeInformation node2)
        {
            // Negated so that higher values sort first.
            return -GetNodeCompareValue(node1.BrowseResult).CompareTo(GetNodeCompareValue(node2.BrowseResult));
        }
        private float GetNodeCompareValue(BrowseResult br)
        {
            // Unrankable results score 0 and sort last, and they are not cached.
            if (!br.isAdditionalLayer || br.boundingBox.IsEmpty || br.boundingBoxProj == null) return 0;
            float value = 0;
            if (_nodeCompareValues.TryGetValue(br.boundingBox, out value)) return value;
            GeoBounds brBounds = new GeoBounds(br.boundingBox, SpatialReference.FromWktString(br.boundingBoxProj));
            float commonArea1 = GeoBounds.CommonAreaRate(brBounds);
            float commonArea2 = brBounds.CommonAreaRate(GeoBounds);
            // Overlap measured from the controller's bounds weighs 80 percent and the reverse 20
            // percent. For example 0.9 and 0.5 give 0.72 + 0.1 = 0.82.
            float Result = (float)(commonArea1 * 0.8 + commonArea2 * 0.2);
            _nodeCompareValues[br.boundingBox] = Result;
            return Result;
        }
        public IEqualityComparer<BrowseResult> GetBrowseResultEqualityComparer()
        {
            return new TopoBrowseResultDuplicateComparer();
        }
        /// <summary>
        /// Picks one of two duplicates, the one with the smaller stand, or br1 on a tie. If either
        /// result or its stand is null, the other argument is returned.
        /// </summary>
        static BrowseResult ChooseRemovedBrowseResult(BrowseResult br1, BrowseResult br2)
        {
            if (br1 == null || br1.stand == null) return br2;
            if (br2 == null || br2.stand == null) return br1;
            int cmp = br1.stand.CompareTo(br2.stand);
            if (cmp > 0) return br2;
            else return br1;
        }
        public ChooseRemovedBrowseResultHandler GetRemovedBrowseResultChooser()
        {
            return ChooseRemovedBrowseResult;
        }
        public AdditionalLayerTypes GetInitialFilter()
        {
            return _initialFilter;
        }
        private static bool IsAdditionalLayer(ILogicalLayer l)
        {
            if (l is ILogicalDecorationLayer) return true;
            if (l is ILogicalTopoBorderLayer) return true;
            return false;

        }
        /// <summary>
        /// Previously chosen sources score 1000. MAPAPI starts at 501 and MELRANIA at 500, plus overlap
        /// times 100. For example MELRANIA at 0.9 gives 590.
        /// </summary>
        public int GetPreselectionScore(BrowseResult br)
        {
            if (!br.isAdditionalLayer) return 0;
            // LastSelectedConnectionStrings must hold normalized names, because the lookup
            // compares against the normalized form.
            if (LastSelectedConnectionStrings != null && LastSelectedConnectionStrings.Contains(NormalizeConnectionString(br.connectionString))) return 1000;
            // Providers other than MAPAPI and MELRANIA start at 0.
            int result = 0;
            if (br.provider == "MAPAPI") result = 501;
            else if (br.provider == "MELRANIA") result = 500;
            // The cast truncates, so 0.829 becomes 82.
            int rank = (int)(GetNodeCompareValue(br) * 100);
            result += rank;
            return result;
        }

        private class TopoBrowseResultDuplicateComparer : IEqualityComparer<BriveVik.Maps.Providers.Browsing.BrowseResult>
        {
            public bool Equals(BrowseResult br1, BrowseResult br2)
            {
                // Two MELRANIA results are duplicates when base path and layer name match. Any other
                // pair falls back to BrowseResult.Equals.
                if (br1.provider == "MELRANIA" && br2.provider == "MELRANIA")
                {
                    // object.Equals also treats two null base paths as equal.
                    if (!object.Equals(br1.pathBase, br2.pathBase)) return false;
                    if (br1.ebeneName != br2.ebeneName) return false;
                    return true;
                }
                return br1.Equals(br2);
            }

            public int GetHashCode(BrowseResult obj)
            {
                if (obj == null) return 0;
                // The hash uses the same two fields as Equals, so MELRANIA duplicates land in the same
                // bucket.
                if (obj.provider == "MELRANIA")
                    return EqualityComparer<object>.Default.GetHashCode(obj.pathBase) ^ EqualityComparer<object>.Default.GetHashCode(obj.ebeneName);
                return obj.GetHashCode();
            }
        }
    }
}
