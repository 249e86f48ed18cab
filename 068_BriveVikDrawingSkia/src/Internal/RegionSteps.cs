/*
 * Records region operations as steps and converts or transforms their operands for Skia. A
 * RegionStep captures one operation kind, an operand that is cloned or boxed, a combine mode, and
 * the calling member and line, numbered in creation order. Helpers.TransformIt maps an operand
 * through a Matrix into a new Skia object, and ToRegion turns an operand into an SKRegion. Both
 * dispatch on runtime type and throw ArgumentException for any other type, including null.
 */
namespace BriveVik.Drawing.Skia.Internal
{
    using global::BriveVik.Drawing.Drawing2D;
    using global::BriveVik.Drawing.Skia.Extensions;

    using SkiaSharp;

    using System;
    using System.Runtime.CompilerServices;

    public class RegionStep
    {
        /// <summary>
        /// Shared by all instances and read and incremented by the Count initializer, so the first
        /// step gets 0 and each later step gets the next number.
        /// </summary>
        private static int globalCount;

        private RegionStep(KindOfOperation kindOfOperation, object operand, CombineMode combineMode, string caller, int line)
        {
            this.KindOfOperation = kindOfOperation;

            // A null operand leaves both Operand and OperandType null, so consumers must check
            // before using them.
            if (operand != null)
            {
                Operand = operand;
                OperandType = operand.GetType().Name.ToString();
            }

            CombineMode = combineMode;
            Caller = caller;
            Line = line;
        }

        /// <summary>
        /// The region is cloned through ICloneable so later changes to the caller's region do not
        /// alter the recorded step. A non-ICloneable region makes the cast throw
        /// InvalidCastException, while null passes through as a null operand.
        /// </summary>
        public RegionStep(KindOfOperation kindOfOperation, IRegion region = null, CombineMode combineMode = CombineMode.Replace, [CallerMemberName] string caller = "", [CallerLineNumber] int line = -1)
            : this(kindOfOperation, ((ICloneable)region)?.Clone(), combineMode, caller, line)
        {
        }

        public RegionStep(KindOfOperation kindOfOperation, SKPath path, CombineMode combineMode = CombineMode.Replace, [CallerMemberName] string caller = "", [CallerLineNumber] int line = -1)
        : this(kindOfOperation, (object)path, combineMode, caller, line)
        {
        }

        /// <summary>
        /// The PointF is boxed, so the step holds its own copy of the value.
        /// </summary>
        public RegionStep(KindOfOperation kindOfOperation, PointF point, CombineMode combineMode = CombineMode.Replace, [CallerMemberName] string caller = "", [CallerLineNumber] int line = -1)
        : this(kindOfOperation, (object)point, combineMode, caller, line)
        {
        }

        /// <summary>
        /// Unlike the region, SKPath and point overloads, this overload and the IGraphicsPath one
        /// require an explicit combine mode.
        /// </summary>
        public RegionStep(KindOfOperation kindOfOperation, RectangleF rect, CombineMode combineMode, [CallerMemberName] string caller = "", [CallerLineNumber] int line = -1)
        : this(kindOfOperation, (object)rect, combineMode, caller, line)
        {
        }

        public RegionStep(KindOfOperation kindOfOperation, IGraphicsPath path, CombineMode combineMode, [CallerMemberName] string caller = "", [CallerLineNumber] int line = -1)
        : this(kindOfOperation, (object)path, combineMode, caller, line)
        {
        }

        /// <summary>
        /// Field initializers run before the constructor body, so numbering follows construction
        /// order across all instances.
        /// </summary>
        public int Count = RegionStep.globalCount++;

        public KindOfOperation KindOfOperation { get; }

        public object Operand { get; }

        public string OperandType { get; }

        public CombineMode CombineMode { get; }

        public string Caller { get; }

        public int Line { get; }
    }

    internal static class Helpers
    {
        internal static object TransformIt(this object input, Matrix matrix, string id)
        {
            // Cases are tried in order and type patterns never match null, so a null input falls
            // to the default and throws.
            switch (input)
            {
                // The region's ClipPath is transformed and wrapped in a new SKRegion.
                case SkiaRegion skiaRegion:
                    return TransformSkiaRegion(matrix, skiaRegion, id);

                // Raw regions go through their boundary path, so the result is a region rebuilt
                // from the transformed outline.
                case SKRegion region:
                    return TransformRegion(matrix, region, id);

                case SKPath skPath:
                    return TransformSKPath(skPath, matrix, id);

                case PointF point:
                    return point.TransformPoint(matrix);

                case IGraphicsPath iGrapicsPath:
                    return TransformIGraphicsPath(matrix, iGrapicsPath);

                case RectangleF rect:
                    return TransformRect(matrix, rect);

                default:
                    throw new ArgumentException();
            }
        }

        private static object TransformIGraphicsPath(Matrix matrix, IGraphicsPath path)
        {
            // Converting into a fresh SKPath keeps the source IGraphicsPath untouched by the
            // transform.
            var skPath = new SKPath(path.ToSkia());

            skPath.Transform(matrix.ToSkia());

            return skPath;
        }

        private static object TransformRect(Matrix matrix, RectangleF rect)
        {
            return rect.TransformRect(matrix);
        }

        private static SKRegion TransformSkiaRegion(Matrix matrix, SkiaRegion skiaRegion, string id)
        {
            return new(TransformSKPath(skiaRegion.ClipPath, matrix, id));
        }

        private static SKPath TransformSKPath(this SKPath skPath, Matrix matrix, string id)
        {
            // Null passes through as null instead of throwing here.
            if (skPath == null)
            {
                return null;
            }

            // Only the copy is transformed, never the caller's path.
            SKPath newSkPath = new(skPath);

            // Entries whose target has been collected are pruned before the source path is added,
            // so the list only grows with live paths.
            _allPaths.RemoveAll(w => !w.TryGetTarget(out _));
            _allPaths.Add(new System.WeakReference<SKPath>(skPath));

            newSkPath.Transform(matrix.ToSkia());

            return newSkPath;
        }

        private static SKRegion TransformRegion(Matrix matrix, SKRegion region, string id)
        {
            SKRegion newRegion = new(TransformSKPath(region.GetBoundaryPath(), matrix, id));

            return newRegion;
        }

        internal static SKRegion ToRegion(this object input)
        {
            switch (input)
            {
                // Returned as the same instance, not a copy, so changes to the result affect the
                // input.
                case SKRegion region:
                    return region;

                case SKPath path:
                    return new SKRegion(path);

                case IGraphicsPath skPath:
                    SKRegion newSkRegion = new(skPath.ToSkia());

                    return newSkRegion;

                // ToSkiaI gives an integer rectangle, which is what this SKRegion constructor
                // takes.
                case RectangleF rect:
                    return new SKRegion(rect.ToSkiaI());

                // PointF operands and null land here and throw.
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Weak references record source paths without keeping them alive.
        /// </summary>
        private static System.Collections.Generic.List<
                System.WeakReference<SKPath>
              > _allPaths = new();
    }

    public enum KindOfOperation
    {
        Set,

        Empty,

        Merge,

        Translate,

        Realize,
    }
}
