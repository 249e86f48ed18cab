/*
 * Keeps an ordered list of region steps that together describe a region and computes the result
 * lazily. Each Add marks the helper dirty and rewrites the list. A path combine followed by a
 * transform is reordered so the transform runs first and the combine uses a pre-transformed path.
 * The first transform pair found is then merged into one. The Realize methods recompute only when
 * the helper is dirty, caching the folded result, its region, and a path from a special-mode fold.
 */
using BriveVik.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;
using BriveVik.Drawing.Skia.Extensions;
using BriveVik.Drawing.Skia.Internal.RegionStep;


namespace BriveVik.Drawing.Skia.Internal
{
    internal class SkiaRegionHelper
    {
        /// <summary>
        /// Ordered steps; each one is applied to the result of the step before it.
        /// </summary>
        internal readonly List<RegionStepBase> Steps = [];
        /// <summary>
        /// Result of the last fold over Steps, kept until IsDirty is set again.
        /// </summary>
        IPathOrRegion _lastPathOrRegion;
        SKRegion _lastRegion;
        /// <summary>
        /// Id of the last step folded, or -1 before any realization.
        /// </summary>
        int _lastStepId = -1;
        SKPath _newLastPath;


        public SkiaRegionHelper() { }


        public SkiaRegionHelper(SkiaRegionHelper original)
        {
            // The list is copied, so adding to one helper doesn't change the other; the step
            // objects and cached results are shared.
            Steps = new List<RegionStepBase>(original.Steps);
            IsDirty = original.IsDirty;
            _lastStepId = original._lastStepId;

            _lastPathOrRegion = original._lastPathOrRegion;
            _lastRegion = original._lastRegion;
            _newLastPath = original._newLastPath;
        }


        public bool IsDirty { get; set; }


        internal void Add(RegionStepBase step)
        {
            IsDirty = true;
            Steps.Add(step);
            // Combine-then-transform pairs are rewritten first, so a transform moved forward can
            // then be merged with an earlier transform.
            FixTransformAfterCombinePath();
            OptimizeTransformSteps();
        }


        void FixTransformAfterCombinePath()
        {
            // Runs until no pair remains. Combine(P) then Transform(M) becomes Transform(M) then
            // Combine(P transformed by M), which gives the same region.
            while (true)
            {
                (RegionStepCombinePath combineStep, RegionStepTransform transformAfter) t = Steps.FindFirstPair<
                    RegionStepCombinePath, RegionStepTransform, RegionStepBase>();
                if (t.combineStep == null && t.transformAfter == null)
                {
                    break;
                }

                RegionStepCombinePath theCombineStep = t.combineStep;
                RegionStepTransform theTransformAfter = t.transformAfter;

                var transformedPath = new SKPath(theCombineStep.Path);
                transformedPath.Transform(theTransformAfter.Matrix.ToSkia());
                var transoformedStep = new RegionStepCombinePath(transformedPath, theCombineStep.CombineMode);
                // The transform's index is looked up after the removal because removing shifts the
                // later indexes.
                Steps.Remove(theCombineStep);
                Steps.Insert(Steps.IndexOf(theTransformAfter) + 1, transoformedStep);
            }
        }


        void OptimizeTransformSteps()
        {
            (RegionStepTransform first, RegionStepTransform last) transforms = Steps
                .FindFirstPair<RegionStepTransform, RegionStepTransform, RegionStepBase>();
            if (transforms.first == null && transforms.last == null)
            {
                return;
            }

            RegionStepTransform firstTransform = transforms.first;
            RegionStepTransform lastTransform = transforms.last;

            Drawing.Drawing2D.Matrix matrix1 = firstTransform.Matrix;
            Drawing.Drawing2D.Matrix matrix2 = lastTransform.Matrix;

            var newMatrix = new Drawing.Drawing2D.Matrix(matrix1);
            // Append applies matrix2 after matrix1, which matches the step order.
            newMatrix.Multiply(matrix2, MatrixOrder.Append);

            int pos = Steps.IndexOf(firstTransform);
            // Removes the first transform and the step right after it, which is taken to be the
            // second transform.
            Steps.RemoveRange(pos, 2);
            // If the product is the identity, both steps are dropped; otherwise the merged step
            // keeps the later Id.
            if (!newMatrix.IsIdentity)
            {
                Steps.Insert(pos, new RegionStepTransform(newMatrix, lastTransform.Id));
            }
        }


        public SKRegion Realize()
        {
            RealizeCached();
            return _lastRegion;
        }


        public IPathOrRegion RealizePathOrRegion()
        {
            RealizeCached();
            return _lastPathOrRegion;
        }


        public SKPath NewRealizePath()
        {
            RealizeCached();
            return _newLastPath;
        }


        /// <summary>
        /// Folds all steps from null in special mode. Returns a copy of a final path, else the
        /// boundary of a non-empty final region, else an empty path.
        /// </summary>
        public SKPath MergeAllSteps()
        {
            IPathOrRegion current = null;

            foreach (RegionStepBase step in Steps)
            {
                current = step.DoIt(current, true);
            }

            if (current is RegionStepSetPath sp)
            {
                return new SKPath(sp.Path);
            }

            if (current != null)
            {
                SKRegion region = current.ExtractRegion();
                if (region?.Bounds.IsEmpty == false)
                {
                    return region.GetBoundaryPath();
                }
            }

            return new SKPath();
        }


        void RealizeCached()
        {
            // Only the first call after a change does the work; later calls return the cached
            // values.
            if (IsDirty)
            {
                (_lastPathOrRegion, _lastStepId) = RealizeInner(_lastPathOrRegion, _lastStepId, Steps);
                _newLastPath = MergeAllSteps();
                // Null when the fold produced nothing.
                _lastRegion = _lastPathOrRegion?.ExtractRegion();
                IsDirty = false;
            }
        }


        internal static (IPathOrRegion, int) RealizeInner(IPathOrRegion lastResult, int lastStepIndex,
            List<RegionStepBase> steps)
        {
            IPathOrRegion result = lastResult;
            // Every step is applied in order, starting from lastResult rather than from null.
            result = steps.Aggregate(result, (current, step) => step.DoIt(current));
            if (steps.Any())
            {
                lastStepIndex = steps.Last().Id;
            }

            return (result, lastStepIndex);
        }


        /// <summary>
        /// True only when the realized result is a set-path step; the returned path is that step's
        /// own object, not a copy.
        /// </summary>
        internal bool TryToConvertToPath(out SKPath path)
        {
            Realize();
            if (_lastPathOrRegion is RegionStepSetPath setPath)
            {
                path = setPath.Path;
                return true;
            }

            path = null;
            return false;
        }
    }
}
