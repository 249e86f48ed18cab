/*
 * Names districts after the most important element of a decoration layer whose elements provide
 * importance levels. It works in two phases. StartGetNames fills m_representants once: each
 * decoration element's representative point is picked against a temporary aggregation layer bound
 * to the structure, and the element is recorded under the key of every district hit. GetNameFor
 * then takes the recorded list for a district, and GetBestFittingElement picks the highest
 * importance, breaking ties by Manhattan distance to the district's representative point.
 * StartGetNames must come first; with an empty map every lookup returns null.
 */
using BriveVik.Common.Interfaces;
using BriveVik.Common.Utilities;
using BriveVik.Drawing;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using System;
using System.Collections.Generic;

namespace BriveVik.Easymap.Aggregation.Commands.Bearbeiten.NamingAlgorithms
{
    /// <summary>
    /// Geography dependent naming algorithm using importance element based logical layer
    /// </summary>
    public class DistrictNamingByImportanceLevelLayerAlgorithm : IDistrictNamingAlgorithm
    {
        public DistrictNamingByImportanceLevelLayerAlgorithm() { }

        /// <summary>
        /// Requires a Districts target and a decoration-layer source whose element type matches
        /// IImportanceLevelProvider. The same sanity rule applies: at least 5 source elements and
        /// no fewer than the structure has.
        /// </summary>
        public override bool CanUseFor(AggregationStructure ast, IGeographicStructure namingSource)
        {
            if (ast.StructureType != AggregationStructure.AggregationStructureTypes.Districts)
                return false;
            if (!(namingSource is ILogicalDecorationLayer sourceLayer))
                return false;
            if (!TypeHelpers.MatchType(sourceLayer.ElementType, typeof(IImportanceLevelProvider)))
                return false;
            // sanity:
            if (sourceLayer.Elements.Count < ast.Elements.Count
                || sourceLayer.Elements.Count < 5)
                return false;
            return true;
        }

        /// <summary>
        /// Point-geometry structures need AggregationAreaLayerForPoints for picking; all others use
        /// a plain AggregationAreaLayer. The layer serves only as a hit-test helper.
        /// </summary>
        AggregationAreaLayer GetLayerForTest()
        {
            if (m_ast.GeometryType == GeometricDimension.Point)
                return new AggregationAreaLayerForPoints();
            return new AggregationAreaLayer();
        }

        /// <summary>
        /// fill internal elements
        /// </summary>
        void FillRepresentants(IProgressReporterEx pr)
        {
            var ast = GetLayerForTest();
            // Binding the structure lets Pick return the districts at a point. It is unbound again
            // after the loop so that the temporary layer does not keep referring to it.
            ast.Structure = m_ast;

            var pea = new ProgressEventArgs(this, string.Empty);
            pea.Text = Command_Resources.DistrikteBenennen_Progress_ErmittelnDerPunkte;
            pr.RaiseProgressChanged(pea);
            foreach (ILayerElement lel in m_namingSource.Elements)
            {
                PointF pt = lel.RepresentativePoint;
                var args = new PickArgs(pt, StylingContextExtensions.CreateDummyContext(), null, 0f);
                var list = ast.Pick(args);
                foreach (ILayerElement lelAst in list)
                {
                    List<ILayerElement> alst;
                    // The list for a district is created when that district is hit for the first
                    // time. Later hits append to it.
                    if (!m_representants.TryGetValue(lelAst.Key, out alst))
                    {
                        alst = new List<ILayerElement>();
                        m_representants[lelAst.Key] = alst;
                    }
                    alst.Add(lel);
                }
                // Progress is derived from the element's Index. For example, index 50 of 200
                // elements reports 25 percent.
                pea.Percent = (((float)lel.Index) * 100.0f / m_namingSource.Elements.Count);
                pr.RaiseProgressChanged(pea);
            }

            ast.Structure = null;
            pea.Finished = true;
            pr.RaiseProgressChanged(pea);
        }

        /// <summary>
        /// Maps a district key to the decoration elements whose representative points fell inside
        /// that district. One element can appear under several keys if Pick returns more than one
        /// district.
        /// </summary>
        Dictionary<object, List<ILayerElement>> m_representants = new Dictionary<object, List<ILayerElement>>();

        /// <summary>
        /// using "Manhattan metric" (no actual distance does matter, the coordinates are 
        /// in quaratic projection (WebMercator)
        /// </summary>
        /// <param name="lel">Element 1</param>
        /// <param name="fpt">Element 2</param>
        /// <returns></returns>
        static double DistanzQ(ILayerElement lel, PointF fpt)
        {
            // Sum of the absolute coordinate differences. For example, (3,4) against (0,0) gives
            // 7.
            var rp = lel.RepresentativePoint;
            double distanzQ = Math.Abs(rp.X - fpt.X) + Math.Abs(rp.Y - fpt.Y);
            return distanzQ;
        }

        /// <summary>
        /// Find specific element
        /// </summary>
        /// <param name="lel">The element, that anchors the search point</param>
        /// <param name="lst">List of elements that are present at the representative position of <paramref name="lel"/>.</param>
        /// <returns>An element</returns>
        ILayerElement GetBestFittingElement(ILayerElement lel, List<ILayerElement> lst)
        {
            ILayerElement minLel = null;
            RectangleF rcMin = RectangleF.Empty;
            var pt0 = lel.RepresentativePoint;
            // Starting at 0 does no harm: the first candidate is always taken through the minLel
            // == null branch, so negative importances still compete correctly.
            double fBestImportance = 0.0;
            foreach (var lelChild in lst)
            {
                var iip = lelChild as IImportanceLevelProvider;
                // Elements without an importance level are skipped. If none of the listed elements
                // has one, the result is null.
                if (iip == null)
                    continue;
                bool bTakeThis = false;
                double fImportance = iip.GetImportance();
                if(minLel == null)
                {
                    bTakeThis = true;
                }
                else if(fImportance > fBestImportance)
                {
                    bTakeThis = true;
                }
                else if(fImportance == fBestImportance)
                {
                    // On equal importance, only a strictly nearer element replaces the current
                    // choice. With importance 2 for both and distances 5 then 3, the second one
                    // wins; at equal distance the earlier one stays.
                    if(DistanzQ(minLel,pt0) > DistanzQ(lelChild, pt0) )
                        bTakeThis = true;
                }

                if(bTakeThis)
                {
                    minLel = lelChild;
                    fBestImportance = fImportance;
                }
            }
            return minLel;
        }

        public override string Description => NamingAlgorithms_Resources.DistrictNamingByImportanceLevelLayerAlgorithmDesc;

        public override void StartGetNames(IProgressReporterEx pr)
        {
            FillRepresentants(pr);
        }

        public override string GetNameFor(object key)
        {
            // Districts that no decoration element was recorded for get no name.
            if (!m_representants.TryGetValue(key, out List<ILayerElement> alst))
                return null;
            var lel = m_ast.Elements[key];
            if (lel == null)
                return null;
            var elemSource = GetBestFittingElement(lel, alst);
            if(elemSource == null)
                return null;
            return GetElementName(elemSource);
        }
    }
}
