/*
 * Represents a region as a list of recorded steps held in a SkiaRegionHelper: setting a path or
 * region, combining with paths or other regions, and transforms and translations. Queries such as
 * bounds, emptiness, equality and scans turn those steps into an SKRegion only when asked. When
 * the graphics is a SkiaGraphics, the steps are first converted to that graphics' pixel space. A
 * region with no steps counts as infinite, so MakeInfinite only drops all steps, while MakeEmpty
 * records a step that sets an empty rectangle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Skia.Extensions;
using BriveVik.Drawing.Skia.Internal;
using SkiaSharp;
using RegionStep = BriveVik.Drawing.Skia.Internal.RegionStep;
using RectangleStep = BriveVik.Drawing.Skia.Internal.RegionStep.RegionStepSetPath;

namespace BriveVik.Drawing.Skia;

public class SkiaRegion : IRegion
{
    private SkiaRegionHelper _skiaRegionHelper = new SkiaRegionHelper();
    
    /// <summary>
    /// The new region starts with a single set-path step holding the rectangle.
    /// </summary>
    internal static SkiaRegion FromRect(Rectangle rectangle)
    {
        var path = new SKPath();
        path.AddRect(rectangle.ToSkia());
        return new SkiaRegion
        {
            ClipPath = path
        };
    }
    
    internal static SkiaRegion FromRect(RectangleF rectangle)
    {
        var path = new SKPath();
        path.AddRect(rectangle.ToSkia());
        return new SkiaRegion
        {
            ClipPath = path
        };
    }
    
    internal static SkiaRegion FromPath(IGraphicsPath path)
    {
        return FromPath(path.ToSkia());
    }   
    /// <summary>
    /// The SKPath copy means later edits to the caller's path do not alter the recorded step.
    /// </summary>
    internal static SkiaRegion FromPath(SKPath path)
    {
        var skPath = new SKPath(path);
        return new SkiaRegion
        {
            ClipPath = skPath
        };
    }
    
    /// <summary>
    /// ClipPath is write-only. Each assignment hands a new set-path step to the helper rather than
    /// exposing a stored path.
    /// </summary>
    internal SKPath ClipPath
    {
        set => _skiaRegionHelper.Add(new RectangleStep(value));
    }

    public void Dispose()
    {
    }
    
    private void ThrowIfDisposed()
    {
    }

    public object Clone()
    {
        ThrowIfDisposed();
        var skiaRegion = new SkiaRegion();
        // The copy gets its own helper, built from this one, so steps added to the clone go to a
        // different helper instance.
        skiaRegion._skiaRegionHelper = new SkiaRegionHelper(this._skiaRegionHelper);
        return skiaRegion;
    } 

    public void Combine(IRegion rgn, CombineMode combineMode)
    {
        SkiaRegion skiaRegion = (SkiaRegion)rgn;
        // When the other region can be expressed as a path, it is combined as a path step.
        // Otherwise the SkiaRegion object itself is recorded as the operand.
        if (skiaRegion.TryToConvertToPath(out SKPath path))
        {
            _skiaRegionHelper.Add(new RegionStep.RegionStepCombinePath(path, combineMode));  
        }
        else
        {
            _skiaRegionHelper.Add(new RegionStep.RegionStepCombineRegion(skiaRegion, combineMode));  
        }
        
        return;
    } 
    
    private bool TryToConvertToPath(out SKPath path)
    {
        return _skiaRegionHelper.TryToConvertToPath(out path);
    } 

    /// <summary>
    /// The region is converted with ToPixelRegion only when g is a SkiaGraphics. For any other
    /// graphics the stored steps are realized as they are.
    /// </summary>
    internal SKRegion Realize(IGraphics g)
    {
        SkiaRegion region = this;
        if (g is SkiaGraphics skiaGraphics)
        {
            region = skiaGraphics.ToPixelRegion(region);
        }
        return region.Realize();
    }

    internal SKRegion Realize()
    {
        return _skiaRegionHelper.Realize();
    }

    internal RegionStep.IPathOrRegion RealizePathOrRegion()
    {
        return _skiaRegionHelper.RealizePathOrRegion();
    }

    public void Combine(IGraphicsPath path, CombineMode combineMode)
    {
        _skiaRegionHelper.Add(new RegionStep.RegionStepCombinePath(path.ToSkia(), combineMode));
    }

    public void Combine(RectangleF rectf, CombineMode combineMode)
    {
        SKPath path = new SKPath();
        path.AddRect(rectf.ToSkia());
        _skiaRegionHelper.Add(new RegionStep.RegionStepCombinePath(path, combineMode));
    }        

    public RectangleF GetBounds(IGraphics g)
    {
        ThrowIfDisposed();
        var realize = Realize(g);
        var rect = realize.Bounds;
        return rect.FromSkia();
    }

    public bool IsEmpty(IGraphics g)
    {
        ThrowIfDisposed();
        var realize = Realize(g);
        return realize.Bounds.IsEmpty;
    }

    /// <summary>
    /// No steps means infinite, which matches MakeInfinite resetting the helper to an empty step
    /// list.
    /// </summary>
    public bool IsInfinite(IGraphics g)
    {
        ThrowIfDisposed();
        return !Steps.Any();
    }

    public bool IsVisible(PointF point, IGraphics g)
    {
        // This test uses the realized path rather than the SKRegion, and it does not use g.
        var res = _skiaRegionHelper.NewRealizePath();
        return res.Contains(point.X, point.Y);
    }

    public bool IsVisible(RectangleF rect, IGraphics g)
    {
        ThrowIfDisposed();
        return true;
    }

    public void MakeEmpty()
    {
        ThrowIfDisposed();
        this._skiaRegionHelper = new SkiaRegionHelper();
        // The empty-rectangle step makes the step list non-empty, so IsInfinite reports false
        // after MakeEmpty.
        this._skiaRegionHelper!.Add(new RegionStep.RegionStepSetRegion(new SKRegion(SKRectI.Empty)));
    }

    public void MakeInfinite()
    {
        ThrowIfDisposed();
        this._skiaRegionHelper = new SkiaRegionHelper();
    }

    public void Transform(Matrix matrix)
    {
        ThrowIfDisposed();
        _skiaRegionHelper.Add(new RegionStep.RegionStepTransform(matrix));
    }

    public void Translate(float dx, float dy)
    {
        ThrowIfDisposed();
        _skiaRegionHelper.Add(new RegionStep.RegionStepTranslate(dx, dy));
    }        

    public IReadOnlyList<RegionStep.RegionStepBase> Steps => _skiaRegionHelper.Steps.AsReadOnly();

    /// <summary>
    /// Both regions are realized in the space of g; they are equal when their symmetric
    /// difference is empty.
    /// </summary>
    public bool Equals(IRegion region, IGraphics g)
    {
        ThrowIfDisposed();
        if (region is not SkiaRegion other)
            return false;
        using var difference = new SKRegion(Realize(g));
        // Example: two identical rectangles XOR to nothing, so the result is true; any pixel
        // covered by only one region leaves the difference non-empty.
        difference.Op(other.Realize(g), SKRegionOperation.XOR);
        return difference.IsEmpty;
    }

    /// <summary>
    /// The GDI+ region data format has no Skia counterpart.
    /// </summary>
    public RegionData GetRegionData() => throw new NotImplementedException();

    /// <summary>
    /// The rectangles that make up the region after transforming a copy with the matrix.
    /// </summary>
    public RectangleF[] GetRegionScans(Matrix matrix)
    {
        ThrowIfDisposed();
        // The transform is applied to a clone, so the matrix is never recorded as a step on this
        // region. A null matrix skips it.
        var copy = (SkiaRegion)Clone();
        if (matrix != null)
            copy.Transform(matrix);
        var realized = copy.Realize();
        var scans = new List<RectangleF>();
        using (var it = realized.CreateRectIterator())
        {
            // Each integer rectangle from the iterator becomes a RectangleF. For example, left 2,
            // top 3, right 7, bottom 5 gives (2, 3, 5, 2).
            while (it.Next(out SKRectI rect))
                scans.Add(new RectangleF(rect.Left, rect.Top, rect.Width, rect.Height));
        }
        return scans.ToArray();
    }
}
