/*
 * Adapts a GDI+ Region to the toolkit-neutral region interfaces: factories build the wrapped
 * region from paths, rectangles or a GDI handle, the Combine overloads map each neutral
 * CombineMode onto the matching Region call, and the queries convert arguments and results between
 * neutral and System.Drawing types. The wrapper and the creator of the Region share one instance,
 * as the constructor stores it without copying; Clone gives an independent region. After Dispose
 * the field is null and a second Dispose does nothing. Queries that take a graphics convert it
 * with ToReadOnlyGDI; GetHrgn uses ToGDI.
 */
using System;
using OTS = System.Drawing;

using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Drawing.Winforms
{
    /// <summary>
    /// Wraps a System.Drawing Region so the shared drawing layer can combine and query regions
    /// through the toolkit-neutral interface. Every member forwards to the wrapped region, and this
    /// wrapper owns it: Dispose disposes it.
    /// </summary>
    public class WFRegion : IIntegerRegion, IGdiInteropRegion, IHasDrawingFactory
    {
        /// <summary>
        /// The wrapped region, shared with the caller of the constructor.
        /// </summary>
        internal OTS.Region reg;

        /// <summary>
        /// Takes the given region as it is, without copying it.
        /// </summary>
        public WFRegion(OTS.Region region)
        {
            this.reg = region;
        }

        /// <summary>
        /// The managed region held by this object.
        /// </summary>
        public OTS.Region Region
        {
            get { return this.reg; }
        }

        public IDrawingFactory DrawingFactory
        {
            // Each region reports the shared default Winforms factory, so objects made through it
            // belong to the same toolkit.
            get { return WinformsFactory.Default; }
        }

        /// <summary>
        /// An infinite region, as System.Drawing creates it.
        /// </summary>
        public static WFRegion Create()
        {
            return new WFRegion(new OTS.Region());
        }

        public static WFRegion FromGraphicsPath(IGraphicsPath gp)
        {
            // The Region constructor copies the outline of the path, so later changes to gp do not
            // reach the region.
            return new WFRegion(new OTS.Region(gp.ToGDI()));
        }

        public static WFRegion FromRectangle(Rectangle rc)
        {
            return new WFRegion(new OTS.Region(rc.ToGDI()));
        }

        public static WFRegion FromRectangleF(RectangleF rc)
        {
            return new WFRegion(new OTS.Region(rc.ToGDI()));
        }

        /// <summary>
        /// The handle stays owned by the caller; GDI+ copies the region.
        /// </summary>
        public static WFRegion FromHrgn(IntPtr hrgn)
        {
            return new WFRegion(OTS.Region.FromHrgn(hrgn));
        }

        public object Clone()
        {
            // Region.Clone gives an independent copy, so both wrappers can be changed and disposed
            // separately.
            return new WFRegion(reg.Clone());
        }

        public void Dispose()
        {
            // The null check makes a second Dispose a no-op.
            if (reg != null)
            {
                reg.Dispose();
                reg = null;
            }
        }

        public void Combine(IRegion region, CombineMode combineMode)
        {
            OTS.Region other = region.ToGDI();
            switch (combineMode)
            {
                // Replace has no Region method of its own: emptying and then uniting with other
                // leaves exactly other, for example region A replaced by B gives B.
                case CombineMode.Replace:
                    reg.MakeEmpty();
                    reg.Union(other);
                    break;
                case CombineMode.Intersect:
                    reg.Intersect(other);
                    break;
                case CombineMode.Union:
                    reg.Union(other);
                    break;
                case CombineMode.Xor:
                    reg.Xor(other);
                    break;
                case CombineMode.Exclude:
                    reg.Exclude(other);
                    break;
                // GDI+ Complement keeps the part of other outside this region, the reverse of
                // Exclude: for this [0,10] and other [5,15], Complement gives [10,15] and Exclude
                // gives [0,5].
                case CombineMode.Complement:
                    reg.Complement(other);
                    break;
                default:
                    // A value outside the six modes throws before the region is changed.
                    throw new ArgumentOutOfRangeException(nameof(combineMode));
            }
        }

        /// <summary>
        /// Same mapping as the region overload, with a float rectangle as the other operand.
        /// </summary>
        public void Combine(RectangleF rectf, CombineMode combineMode)
        {
            OTS.RectangleF rc = rectf.ToGDI();
            switch (combineMode)
            {
                case CombineMode.Replace:
                    reg.MakeEmpty();
                    reg.Union(rc);
                    break;
                case CombineMode.Intersect:
                    reg.Intersect(rc);
                    break;
                case CombineMode.Union:
                    reg.Union(rc);
                    break;
                case CombineMode.Xor:
                    reg.Xor(rc);
                    break;
                case CombineMode.Exclude:
                    reg.Exclude(rc);
                    break;
                case CombineMode.Complement:
                    reg.Complement(rc);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(combineMode));
            }
        }

        /// <summary>
        /// Same mapping as the region overload, with an integer rectangle as the other operand.
        /// </summary>
        public void Combine(Rectangle rect, CombineMode combineMode)
        {
            OTS.Rectangle rc = rect.ToGDI();
            switch (combineMode)
            {
                case CombineMode.Replace:
                    reg.MakeEmpty();
                    reg.Union(rc);
                    break;
                case CombineMode.Intersect:
                    reg.Intersect(rc);
                    break;
                case CombineMode.Union:
                    reg.Union(rc);
                    break;
                case CombineMode.Xor:
                    reg.Xor(rc);
                    break;
                case CombineMode.Exclude:
                    reg.Exclude(rc);
                    break;
                case CombineMode.Complement:
                    reg.Complement(rc);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(combineMode));
            }
        }

        /// <summary>
        /// Same mapping as the region overload, with a path converted by ToGDI as the other
        /// operand.
        /// </summary>
        public void Combine(IGraphicsPath path, CombineMode combineMode)
        {
            OTS.Drawing2D.GraphicsPath gp = path.ToGDI();
            switch (combineMode)
            {
                case CombineMode.Replace:
                    reg.MakeEmpty();
                    reg.Union(gp);
                    break;
                case CombineMode.Intersect:
                    reg.Intersect(gp);
                    break;
                case CombineMode.Union:
                    reg.Union(gp);
                    break;
                case CombineMode.Xor:
                    reg.Xor(gp);
                    break;
                case CombineMode.Exclude:
                    reg.Exclude(gp);
                    break;
                case CombineMode.Complement:
                    reg.Complement(gp);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(combineMode));
            }
        }

        public bool Equals(IRegion region, IGraphics g)
        {
            // GDI+ compares the two regions in the coordinates of the given graphics.
            return reg.Equals(region.ToGDI(), g.ToReadOnlyGDI());
        }

        public RectangleF GetBounds(IGraphics g)
        {
            // The bounds depend on g, so the same region can report different bounds on different
            // graphics.
            return reg.GetBounds(g.ToReadOnlyGDI()).FromGDI();
        }

        public RegionData GetRegionData()
        {
            return reg.GetRegionData().FromGDI();
        }

        public RectangleF[] GetRegionScans(Matrix matrix)
        {
            // The converted matrix is a new GDI+ object and is disposed right after use; the
            // region itself is not transformed.
            using (OTS.Drawing2D.Matrix m = matrix.ToGDI())
                return reg.GetRegionScans(m).FromGDI();
        }

        public bool IsEmpty(IGraphics g)
        {
            return reg.IsEmpty(g.ToReadOnlyGDI());
        }

        public bool IsInfinite(IGraphics g)
        {
            return reg.IsInfinite(g.ToReadOnlyGDI());
        }

        public bool IsVisible(PointF point, IGraphics g)
        {
            return reg.IsVisible(point.ToGDI(), g.ToReadOnlyGDI());
        }

        public bool IsVisible(RectangleF rect, IGraphics g)
        {
            return reg.IsVisible(rect.ToGDI(), g.ToReadOnlyGDI());
        }

        public bool IsVisible(Point point, IGraphics g)
        {
            return reg.IsVisible(point.ToGDI(), g.ToReadOnlyGDI());
        }

        public bool IsVisible(Rectangle rect, IGraphics g)
        {
            return reg.IsVisible(rect.ToGDI(), g.ToReadOnlyGDI());
        }

        public void MakeEmpty()
        {
            reg.MakeEmpty();
        }

        public void MakeInfinite()
        {
            reg.MakeInfinite();
        }

        public void Transform(Matrix matrix)
        {
            // Unlike GetRegionScans, this changes the region in place; the converted matrix is
            // disposed afterwards.
            using (OTS.Drawing2D.Matrix m = matrix.ToGDI())
                reg.Transform(m);
        }

        public void Translate(float dx, float dy)
        {
            reg.Translate(dx, dy);
        }

        public void Translate(int dx, int dy)
        {
            reg.Translate(dx, dy);
        }

        /// <summary>
        /// Each call creates a new GDI region handle that must go back through ReleaseHrgn.
        /// </summary>
        public IntPtr GetHrgn(IGraphics g)
        {
            return reg.GetHrgn(g.ToGDI());
        }

        public void ReleaseHrgn(IntPtr regionHandle)
        {
            // Expects a handle returned by GetHrgn and frees that GDI region object.
            reg.ReleaseHrgn(regionHandle);
        }
    }
}
