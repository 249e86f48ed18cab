/*
 * Extension helpers for windowless components: they test the size and move modes, walk up the
 * parent chain, forward BeginInit/EndInit to ISupportInitialize, compute visible areas and scaled
 * root locations, visit a subtree, and read or set position and size through Location. The setters
 * change Location only when IsMoveable or IsSizable allows it and otherwise do nothing, while
 * SetWidth and SetHeight reject non-positive values in either case.
 */
using System;
using System.Linq;

using BriveVik.Common.Utilities;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;

using BriveVik.Common.Interfaces.ControlBehaviour;
using System.ComponentModel;

namespace BriveVik.WindowlessComponents
{
    public static class WindowlessComponentExtensionMethods
    {
        /// <summary>
        /// Free and Concentric modes both count as sizable; every other mode blocks SetWidth and
        /// SetHeight.
        /// </summary>
        public static bool IsSizable(this IWindowlessComponent wc)
        {
            SizeMode mm = wc.SizeMode;
            bool result = mm == SizeMode.Free || mm == SizeMode.Concentric;
            return result;
        }

        /// <summary>
        /// Concentric sizing keeps the aspect ratio, which is why SetWidth and SetHeight apply one
        /// factor to both axes in that mode.
        /// </summary>
        public static bool KeepAspectRatio(this IWindowlessComponent wc)
        {
            bool result = wc.SizeMode == SizeMode.Concentric;
            return result;
        }

        public static bool IsMoveable(this IWindowlessComponent wc)
        {
            bool result = (wc.MoveMode == MoveMode.Free);
            return result;
        }


        public static IWindowlessComponent GetRoot(this IWindowlessComponent wc)
        {
            // Reads the root from the parent's host control, so a component without a parent
            // yields null.
            return wc?.Parent?.Control.Root;
        }


        public static T FindTypedParent<T>(this IWindowlessComponent wc)
            where T : class
        {
            if (wc == null)
            {
                return null;
            }
            // The component itself is checked before climbing, so the first match on the way up,
            // wc included, is returned; null when the chain ends without one.
            if (TypeHelpers.MatchType(wc.GetType(), typeof(T)))
            {
                return wc as T;
            }
            if (wc.Parent == null)
            {
                return null;
            }
            return FindTypedParent<T>(wc.Parent);
        }

        public static void BeginInit(this IWindowlessComponent wc)
        {
            // Components that do not implement ISupportInitialize are left alone; EndInit below
            // follows the same rule.
            ISupportInitialize isi = wc as ISupportInitialize;
            if (isi != null)
            {
                isi.BeginInit();
            }
        }

        public static void EndInit(this IWindowlessComponent wc)
        {
            ISupportInitialize isi = wc as ISupportInitialize;
            if (isi != null)
            {
                isi.EndInit();
            }
        }

        public static void InvalidateExtra(
            this System.Windows.Forms.Control control,
            ParallelogramF par,
            int invalidateExtraPixel)
        {
            // Grows the bounding box by the extra pixels on every side and rounds up to whole
            // pixels; e.g. bounds (10.2, 5, 20, 8) with 2 extra become (8.2, 3, 24, 12), and
            // Rectangle.Ceiling gives (9, 3, 24, 12). A null control skips the invalidation.
            var parBoundsF = par.Bounds.ToGDI();
            parBoundsF.Inflate(invalidateExtraPixel, invalidateExtraPixel);
            control?.Invalidate(System.Drawing.Rectangle.Ceiling(parBoundsF));
        }

        /// <summary>
        /// An invisible component, one without a viewport, or one whose ancestor has an empty area
        /// yields an empty area; otherwise the viewport is clipped by the parent's area,
        /// recursively up the chain.
        /// </summary>
        public static ParallelogramF GetEffectiveVisibleArea(this WindowlessComponent wc)
        {
            if (wc == null)
            {
                throw new ArgumentNullException("wc");
            }

            if (wc.Visible == false)
            {
                return ParallelogramF.Empty;
            }
            var v = wc.Viewport;
            if(v==null)
            {
                return ParallelogramF.Empty;
            }

            if (wc.Parent != null)
            {
                var pv = wc.Parent.GetEffectiveVisibleArea();
                if (pv.IsEmpty())
                {
                    return ParallelogramF.Empty;
                }

                // For a container, the parent's area is first mapped through its InverseTransform
                // before the clip.
                var wcc = wc as WindowlessContainer;
                if (wcc != null)
                {
                    pv = pv.Transform(wcc.InverseTransform);
                }
                // Only the bounding boxes are intersected, so the result is an axis-aligned
                // rectangle even when the viewport is skewed.
                var rect = v.Bounds;
                rect.Intersect(pv.Bounds);
                v = new ParallelogramF(rect);
            }

            return v;
        }

        /// <summary>
        /// Returning false stops the walk from entering that element's children.
        /// </summary>
        public delegate bool ElementOperation(IWindowlessComponent e, object infos);

        public static void RecursiveCall(
            this IWindowlessComponent wc,
            ElementOperation eo,
            object infos)
        {
            // Visits the element before its children; a false result prunes only that branch, and
            // siblings are still visited.
            bool handled = eo(wc, infos);
            if (!handled)
            {
                return;
            }
            var wcc = wc as IWindowlessContainer;
            if (wcc != null)
            {
                for (int i = 0; i < wcc.Childs.Count; ++i)
                {
                    RecursiveCall(wcc.Childs[i], eo, infos);
                }
            }
        }


        public static ParallelogramF GetScaledRootLocation(this IWindowlessComponent wc)
        {
            // Null when the component or its Location is null; otherwise ScaledLocation is mapped
            // by OuterCompositeTransform.
            if (wc?.Location == null)
            {
                return null;
            }
            return wc.ScaledLocation.Transform(wc.OuterCompositeTransform);
        }


        public static float GetLeft(this IWindowlessComponent wc)
        {
            return wc.Location.Normalized.Bounds.Left;
        }
        public static void SetLeft(this IWindowlessComponent wc, float value)
        {
            // A component that is not moveable ignores the call; otherwise the shift is the
            // difference to the current left, e.g. left 10 set to 25 translates by 15.
            if(wc.IsMoveable())
            {
                var diff = value - wc.GetLeft();
                wc.Location = wc.Location.Translate(diff, 0);
            }
        }


        public static float GetTop(this IWindowlessComponent wc)
        {
            return wc.Location.Normalized.Bounds.Top;
        }
        public static void SetTop(this IWindowlessComponent wc, float value)
        {
            // Same rule as SetLeft, along the vertical axis.
            if(wc.IsMoveable())
            {
                var diff = value - wc.GetTop();
                wc.Location = wc.Location.Translate(0, diff);
            }
        }


        public static float GetWidth(this IWindowlessComponent wc)
        {
            return wc.Location.Normalized.Bounds.Width;
        }
        public static void SetWidth(this IWindowlessComponent wc, float value)
        {
            if(value<=0)
            {
                throw new ArgumentOutOfRangeException(
                    WindowlessComponent_Resources.WertMussGroesser0Sein);
            }
            // Scales by the ratio of new to current width, e.g. 40 to 60 gives 1.5; Concentric
            // also scales height by 1.5, other sizable modes keep it. PreserveAnchor then adjusts
            // the scaled location with respect to the Anchor before it is assigned.
            if (wc.IsSizable() && wc.Location != null)
            {
                float xfactor = value / wc.GetWidth();
                float yfactor = (wc.SizeMode == SizeMode.Concentric) ? xfactor : 1;
                var loc = wc.Location.Scale(xfactor, yfactor);
                loc = wc.Location.PreserveAnchor(loc, wc.Anchor, wc.OuterCompositeTransform);
                wc.Location = loc;
            }
        }


        public static float GetHeight(this IWindowlessComponent wc)
        {
            // Uses Location.Height directly rather than the normalized bounding box that GetWidth
            // reads.
            return wc.Location.Height;
        }
        public static void SetHeight(this IWindowlessComponent wc, float value)
        {
            if(value<=0)
            {
                throw new ArgumentOutOfRangeException(
                    WindowlessComponent_Resources.WertMussGroesser0Sein);
            }
            // Mirror of SetWidth: the height ratio drives the scale, and Concentric applies it to
            // the width too.
            if (wc.IsSizable() && wc.Location != null)
            {
                float yfactor = value / wc.GetHeight();
                float xfactor = (wc.SizeMode == SizeMode.Concentric) ? yfactor : 1;
                var loc = wc.Location.Scale(xfactor, yfactor);
                loc = wc.Location.PreserveAnchor(loc, wc.Anchor, wc.OuterCompositeTransform);
                wc.Location = loc;
            }
        }



    }
}
