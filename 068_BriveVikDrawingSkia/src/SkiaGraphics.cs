/*
 * Keeps the graphics clip as a pending region in device pixel space and applies it to the canvas
 * only when drawing needs it. Clip setters and the intersect and exclude calls map world
 * coordinates through the current transform, update _currentClip and call UnrealizeClip.
 * RealizeClip then saves the canvas, stores the save count and clips the canvas. UnrealizeClip
 * restores to that count and re-applies the settings it captured just before, except the clip. The
 * Clip getter maps the pixel region back through the inverse transform.
 */
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Skia.Extensions;
using BriveVik.Drawing.Skia.Internal;
using BriveVik.Drawing.Skia.Internal.RegionStep;
using SkiaSharp;
using System;
using System.Linq;

namespace BriveVik.Drawing.Skia;

public partial class SkiaGraphics : IGraphics, IDisposable, IHasDrawingFactory
{
    /// <summary>
    /// Message thrown by RealizeClip when a clip save is still recorded while the clip is marked as
    /// not applied.
    /// </summary>
    public static readonly string ErrorClip = "RealizeClip Clip wurde nicht korrekt wieder entfernt.";

    #region clip

    public RectangleF ClipBounds
    {
        get
        {
            // The clip is realized so that LocalClipBounds reflects it; the bounds are given in
            // the current transform's coordinates.
            RealizeClip(false);

            var skRect = canvas.LocalClipBounds;
            return RectFExtensions.FromSkia(skRect);
        }
    }

    public IRegion? Clip
    {
        get
        {
            // Returns a new region in world coordinates, so changing it does not affect the stored
            // clip.
            var r = ToWorldRegion(_currentClip);
            return r;
        }
        set { SetClipInner(value); }
    }

    private void SetClipInner(IRegion? value)
    {
        // Only a non-null SkiaRegion is accepted; any other region type fails the cast.
        if (value == null)
            throw new ArgumentNullException();

        // Dropping the applied clip makes the next draw realize the new region.
        UnrealizeClip();
        //it is the pixel region!
        _currentClip = ToPixelRegion((SkiaRegion)value);
    }

    public bool IsClipEmpty
        => _currentClip != null && _currentClip.IsEmpty(this);

    public bool IsVisibleClipEmpty => throw new NotImplementedException();

    public RectangleF VisibleClipBounds => throw new NotImplementedException();

    /// <summary>
    /// The current clip in device pixel coordinates.
    /// </summary>
    private SkiaRegion _currentClip = new();

    /// <summary>
    /// Canvas save count returned by RealizeClip's Save, or -1 while no clip save is pending.
    /// </summary>
    private int _saveBeforeRealizeClip = -1;

    internal int SaveBeforeRealizeClip {
        get => _saveBeforeRealizeClip;
        set => _saveBeforeRealizeClip = value;
    }

    /// <summary>
    /// Device clip bounds captured at construction; UnrealizeClip compares the canvas against them
    /// after popping.
    /// </summary>
    public SKRect DbgCheckCompleteDevRect { get; set; }

    public bool IsClipValid {
        get {
            return _isClipValid;
        }
        set {
            _isClipValid = value;
        }
    }
    /// <summary>
    /// True while the clip is applied on the canvas under the save stored in SaveBeforeRealizeClip.
    /// </summary>
    private bool _isClipValid;

    #endregion Clip

    #region public methods

    public void ExcludeClip(IRegion region)
    {
        if (region is SkiaRegion region2)
            ExcludeFromCurrentClipPath(region2);
        else
            throw new ArgumentException($"{region.GetType()} not supported!");
    }

    public void ExcludeClip(Rectangle rect)
    {
        ExcludeFromCurrentClipPath(SkiaRegion.FromRect(rect));
    }

    public void IntersectClip(RectangleF rect)
    {
        IntersectCurrentClipPath(SkiaRegion.FromRect(rect));
    }

    public void IntersectClip(IRegion region)
    {
        if (region is SkiaRegion region2)
            IntersectCurrentClipPath(region2);
        else
            throw new ArgumentException($"{region.GetType()} not supported!");
    }

    public void IntersectClip(IGraphicsPath path)
    {
        if (path is SkiaGraphicsPath path2)
            IntersectCurrentClipPath(path2);
        else
            throw new ArgumentException($"{path.GetType()} not supported!");
    }

    public bool IsVisible(float x, float y)
        => Clip.IsVisible(new PointF(x, y), this);

    public bool IsVisible(float x, float y, float width, float height)
        => Clip.IsVisible(new RectangleF(x, y, width, height), this);

    public void ResetClip()
    {
        // The clip is replaced by a newly constructed SkiaRegion.
        var reg = new SkiaRegion();
        SetClipInner(reg);
    }

    public void SetClip(IGraphics g)
        => SetClip(g, default);

    public void SetClip(IGraphicsPath path)
        => SetClip(path, default);

    public void SetClip(IGraphics g, CombineMode combineMode)
    {
        // Each SetClip combines a world-space copy of the current clip with its argument in the
        // given mode. SetClipInner then converts the result back to pixels.
        var reg = (SkiaRegion)Clip.Clone()!;
        reg.Combine(g.Clip!, combineMode);
        SetClipInner(reg);
    }

    public void SetClip(IRegion region, CombineMode combineMode)
    {
        var reg = (SkiaRegion)Clip!.Clone()!;
        reg.Combine(region, combineMode);
        SetClipInner(reg);
    }

    public void SetClip(IGraphicsPath path, CombineMode combineMode)
    {
        var reg = (SkiaRegion)Clip.Clone()!;
        reg.Combine(path, combineMode);
        SetClipInner(reg);
    }

    public void SetClip(RectangleF rect, CombineMode combineMode)
    {
        var reg = (SkiaRegion)Clip.Clone()!;
        reg.Combine(rect, combineMode);
        SetClipInner(reg);
    }

    public void TranslateClip(float dx, float dy)
    {
        // The offset is applied in world space, before the conversion back to pixels.
        var reg = (SkiaRegion)Clip.Clone()!;
        reg.Translate(dx, dy);
        SetClipInner(reg);
    }

    internal SkiaRegion ToPixelRegion(IRegion region)
    {
        // Works on a clone, so the caller's region is not changed. Example: with a scale of 2, the
        // world rectangle 0,0,10,10 becomes 0,0,20,20.
        var x = ((SkiaRegion)region.Clone()!);
        if (!Transform.IsIdentity)
            x.Transform(Transform);
        return x;
    }

    private SkiaRegion ToWorldRegion(IRegion region)
    {
        var x = ((SkiaRegion)region?.Clone()!);
        if (!Transform.IsIdentity)
            x.Transform(Transform.Inverted());
        return x;
    }

    private void IntersectCurrentClipPath(SkiaRegion rgn)
    {
        // The argument is cloned and mapped to pixels before the intersection; dropping the
        // applied clip afterwards lets the next draw apply the narrowed clip.
        var rgn2 = (SkiaRegion)rgn.Clone();
        if (!Transform.IsIdentity)
            rgn2.Transform(Transform);
        _currentClip!.Intersect(rgn2);
        UnrealizeClip();
    }

    private void IntersectCurrentClipPath(SkiaGraphicsPath path)
    {
        var path2 = (SkiaGraphicsPath)path.Clone();
        if (!Transform.IsIdentity)
            path2.Transform(Transform);
        _currentClip!.Intersect(path2);
        UnrealizeClip();
    }

    private void ExcludeFromCurrentClipPath(SkiaRegion rgn)
    {
        var rgn2 = (SkiaRegion)rgn.Clone();
        if (!Transform.IsIdentity)
            rgn2.Transform(Transform);
        _currentClip!.Exclude(rgn2);
        UnrealizeClip();
    }

    #endregion public methods

    #region Internal methods

    internal void RealizeClip(bool isBitmap = false)
    {
        // Does nothing while the clip is already applied.
        if (IsClipValid)
            return;

        // A recorded save while the clip is marked as not applied means the two are out of step.
        if (SaveBeforeRealizeClip >= 0)
            throw new InvalidOperationException(ErrorClip);

        // A null step leaves the canvas unclipped and the flag false, so the next call tries
        // again.
        var region = _currentClip!.RealizePathOrRegion();
        if (region != null)
        {
            SaveBeforeRealizeClip = canvas.Save();
            IsClipValid = true;
            // GDI devices clip with the extracted SKRegion under the current matrix. Other devices
            // use the identity matrix, so the pixel-space path is not transformed twice, and the
            // matrix is put back in finally.
            if (GetTechnology() == GraphicsTechnology.GDI)
            {
                var skRegion2 = region.ExtractRegion();
                canvas.ClipRegion(skRegion2, SKClipOperation.Intersect);
            }
            //Bei Bitmaps (RenderTargetBitmap und RenderTargetMetafile) erzeugt Region ein falsches (verschobenes) Clip. Path ist scheinbar korrekt
            else
            {
                var m = canvas.TotalMatrix;
                try
                {
                    canvas.SetMatrix(SKMatrix.Identity);

                    switch (region)
                    {
                        case RegionStepSetPath setPath:
                            canvas.ClipPath(setPath.Path, SKClipOperation.Intersect);
                            break;

                        case RegionStepSetRegion setRegion:
                            // A region step is clipped along its boundary path.
                            canvas.ClipPath(setRegion.Region.GetBoundaryPath(), SKClipOperation.Intersect);
                            break;

                        default:
                            break;
                    }
                }
                finally
                {
                    canvas.SetMatrix(m);
                }
            }
        }
    }

    /// <summary>
    /// Builds an SKPath from dumped verb and point rows, sending each point through map. Verb names
    /// must parse as SKPathVerb; verbs without a case are skipped, and Conic uses weight 1.
    /// </summary>
    private static SKPath? Parse(DumpHelper.PathElement[] data, Func<SKPoint, SKPoint> map)
    {
        var path = new SKPath();
        foreach (var row in data)
        {
            var points = row.Points.Select(x => map(new(x.X, x.Y))).ToArray();
            var verb = Enum.Parse(typeof(SKPathVerb), row.Verb);

            switch (verb)
            {
                case SKPathVerb.Move:
                    path.MoveTo(points.First());
                    break;
                case SKPathVerb.Line:
                    path.LineTo(points.First());
                    break;
                case SKPathVerb.Quad:
                    path.QuadTo(points.First(), points[1]);
                    break;

                case SKPathVerb.Conic:
                    path.ConicTo(points.First(), points[1], 1);
                    break;

                case SKPathVerb.Cubic:
                    path.CubicTo(points.First(), points[1], points[2]);
                    break;

                case SKPathVerb.Close:
                    path.Close();
                    break;

                default:
                    break;
            }
        }

        return path;
    }

    internal void UnrealizeClip()
    {
        if (!IsClipValid)
            return;

        // The settings are captured before popping, because RestoreToCount also discards changes
        // made since the clip save, such as the transform; they are re-applied afterwards, all
        // except the clip.
        var gs = new BriveVik.Drawing.CommonSupport.GraphicsState(this);

        canvas.RestoreToCount(SaveBeforeRealizeClip);
        SaveBeforeRealizeClip = -1;
        IsClipValid = false;
        gs.ApplyTo(this, BriveVik.Drawing.CommonSupport.GraphicsState.ApplyFilter.All & ~BriveVik.Drawing.CommonSupport.GraphicsState.ApplyFilter.Clip);

        //diese Abschnitt soll nur einen Haltepunkt ermöglichen
        var ok = IsNearlyEqual(DbgCheckCompleteDevRect, canvas.DeviceClipBounds);
    }

    /// <summary>
    /// Compares size and position within the given tolerance; for example, widths of 297 and 298
    /// pass with the default of 1.
    /// </summary>
    private static bool IsNearlyEqual(SKRect a, SKRectI b, int diff = 1)
    {
        //hoher Toleranzbereich nötig, da durch Skalierung kleine Rundungsfehler auftreten
        // width=297 -> 298
        if (Math.Abs(a.Width - b.Width) > diff)
            return false;
        if (Math.Abs(a.Height - b.Height) > diff)
            return false;
        if (Math.Abs(a.Left - b.Left) > diff)
            return false;
        if (Math.Abs(a.Top - b.Top) > 1)
            return false;
        return true;
    }
    #endregion Internal methods
}
