/*
 * Static helpers read, recolour, re-alpha, combine and serialise brushes, branching on the
 * concrete brush type and building new brushes in most branches. The PrepareForDrawing family
 * adapts a brush to where it is drawn: gradients to a rectangle or path, and texture and
 * wide-hatch brushes first to a graphics transform and then to device resolution. The Inplace
 * variants pass one _PrepareForDrawingBrushState through a chain of calls, changing the brush and
 * queueing undo actions, and RestoreBrushState must be called afterwards to undo those changes or
 * dispose a replacement brush. The non-Inplace variants run the same code with forced cloning and
 * return the clone or the original brush.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using BriveVik.Common.Graphics.Brushes;
using BriveVik.Common.Graphics.BitmapHelper;
using BriveVik.Common.Graphics.Transformation;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.Graphics
{
    /// <summary>
    /// Instances only wrap a brush to expose its representative colour; all other members are
    /// static and take the brush as an argument.
    /// </summary>
    public class CommonBrush
    {
        private Brush m_brush;

        public CommonBrush(Brush b)
        {
            this.m_brush = b;
        }

        public Color RepresentativeColor
        {
            get { return CommonBrush.GetRepresentativeColor(m_brush); }
        }

        /// <summary>
        /// Equality is whatever CommonBrushComparer.Instance ranks as 0, not reference equality.
        /// </summary>
        public static bool Equals(Brush br1, Brush br2)
        {
            return CommonBrushComparer.Instance.Compare(br1, br2) == 0;
        }

        /// <summary>
        /// Arguments that are not brushes become null through the as-casts, so the comparer then
        /// sees null.
        /// </summary>
        public static bool Equals(object br1, object br2)
        {
            return Equals(br1 as Brush, br2 as Brush);
        }

        /// <summary>
        /// Picks one colour to stand for the brush: null gives gray, gradients their first or
        /// centre colour, hatches their foreground, and a plain TextureBrush a fixed red; any other
        /// brush type throws. ReplaceColor and CombineBrush build on this colour.
        /// </summary>
        public static Color GetRepresentativeColor(Brush b)
        {
            if (b == null)
            {
                return Color.Gray;
            }
            else if (b is SolidBrush)
            {
                return (b as SolidBrush).Color;
            }
            else if (b is HatchBrush)
            {
                return (b as HatchBrush).ForegroundColor;
            }
            else if (b is LinearGradientBrush)
            {
                return (b as LinearGradientBrush).LinearColors[0];
            }
            else if (b is TextureBrush)
            {
                return Color.Red;
            }
            else if (b is WideHatchBrush)
            {
                return (b as WideHatchBrush).ForegroundColor;
            }
            else if (b is RadialGradientBrush)
            {
                return (b as RadialGradientBrush).CenterColor;
            }
            else if (b is TextureBrushEx)
            {
                return (b as TextureBrushEx).RepresentativeColor;
            }
            else
                throw new Exception("Not implemented Brush-Type");
        }

        /// <summary>
        /// With preserveAlpha the old colour's alpha is kept and only the RGB of the new one is
        /// used; for example, an old alpha of 128 and a new opaque red give red at alpha 128.
        /// </summary>
        private static Color GetResultColor(Color cOld, Color cNew, bool preserveAlpha)
        {
            if (preserveAlpha)
                return Color.FromArgb((int)cOld.A, cNew);
            else
                return cNew;
        }

        /// <summary>
        /// Replaces the colour that GetRepresentativeColor would report, building a new brush for
        /// most types. Types without a branch, such as a plain TextureBrush, and texture cases that
        /// need no change come back as the same instance. A null brush becomes a solid brush of c.
        /// </summary>
        public static Brush ReplaceColor(Brush b, Color c, bool preserveAlpha)
        {
            if (b == null)
            {
                return new SolidBrush(c);
            }
            else if (b is SolidBrush)
            {
                SolidBrush sb = (SolidBrush)b;
                b = new SolidBrush(GetResultColor(sb.Color, c, preserveAlpha));
                return b;
            }
            else if (b is HatchBrush)
            {
                HatchBrush hb = (HatchBrush)b;
                Color col = GetResultColor(hb.ForegroundColor, c, preserveAlpha);
                b = new HatchBrush(hb.HatchStyle, col, hb.BackgroundColor);
                return b;
            }
            else if (b is LinearGradientBrush)
            {
                LinearGradientBrush lgb = (LinearGradientBrush)b;
                Color col = GetResultColor(lgb.LinearColors[0], c, preserveAlpha);
                // Only the rectangle, the new first colour, the old last colour and the angle
                // derived from the transform are passed on to the new gradient.
                return new LinearGradientBrush(lgb.Rectangle, col, lgb.LinearColors[lgb.LinearColors.Length - 1], CommonBrush.GetLinearGradientBrushAngle(lgb));
            }
            else if (b is WideHatchBrush)
            {
                WideHatchBrush whb = (WideHatchBrush)b;
                Color col = GetResultColor(whb.ForegroundColor, c, preserveAlpha);
                return new WideHatchBrush(col, whb.BackgroundColor, whb.HatchWidth, whb.Style);
            }
            else if (b is RadialGradientBrush)
            {
                RadialGradientBrush rgb = (RadialGradientBrush)b;
                // The first colour is overwritten in the array read from Colors, and that array
                // goes to the new brush, so the other colours keep their values.
                Color[] colors = rgb.Colors;
                Color cFirst = GetResultColor(colors[0], c, preserveAlpha);
                colors[0] = cFirst;
                return new RadialGradientBrush(rgb.Rectangle, colors, rgb.WrapMode, rgb.FlowDirection);
            }
            else if (b is TextureBrushEx)
            {
                TextureBrushEx tbe = (TextureBrushEx)b;
                // The image is recoloured from its representative colour to the target only for
                // IBitmap images and only when the colour actually changes; otherwise the original
                // brush falls through to the final return.
                Color cImg = tbe.RepresentativeColor;
                Color cTrans = GetResultColor(cImg, c, preserveAlpha);
                IBitmap img = tbe.Image as IBitmap;
                if (img != null && cImg != cTrans)
                {
                    IBitmap imgNew = BitmapHelper.BitmapHelper.Colorize2(img, cImg, cTrans, img.DrawingFactory);
                    return new TextureBrushEx(imgNew, tbe.WrapMode, tbe.Transform, tbe.Transparency);
                }
            }
            return b;
        }

        public static Brush ReplaceColor(Brush b, Color c)
        {
            return ReplaceColor(b, c, false);
        }

        /// <summary>
        /// Counterpart of GetRepresentativeColor for the second colour: the hatch background, the
        /// last gradient colour or the radial border colour. Solid and texture brushes report the
        /// same colour as their primary.
        /// </summary>
        public static Color GetSecondaryColor(Brush b)
        {
            if (b == null)
                return Color.Gray;
            else if (b is SolidBrush)
                return (b as SolidBrush).Color;
            else if (b is HatchBrush)
                return (b as HatchBrush).BackgroundColor;
            else if (b is LinearGradientBrush)
                return (b as LinearGradientBrush).LinearColors[(b as LinearGradientBrush).LinearColors.Length - 1];
            else if (b is WideHatchBrush)
                return (b as WideHatchBrush).BackgroundColor;
            else if (b is RadialGradientBrush)
                return (b as RadialGradientBrush).BorderColor;
            else if (b is TextureBrush || b is TextureBrushEx)
                return CommonBrush.GetRepresentativeColor(b);
            else
                throw new Exception("Not implemented Brush-Type");
        }

        /// <summary>
        /// Mirrors ReplaceColor for the colour that GetSecondaryColor reads. A solid brush is
        /// returned unchanged, while null still yields a solid brush of c.
        /// </summary>
        public static Brush ReplaceSecondaryColor(Brush b, Color c, bool preserveAlpha)
        {
            if (b == null)
            {
                return new SolidBrush(c);
            }
            else if (b is SolidBrush)
            {
                return b;
            }
            else if (b is HatchBrush)
            {
                HatchBrush hb = (HatchBrush)b;
                Color col = GetResultColor(hb.BackgroundColor, c, preserveAlpha);
                b = new HatchBrush(hb.HatchStyle, hb.ForegroundColor, col);
                return b;
            }
            else if (b is LinearGradientBrush)
            {
                LinearGradientBrush lgb = (LinearGradientBrush)b;
                Color col = GetResultColor(lgb.LinearColors[lgb.LinearColors.Length - 1], c, preserveAlpha);
                return new LinearGradientBrush(lgb.Rectangle, lgb.LinearColors[0], col, CommonBrush.GetLinearGradientBrushAngle(lgb));
            }
            else if (b is WideHatchBrush)
            {
                // The wide hatch is cloned and its background is set on the clone, so the brush
                // passed in is not changed.
                WideHatchBrush whb = (WideHatchBrush)b.Clone();
                Color col = GetResultColor(whb.BackgroundColor, c, preserveAlpha);
                whb.BackgroundColor = col;
                return whb;
            }
            else if (b is RadialGradientBrush)
            {
                RadialGradientBrush rgb = (RadialGradientBrush)b;
                Color[] colors = rgb.Colors;
                Color cLast = GetResultColor(colors[colors.Length - 1], c, preserveAlpha);
                colors[colors.Length - 1] = cLast;
                return new RadialGradientBrush(rgb.Rectangle, colors, rgb.WrapMode, rgb.FlowDirection);
            }
            return b;
        }

        public static Brush ReplaceSecondaryColor(Brush b, Color c)
        {
            return ReplaceSecondaryColor(b, c, false);
        }

        /// <summary>
        /// Sets the alpha of every colour the brush holds to nAlpha while keeping the RGB values.
        /// Null becomes black at that alpha, and brush types without a branch, such as textures,
        /// are returned unchanged.
        /// </summary>
        public static Brush GetBrushWithTransparency(Brush b, int nAlpha)
        {
            if (b == null)
            {
                return new SolidBrush(Color.FromArgb(nAlpha, Color.Black));
            }
            else if (b is SolidBrush)
            {
                Color c = ((SolidBrush)b).Color;
                b = new SolidBrush(Color.FromArgb(nAlpha, c));
                return b;
            }
            else if (b is HatchBrush)
            {
                HatchBrush brush = (HatchBrush)b;
                Color cFore = ((HatchBrush)b).ForegroundColor;
                Color cBack = ((HatchBrush)b).BackgroundColor;
                b = new HatchBrush(brush.HatchStyle, Color.FromArgb(nAlpha, cFore), Color.FromArgb(nAlpha, cBack));
                return b;
            }
            else if (b is LinearGradientBrush)
            {
                // The clone takes the changed colours through its LinearColors setter, leaving the
                // gradient passed in as it was.
                LinearGradientBrush lgb = (LinearGradientBrush)b.Clone();
                Color[] linearColors = lgb.LinearColors;
                for (int i = 0; i < linearColors.Length; i++)
                {
                    linearColors[i] = Color.FromArgb(nAlpha, linearColors[i]);
                }
                lgb.LinearColors = linearColors;
                return lgb;
            }
            else if (b is WideHatchBrush)
            {
                WideHatchBrush whb = (WideHatchBrush)b.Clone();
                whb.ForegroundColor = Color.FromArgb(nAlpha, whb.ForegroundColor);
                // Besides the foreground, each entry of Colors gets the new alpha.
                for (int i = 0; i < whb.Colors.Count; i++)
                {
                    whb.Colors[i] = Color.FromArgb(nAlpha, whb.Colors[i]);
                }
                return whb;
            }
            else if (b is RadialGradientBrush)
            {
                RadialGradientBrush rgb = (RadialGradientBrush)b;
                Color[] colors = rgb.Colors;
                for (int i = 0; i < colors.Length; i++)
                    colors[i] = Color.FromArgb(nAlpha, colors[i]);
                return new RadialGradientBrush(rgb.Rectangle, colors, rgb.WrapMode, rgb.FlowDirection);
            }
            return b;
        }

        /// <summary>
        /// Derives a gradient angle in degrees, in the range [0, 360), by sending the vector (1,1)
        /// through the first four transform elements. Identity: x=1, y=1, atan2(1,-1)=135, +45=180,
        /// 180-180=0. A 90° rotation with elements 0,1,-1,0: x=-1, y=1, atan2(1,1)=45, +45=90,
        /// 180-90=90.
        /// </summary>
        public static float GetLinearGradientBrushAngle(LinearGradientBrush lgb)
        {
            Matrix m = lgb.Transform;
            float x = m.Elements[0] + m.Elements[2];
            float y = m.Elements[1] + m.Elements[3];
            double a = Math.Atan2(y, -x);
            a *= 180.0 / Math.PI;
            a += 45.0;
            a = 180.0 - a;
            // Adding 360 before the modulo keeps negative angles in range; for example, -30
            // becomes 330.
            a = (a + 360) % 360;
            return (float)a;
        }

        /// <summary>
        /// Returns a new gradient brush fitted to frt, or b itself for other types. Linear
        /// gradients keep only their first and last colour and their angle, and are skipped when
        /// frt has zero width or height; radial gradients are rebuilt without that check.
        /// </summary>
        public static Brush PrepareForDrawingRect(Brush b, RectangleF frt)
        {
            if (b is LinearGradientBrush && frt.Width != 0 && frt.Height != 0)
            {
                LinearGradientBrush lgb = (LinearGradientBrush)b;
                float dAngle = GetLinearGradientBrushAngle(lgb);
                return new LinearGradientBrush(frt, lgb.LinearColors[0], lgb.LinearColors[lgb.LinearColors.Length - 1], dAngle);
            }
            else if (b is RadialGradientBrush)
            {
                RadialGradientBrush rgb = (RadialGradientBrush)b;
                return new RadialGradientBrush(frt, rgb.Colors, rgb.WrapMode, rgb.FlowDirection);
            }
            return b;
        }

        /// <summary>
        /// Refits a linear gradient's transform in place so its own rectangle maps onto rt. The
        /// rotation read from the current transform is applied about the rectangle centre, then a
        /// scale about the centre, then the rectangle-to-rt mapping, in that appended order.
        /// </summary>
        private static void PrepareGradientTransform(LinearGradientBrush lgb, RectangleF rt)
        {
            Matrix mxG = RectangleOps.GetTransformation(lgb.Rectangle, rt);
            // A mapping with a zero diagonal scale would collapse the gradient, so the transform
            // is then left untouched.
            if (mxG.M11 == 0 || mxG.M22 == 0)
                return;

            float dRot = MatrixOps.GetRotation(lgb.Transform) * 180 / (float)Math.PI;
            // The scale is 1 + (√2 − 1)·|sin 2θ|, times 1.01: this gives 1.01 at 0° or 90° and
            // about 1.428 at 45°, which is √2, the ratio of a square's diagonal to its side, times
            // 1.01.
            double dsin = Math.Abs(Math.Sin(dRot * 2 / 180 * Math.PI));
            float scale = (float)(1f + (Math.Sqrt(2) - 1) * dsin);
            scale *= 1.01f;

            // The transform is reset first so the rotation is not applied on top of the old one.
            lgb.ResetTransform();
            Matrix r = Rotation.GetRotationMatrix(lgb.Rectangle.GetCenter(), dRot);
            Matrix s = Scaling.GetScaleMatrix(lgb.Rectangle.GetCenter(), scale);
            lgb.MultiplyTransform(r, MatrixOrder.Append);
            lgb.MultiplyTransform(s, MatrixOrder.Append);
            lgb.MultiplyTransform(mxG, MatrixOrder.Append);
        }

        /// <summary>
        /// Starts a new state for b; pass the returned state to RestoreBrushState after drawing.
        /// </summary>
        public static IBrushState PrepareForDrawingRectInplace(Brush b, RectangleF frt)
        {
            _PrepareForDrawingBrushState bs = new _PrepareForDrawingBrushState(b);
            return PrepareForDrawingRectInplace(bs, frt);
        }

        /// <summary>
        /// Linear gradients are changed in place with an undo entry. Radial gradients are replaced
        /// in the state by a new brush that RestoreBrushState disposes, leaving b itself untouched.
        /// Any other brush is left as it is.
        /// </summary>
        public static IBrushState PrepareForDrawingRectInplace(IBrushState bs, RectangleF frt)
        {
            _PrepareForDrawingBrushState _bs = bs as _PrepareForDrawingBrushState;

            if (_bs == null)
            {
                throw new ArgumentException("bs: Hat ungültigen Typ", "bs");
            }

            Brush b = _bs.Brush;
            if (b == null)
            {
                throw new ArgumentException("bs: Enthält keinen Brush.", "bs");
            }

            if (b is LinearGradientBrush && frt.Width != 0 && frt.Height != 0)
            {
                LinearGradientBrush lgb = (LinearGradientBrush)b;
                _bs.Modified = true;
                // The transform is captured before PrepareGradientTransform so the undo action can
                // put it back.
                Matrix mxCurrent = lgb.Transform;
                PrepareGradientTransform(lgb, frt);
                _bs.UndoActions.Add(() => { lgb.Transform = mxCurrent; });
            }
            else if (b is RadialGradientBrush)
            {
                RadialGradientBrush rgb = (RadialGradientBrush)b;
                _bs.Modified = true;
                // DisposeBrush marks the state's brush as owned by the state; RestoreBrushState
                // then disposes it instead of running undo actions.
                _bs.DisposeBrush = true;
                _bs.Brush = new RadialGradientBrush(frt, rgb.Colors, rgb.WrapMode, rgb.FlowDirection);
            }
            return _bs;
        }

        /// <summary>
        /// Radial gradients get a brush shaped for the path itself; any other brush goes through
        /// PrepareForDrawingRect with the path's bounding rectangle.
        /// </summary>
        public static Brush PrepareForDrawingPath(Brush b, IGraphicsPath gp)
        {
            if (b is RadialGradientBrush)
            {
                RadialGradientBrush rgb = (RadialGradientBrush)b;
                return rgb.GetNewBrushForPath(gp);
            }

            return PrepareForDrawingRect(b, gp.GetBounds());
        }

        public static IBrushState PrepareForDrawingPathInplace(Brush b, IGraphicsPath gp)
        {
            _PrepareForDrawingBrushState bs = new _PrepareForDrawingBrushState(b);
            return PrepareForDrawingPathInplace(bs, gp);
        }

        /// <summary>
        /// Same split as PrepareForDrawingPath, but recorded in the state rather than returned as a
        /// brush.
        /// </summary>
        public static IBrushState PrepareForDrawingPathInplace(IBrushState bs, IGraphicsPath gp)
        {
            _PrepareForDrawingBrushState _bs = bs as _PrepareForDrawingBrushState;

            if (_bs == null)
            {
                throw new ArgumentException("bs: Hat ungültigen Typ", "bs");
            }

            Brush b = _bs.Brush;
            if (b == null)
            {
                throw new ArgumentException("bs: Enthält keinen Brush.", "bs");
            }

            if (b is RadialGradientBrush)
            {
                RadialGradientBrush rgb = (RadialGradientBrush)b;
                _bs.Modified = true;
                _bs.DisposeBrush = true;
                // The path-specific radial brush is returned directly, without the bounds-based
                // preparation below.
                _bs.Brush = rgb.GetNewBrushForPath(gp);
                return _bs;
            }

            return PrepareForDrawingRectInplace(bs, gp.GetBounds());
        }

        private static Brush PrepareForDrawingG(Brush b, IGraphics g)
        {
            return PrepareForDrawing(b, g);
        }

        /// <summary>
        /// Applies the graphics-transform step and then the device-resolution step; texture and
        /// wide-hatch brushes may come back from each step as clones. When both steps clone, the
        /// intermediate clone is disposed here. When a step returns its input, nothing is disposed,
        /// and b itself is never disposed.
        /// </summary>
        public static Brush PrepareForDrawing(Brush b, IGraphics g)
        {
            Brush transformedBrush = PrepareForDrawing(b, g.Transform);
            Brush deviceBrush = PrepareForDrawingOnDevice(transformedBrush, new SizeF(g.DpiX, g.DpiY));
            if (deviceBrush != transformedBrush && transformedBrush != b)
                transformedBrush.Dispose();
            return deviceBrush;
        }

        /// <summary>
        /// Both steps share the same state, so one RestoreBrushState call undoes both, newest
        /// first.
        /// </summary>
        public static IBrushState PrepareForDrawingInplace(Brush b, IGraphics g)
        {
            IBrushState brushState = PrepareForDrawingInplace(b, g.Transform);
            brushState = PrepareForDrawingOnDeviceInplace(brushState, new SizeF(g.DpiX, g.DpiY));
            return brushState;
        }

        /// <summary>
        /// When either graphics offset reaches 30000 in magnitude, both axes are shifted by a whole
        /// number of tiles, dx2 = trunc(dx/dw)·dw, appended to the brush transform. Example:
        /// OffsetX -60000, Elements[0] 2 and image width 100 give dx 30000, dw 50 and dx2 30000.
        /// </summary>
        internal static void CorrectTextureBrushOffset(TextureBrush b, Matrix m)
        {
            if (Math.Abs(m.OffsetX) < 30000 && Math.Abs(m.OffsetY) < 30000)
                return;
            float dx = -(m.OffsetX / m.Elements[0]);
            float dy = -(m.OffsetY / m.Elements[3]);
            float dw = b.Image.Width / m.Elements[0];
            float dh = b.Image.Height / m.Elements[3];

            float dx2 = (int)(dx / dw) * dw;
            float dy2 = (int)(dy / dh) * dh;
            b.TranslateTransform(dx2, dy2, MatrixOrder.Append);
        }

        /// <summary>
        /// Runs the in-place code with forceClone, so texture and wide-hatch brushes get a clone
        /// carrying the new transform. ClonedBrush starts as b, so other brushes come back as b.
        /// </summary>
        public static Brush PrepareForDrawing(Brush b, Matrix m)
        {
            var bs = new _PrepareForDrawingBrushState(b);
            var bs2 = PrepareForDrawingInplace(bs, m, true) as _PrepareForDrawingBrushState;
            if (bs2.ClonedBrush != null)
                return bs2.ClonedBrush;
            return b;
        }

        public static IBrushState PrepareForDrawingInplace(Brush b, Matrix m)
        {
            var bs = new _PrepareForDrawingBrushState(b);
            return PrepareForDrawingInplace(bs, m, false);
        }

        public static IBrushState PrepareForDrawingInplace(IBrushState bs, Matrix m)
        {
            return PrepareForDrawingInplace(bs, m, false);
        }

        /// <summary>
        /// Gives texture-based brushes a transform that cancels the scale and rotation of m but not
        /// its translation. With forceClone the work happens on a clone kept in ClonedBrush;
        /// otherwise the brush itself is changed and its old transform is queued for undo. Other
        /// brush types pass through unchanged.
        /// </summary>
        private static IBrushState PrepareForDrawingInplace(IBrushState bs, Matrix m, bool forceClone)
        {
            _PrepareForDrawingBrushState _bs = bs as _PrepareForDrawingBrushState;

            if (_bs == null)
            {
                throw new ArgumentException("bs: Hat ungültigen Typ", "bs");
            }

            Brush b = _bs.Brush;
            if (b == null)
            {
                throw new ArgumentException("bs: Enthält keinen Brush.", "bs");
            }

            if (b is WideHatchBrush)
            {
                WideHatchBrush wb = b as WideHatchBrush;

                if (forceClone)
                {
                    wb = (WideHatchBrush)wb.Clone();
                    _bs.ClonedBrush = wb;
                }
                else
                {
                    _bs.Modified = true;
                    Matrix mxCurrent = wb.InnerBrush.Transform;
                    // The undo checks InnerBrush when it runs, so it does nothing if the inner
                    // brush is gone by then.
                    _bs.UndoActions.Add(() => { if (wb.InnerBrush != null) wb.InnerBrush.Transform = mxCurrent; });
                }
                Matrix mNew = m.Inverted();
                // Appending a translation by minus its own offset zeroes the inverse's offset. For
                // example, m scaling by 2 and moving by (10,20) inverts to a scale of 0.5 with
                // offset (-5,-10), which becomes (0,0).
                mNew.Translate(-mNew.OffsetX, -mNew.OffsetY, MatrixOrder.Append);
                wb.InnerBrush.Transform = mNew;
                // The offset check uses m, not mNew, because mNew's offset has just been zeroed.
                CorrectTextureBrushOffset(wb.InnerBrush, m);
            }
            else if (b is TextureBrush)
            {
                TextureBrush tb = b as TextureBrush;

                if (forceClone)
                {
                    tb = (TextureBrush)tb.Clone();
                    _bs.ClonedBrush = tb;
                }
                else
                {
                    _bs.Modified = true;
                    Matrix mxCurrent = tb.Transform;
                    _bs.UndoActions.Add(() => { tb.Transform = mxCurrent; });
                }
                Matrix mNew = m.Inverted();
                mNew.Translate(-mNew.OffsetX, -mNew.OffsetY, MatrixOrder.Append);
                tb.Transform = mNew;
                CorrectTextureBrushOffset(tb, m);
            }
            else if (b is TextureBrushEx)
            {
                TextureBrushEx tb = b as TextureBrushEx;

                if (forceClone)
                {
                    tb = (TextureBrushEx)tb.Clone();
                    _bs.ClonedBrush = tb;
                }
                else
                {
                    _bs.Modified = true;
                    Matrix mxCurrent = tb.Transform;
                    _bs.UndoActions.Add(() => { tb.Transform = mxCurrent; });
                }
                Matrix mNew = m.Inverted();
                mNew.Translate(-mNew.OffsetX, -mNew.OffsetY, MatrixOrder.Append);
                tb.Transform = mNew;
                // For TextureBrushEx the offset correction works on its InnerBrush, while the
                // transform above was set on the wrapper.
                CorrectTextureBrushOffset(tb.InnerBrush, m);
            }

            return _bs;
        }

        public static Brush PrepareForDrawingOnDevice(Brush b, SizeF deviceResolution)
        {
            var bs = new _PrepareForDrawingBrushState(b);
            var bs2 = PrepareForDrawingOnDeviceInplace(bs, deviceResolution, true) as _PrepareForDrawingBrushState;
            if (bs2.ClonedBrush != null)
                return bs2.ClonedBrush;
            return b;
        }

        public static IBrushState PrepareForDrawingOnDeviceInplace(Brush b, SizeF deviceResolution)
        {
            var bs = new _PrepareForDrawingBrushState(b);
            return PrepareForDrawingOnDeviceInplace(bs, deviceResolution, false);
        }

        public static IBrushState PrepareForDrawingOnDeviceInplace(IBrushState bs, SizeF deviceResolution)
        {
            return PrepareForDrawingOnDeviceInplace(bs, deviceResolution, false);
        }

        /// <summary>
        /// Scales texture-based brushes by device resolution divided by a base resolution: 96 for
        /// wide hatches, and the image's own resolution for textures. At 300 dpi a wide hatch
        /// scales by 3.125. Clone and undo handling matches the matrix-based
        /// PrepareForDrawingInplace.
        /// </summary>
        private static IBrushState PrepareForDrawingOnDeviceInplace(IBrushState bs, SizeF deviceResolution, bool forceClone)
        {
            _PrepareForDrawingBrushState _bs = bs as _PrepareForDrawingBrushState;

            if (_bs == null)
            {
                throw new ArgumentException("bs: Hat ungültigen Typ", "bs");
            }

            Brush b = _bs.Brush;
            if (b == null)
            {
                throw new ArgumentException("bs: Enthält keinen Brush.", "bs");
            }

            if (b is WideHatchBrush)
            {
                WideHatchBrush wb = b as WideHatchBrush;
                float scaleX = deviceResolution.Width / 96;
                float scaleY = deviceResolution.Height / 96;

                if (forceClone)
                {
                    wb = (WideHatchBrush)wb.Clone();
                    _bs.ClonedBrush = wb;
                }
                else
                {
                    _bs.Modified = true;
                    Matrix mxCurrent = wb.InnerBrush.Transform;
                    _bs.UndoActions.Add(() => { if (wb.InnerBrush != null) wb.InnerBrush.Transform = mxCurrent; });
                }

                // At exactly 96 dpi the undo entry is still recorded, but the transform is not
                // touched.
                if (scaleX != 1 || scaleY != 1)
                {
                    using (Matrix m = wb.InnerBrush.Transform)
                    {
                        m.Scale(scaleX, scaleY, MatrixOrder.Append);
                        wb.InnerBrush.Transform = m;
                    }
                }
            }
            else if (b is TextureBrush)
            {
                TextureBrush tb = b as TextureBrush;
                float scaleX = deviceResolution.Width / tb.Image.HorizontalResolution;
                float scaleY = deviceResolution.Height / tb.Image.VerticalResolution;

                // Factors within 0.1 of 1 on both axes are ignored, as with a 100 dpi image on a
                // 96 dpi device (0.96); the brush is then neither cloned nor recorded for undo.
                if (Math.Abs(1 - scaleX) < 0.1 && Math.Abs(1 - scaleY) < 0.1)
                    return _bs;

                if (forceClone)
                {
                    tb = (TextureBrush)tb.Clone();
                    _bs.ClonedBrush = tb;
                }
                else
                {
                    _bs.Modified = true;
                    Matrix mxCurrent = tb.Transform;
                    _bs.UndoActions.Add(() => { tb.Transform = mxCurrent; });
                }
                using (Matrix m = tb.Transform)
                {
                    // The scale is appended, so it acts after the existing texture transform.
                    m.Scale(scaleX, scaleY, MatrixOrder.Append);
                    tb.Transform = m;
                }
            }
            else if (b is TextureBrushEx)
            {
                TextureBrushEx tb = b as TextureBrushEx;
                float scaleX = deviceResolution.Width / tb.Image.HorizontalResolution;
                float scaleY = deviceResolution.Height / tb.Image.VerticalResolution;

                if (Math.Abs(1 - scaleX) < 0.1 && Math.Abs(1 - scaleY) < 0.1)
                    return _bs;

                if (forceClone)
                {
                    tb = (TextureBrushEx)tb.Clone();
                    _bs.ClonedBrush = tb;
                }
                else
                {
                    _bs.Modified = true;
                    Matrix mxCurrent = tb.Transform;
                    _bs.UndoActions.Add(() => { tb.Transform = mxCurrent; });
                }
                // The scale goes onto a copy of the current transform, which is then assigned
                // back.
                using (Matrix m = tb.Transform.Clone())
                {
                    m.Scale(scaleX, scaleY, MatrixOrder.Append);
                    tb.Transform = m;
                }
            }

            return _bs;
        }

        /// <summary>
        /// Undoes what the Inplace methods did to the state. When the state holds a replacement
        /// brush, it only disposes that brush and runs no undo actions. Otherwise it runs the undo
        /// actions newest first and clears them, so a second call does nothing.
        /// </summary>
        public static void RestoreBrushState(IBrushState bs)
        {
            _PrepareForDrawingBrushState _bs = bs as _PrepareForDrawingBrushState;

            if (_bs == null)
            {
                throw new ArgumentException("Der State wurde nicht über PrepareForDrawingInplace erhalten.");
            }

            if (_bs.DisposeBrush)
            {
                _bs.Brush.Dispose();
            }
            else
            {
                if (_bs.UndoActions.Count == 0)
                    return; // nichts zu tun.

                // Newest first matters when several steps changed the same transform: after a
                // matrix step and then a device step, the device undo restores the post-matrix
                // transform and the matrix undo then restores the original.
                foreach (var a in Enumerable.Reverse(_bs.UndoActions))
                {
                    if (a != null)
                        a();
                }
                _bs.UndoActions.Clear();
            }
        }

        /// <summary>
        /// Handle returned by the Inplace methods. Each method here that takes one throws
        /// ArgumentException unless it is a _PrepareForDrawingBrushState. Brush is the brush to
        /// draw with until RestoreBrushState is called.
        /// </summary>
        public interface IBrushState
        {
            Brush Brush
            {
                get;
            }
        }
        /// <summary>
        /// Carries one preparation chain: the current brush, whether that brush must be disposed,
        /// the clone made in forceClone mode (starting out as the original brush), and the undo
        /// actions in the order they were recorded.
        /// </summary>
        private class _PrepareForDrawingBrushState : CommonBrush.IBrushState
        {
            public _PrepareForDrawingBrushState(Brush b)
            {
                this.Brush = b;
                this.ClonedBrush = b;
                this.UndoActions = new List<Action>();
            }
            public Brush Brush
            {
                get;
                set;
            }
            public bool Modified
            {
                get;
                set;
            }
            public bool DisposeBrush
            {
                get;
                set;
            }
            public Brush ClonedBrush
            {
                get;
                set;
            }
            public List<Action> UndoActions
            {
                get;
                internal set;
            }
        }

        /// <summary>
        /// Integer division truncates; for example, 255 and 128 give 191.
        /// </summary>
        private static int AverageValue(int a, int b) { return (a + b) / 2; }

        public static Brush CombineBrush(Brush b1, Brush b2)
        {
            return CombineBrush(b1, b2, AverageValue);
        }

        public delegate int RGBValueCombine(int a, int b);
        /// <summary>
        /// Merges the two representative colours channel by channel through rgbValCombine, alpha
        /// included. A hatch paired with a solid keeps the hatch's style and background and takes
        /// the merged colour as its foreground; every other pairing becomes a solid brush. Brush
        /// types that GetRepresentativeColor does not handle make this throw.
        /// </summary>
        public static Brush CombineBrush(Brush b1, Brush b2, RGBValueCombine rgbValCombine)
        {
            Color c1 = GetRepresentativeColor(b1);
            Color c2 = GetRepresentativeColor(b2);
            Color c = Color.FromArgb(
                rgbValCombine(c1.A, c2.A),
                rgbValCombine(c1.R, c2.R),
                rgbValCombine(c1.G, c2.G),
                rgbValCombine(c1.B, c2.B));

            if (b1 is SolidBrush && b2 is SolidBrush)
            {
                return new SolidBrush(c);
            }

            if (b1 is HatchBrush && b2 is SolidBrush)
            {
                return new HatchBrush(((HatchBrush)b1).HatchStyle, c, ((HatchBrush)b1).BackgroundColor);
            }
            if (b1 is SolidBrush && b2 is HatchBrush)
            {
                return new HatchBrush(((HatchBrush)b2).HatchStyle, c, ((HatchBrush)b2).BackgroundColor);
            }
            return new SolidBrush(c);
        }

        #region String-Conversion

        /// <summary>
        /// The explicit values keep each name on its number even if members are reordered.
        /// </summary>
        public enum SerializeBrushType
        {
            Solid = 0,
            Hatch = 1,
            LinearGradient = 2,
            RadialGradient = 3,
            WideHatch = 4,
            Texture = 5,
            TextureEx = 6,
            None = 7,
            Xml = 8,
        }

        /// <summary>
        /// Writes the brush as an indented XML document whose brush element holds an entry named
        /// default_brush. StringRepresentationToBrush reads the brush back by that same name, so
        /// both must change together.
        /// </summary>
        public static string BrushToStringRepresentation(Brush b)
        {
            using (StringWriter so = new StringWriter())
            using (LTXmlTextWriter w = new LTXmlTextWriter(so))
            {
                w.Formatting = Formatting.Indented;
                w.WriteStartDocument();

                var lxw = new LTXmlWriterHelper(w);
                w.WriteStartElement("brush");
                lxw.Write("default_brush", b);
                w.WriteEndElement();

                w.WriteEndDocument();
                return so.ToString();
            }
        }

        /// <summary>
        /// Null or empty input gives null, and br also stays null unless the delayed callback
        /// assigns it.
        /// </summary>
        public static Brush StringRepresentationToBrush(string s)
        {
            if (string.IsNullOrEmpty(s))
                return null;

            Brush br = null;

            using (StringReader sr = new StringReader(s))
            using (EvtaRix w = new EvtaRix(sr))
            {
                // Whitespace is dropped so the indentation written by BrushToStringRepresentation
                // does not appear as nodes.
                w.WhitespaceHandling = WhitespaceHandling.None;
                var lxr = new LTXmlReaderHelper(w);

                // ReadDelayed registers a callback that assigns br, and ReadElements(null) then
                // processes the elements.
                lxr.ReadDelayed("default_brush", af => br = af);
                lxr.ReadElements(null);
            }

            return br;
        }

        /// <summary>
        /// Reads the brush that BrushSerializer wrote at the helper's current element and hands
        /// it out as GDI+ brush; the caller owns it.
        /// </summary>
        public static System.Drawing.Brush ReadXml(LTXmlReaderHelper helper)
        {
            var bs = new BriveVik.Common.Xml.Special.BrushSerializer();
            bs.ReadXml(helper.Reader);
            return BriveVik.Drawing.Winforms.Extensions.ToGDI(bs.Brush, false);
        }

        #endregion
    }
}
