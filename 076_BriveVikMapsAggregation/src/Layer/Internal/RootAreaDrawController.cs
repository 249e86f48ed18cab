/*
 * Picks the fill brush for a map area from the aggregation keys one level below it. OnDraw filters
 * those keys and then returns no brush, the single key's stored brush, or a hatch brush striped in
 * the colours of several keys. parent and brushes must be set before OnDraw runs.
 * SetMultiBrushProperties takes the stripe width and style from the default style. GetMultiBrush
 * caches the last colour list and brush so that neighbouring areas with the same colours reuse a
 * clone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.SpecialBrushes;
using BriveVik.Maps.Aggregation.Layer.SpecialStyles;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.Common.Registry;
using SystemColor = System.Drawing.Color;
using SystemDataRowState = System.Data.DataRowState;

namespace BriveVik.Maps.Aggregation.Layer.Internal
{
    public abstract class RootAreaDrawController
    {
        /// <summary>
        /// Stored brush per aggregation key, looked up by OnDraw and GetMultiBrush.
        /// </summary>
        public Dictionary<object, _PenBrush> brushes;

        protected abstract AreaLayerStyle GetDefaultStyle();

        private static System.Collections.IComparer s_defKeyComparer = new _DefKeyComparer();
        /// <summary>
        /// Cap on stripe colours per hatch brush, read from the registry with a default of 100.
        /// </summary>
        private static int s_maxSchraffur = Registry.Default.ReadValue("Settings", "MaxMultiAssignHatch", 100);

        class _DefKeyComparer : IComparer
        {
            public int Compare(object obj1, object obj2)
            {
                // Null and DBNull count as equal and sort before every other key; other pairs use
                // Comparer.Default.
                bool zero1 = obj1 == null || obj1 is System.DBNull;
                bool zero2 = obj2 == null || obj2 is System.DBNull;
                if (zero1 && zero2) return 0;
                if (zero1) return -1;
                if (zero2) return 1;
                return Comparer.Default.Compare(obj1, obj2);
            }
        }

        public AggregationBaseLayer parent;

        List<BriveVik.Drawing.Color> letzteFarben;
        Brush letzterMultiBrush;

        float m_fMultiBrushHatchWidth = 5.0f;
        HatchStyle m_MultiBrushHatchStyle = HatchStyle.BackwardDiagonal;

        public static bool IsAggregatableBrush(_PenBrush pb)
        {
            return IsAggregatableBrush(pb.Brush, pb.Pen);
        }

        public static bool IsAggregatableBrush(BriveVik.Drawing.Brush b, BriveVik.Drawing.Pen p)
        {
            // Only fill-only brushes can be merged: with no pen, or a pen whose alpha is 0,
            // nothing is drawn beyond the fill colour.
            if ((b is SolidBrush) || (b is HatchBrush) || (b is WideHatchBrush))
                return (p == null) ? true : (p.Color.A == 0); // kein Pen oder optisch kein Pen
            return false;
        }

        protected RootAreaDrawController()
        {
        }
        protected virtual bool IsInElementFilter(object aggrKey)
        {
            return true;
        }

        public bool OnDraw(object sender, AreaPaintEventArgs args)
        {
            args.Brush = null;

            // es interessieren Key der nachfolgenden Strukturebene
            var aggrKeys = AggregationStructure.GetAggregationKeys(parent.Structure, args.AreaKey);
            if (aggrKeys == null)
                return false;

            var keysInFilter = new ArrayList();

            foreach (var aggrKey in aggrKeys)
            {
                if (IsInElementFilter(aggrKey))
                    keysInFilter.Add(aggrKey);
            }

            if (keysInFilter.Count == 0)
                return false;

            // A single key uses its own brush without cloning, so ShouldDisposeObjects is not set
            // here.
            if (keysInFilter.Count == 1)
            {
                _PenBrush pb = null;
                if (brushes.TryGetValue(keysInFilter[0], out pb) && pb != null)
                {
                    if (IsAggregatableBrush(pb))
                        args.Brush = pb.Brush;
                }
                return args.Brush != null;
            }

            try
            {
                // Sorting fixes the stripe order regardless of key order. If the keys cannot be
                // compared with each other, the exception is swallowed and the keys stay in their
                // original order.
                keysInFilter.Sort(s_defKeyComparer);
            }
            catch
            {
            }

            args.Brush = GetMultiBrush(args.AreaKey, keysInFilter);
            // The multi brush is always newly created or cloned, so the receiver disposes it after
            // drawing.
            args.ShouldDisposeObjects = true;
            return args.Brush != null;
        }

        public void SetMultiBrushProperties()
        {
            // The defaults are reset first, so a missing parent or style leaves width 5 and
            // BackwardDiagonal.
            this.m_fMultiBrushHatchWidth = 5.0f;
            this.m_MultiBrushHatchStyle = HatchStyle.BackwardDiagonal;

            if (parent == null)
                return;

            var lls = GetDefaultStyle();

            if (lls == null)
                return;

            this.m_fMultiBrushHatchWidth = lls.HatchWidth;
            this.m_MultiBrushHatchStyle = lls.HatchStyle;
        }

        private Brush GetMultiBrush(object baseKey, ArrayList aggrKeys)
        {
            var colors = new List<BriveVik.Drawing.Color>();

            // Reuse is only possible when an earlier call cached both the colours and the brush.
            bool sameColors = letzterMultiBrush != null && letzteFarben != null;

            foreach (var aggrKey in aggrKeys)
            {
                _PenBrush pb = null;

                if (brushes.TryGetValue(aggrKey, out pb) && pb != null)
                {
                    BriveVik.Drawing.Brush lbrush = pb.Brush;
                    if (lbrush != null)
                    {
                        BriveVik.Drawing.Color col = CommonBrush.GetRepresentativeColor(lbrush);
                        colors.Add(col);
                        // Compares colour by colour against the cache. Last [red, blue] and now
                        // [red, blue] stays true, while [blue, …] turns false at once.
                        sameColors = sameColors && colors.Count <= letzteFarben.Count && letzteFarben[colors.Count - 1] == col;
                        // The check runs after the add, so at most s_maxSchraffur + 1 colours are
                        // collected.
                        if (colors.Count > s_maxSchraffur)
                            break;
                    }
                }
            }

            if (colors.Count == 0)
                return null;

            // Checks that the lengths match, since [red] alone would pass the prefix test against
            // [red, blue].
            sameColors = sameColors && colors.Count == letzteFarben.Count;

            if (sameColors)
            {
                return (Brush)letzterMultiBrush.Clone();
            }

            var retval = WideHatchBrushExtensions.CreateWideHatchBrushOptimized(colors.ToArray(), this.m_fMultiBrushHatchWidth, this.m_MultiBrushHatchStyle);

            letzteFarben = colors;

            if (letzterMultiBrush != null)
                letzterMultiBrush.Dispose();
            // The cache keeps its own clone, so disposing retval by the caller leaves the cached
            // brush valid.
            letzterMultiBrush = (Brush)retval.Clone();

            return retval;
        }
    }
}
