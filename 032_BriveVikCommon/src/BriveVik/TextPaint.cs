/*
 * Draws strings onto an IGraphics whose transform may scale and rotate by redoing the placement in
 * device space. Each full Draw overload reads the X scale and rotation from g.Transform, scales
 * the font and tab stops by that factor, resets the transform, and reapplies only the rotation
 * about the text anchor. It then draws an optional background, an optional shadow or halo effect,
 * and the text. The shorter overloads forward with a transparent background, so no fill happens
 * for them. Changes to g's transform, to the StringFormat's tab stops and the temporary font are
 * undone in finally blocks, even when drawing throws.
 */
using System;
using System.Collections.Generic;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik
{
    namespace Common
    {
        namespace Graphics
        {
            namespace Text
            {
                using Brushes = BriveVik.Drawing.Brushes;
                using FontHelper = System.FontHelper;
                public static class TextPaint
                {
                    /// <summary>
                    /// Upper bound for the font size after scaling by the transform; both full Draw
                    /// overloads return without drawing above it.
                    /// </summary>
                    private const float MaxAllowedFontSize = 65535;

                    /// <summary>
                    /// Fills a device-space box behind the text; a null or transparent brush means
                    /// no background, so nothing is drawn. The brush is prepared for this box
                    /// inside a scope that ends right after the fill.
                    /// </summary>
                    private static void DrawBackground(IGraphics g, Brush background, RectangleF frt)
                    {
                        if(background == null || background == Brushes.Transparent)
                            return;

                        using(var scope = new PrepareBrushInplaceScope(background))
                        {
                            scope.PrepareForDrawing(g, frt);
                            g.FillRectangle(scope.Brush, frt);
                        }
                    }

                    /// <summary>
                    /// Works out the background box for point-anchored text: the string is measured
                    /// with the already scaled font, and the anchor is adjusted through
                    /// AlignmentOffset with that size. The result is used as the box center, so the
                    /// box spans half the measured width and height on each side.
                    /// </summary>
                    private static void DrawBackground(IGraphics g, Brush background, string s, Font font, PointF fpt, StringFormat sf)
                    {
                        if(background == null || background == Brushes.Transparent)
                            return;

                        SizeF size = g.MeasureString(s, font, fpt, sf);

                        fpt = AlignmentOffset.OffsetCenteredRectMidpoint(fpt, size, sf);

                        var rect = new RectangleF(fpt.X - size.Width / 2, fpt.Y - size.Height / 2, size.Width, size.Height);
                        DrawBackground(g, background, rect);
                    }

                    /// <summary>
                    /// Draws a shadow or halo beneath the main text; any other TextEffect draws
                    /// nothing. effectOffset arrives already scaled to device units.
                    /// </summary>
                    public static void DrawEffect(IGraphics graphics, Brush effectBrush, string text, Font font, PointF fpt, StringFormat sf, float effectOffset, TextEffect textEffect)
                    {
                        try
                        {
                            if(textEffect == TextEffect.Shadow)
                            {
                                // The shadow is the same text shifted by effectOffset along both
                                // axes of the current, possibly rotated, coordinate system.
                                fpt.X += effectOffset;
                                fpt.Y += effectOffset;

                                graphics.DrawString(text, font, effectBrush, fpt, sf);
                            }
                            else if(textEffect == TextEffect.Halo)
                            {
                                SpecialEffectsTextOutput.DrawTextHalo(graphics, text, font, effectBrush, fpt, sf, effectOffset);
                            }
                        }
                        catch(Exception ex)
                        {
                            // Failures are rethrown with the text, transform, font size and anchor
                            // in the message and the original exception as inner. If building that
                            // message fails too, the second error's message is wrapped instead,
                            // still keeping the original as inner.
                            string tmp1 = null;

                            try
                            {
                                tmp1 = $"DrawEffect: '{text}', Matrix: {graphics.Transform}, Fontsize: {font.Size}, TargetRectangle: {fpt}";
                            }
                            catch(Exception ex2)
                            { throw new Exception($"Error: 93711\r\n{ex2.Message}", ex); }

                            throw new Exception(tmp1, ex);
                        }
                    }

                    public static void Draw(IGraphics g, string s, Font font, Brush brush, RectangleF frt, StringFormat sf)
                    {
                        Draw(g, s, font, brush, Brushes.Transparent, frt, sf);
                    }

                    public static void AssertFontHasWorldUnit(Font f)
                    {
                    }

                    public static void Draw(IGraphics g, string s, Font font, Brush brush, Brush background, RectangleF frt, StringFormat sf)
                    {
                        // Only the X scale is taken, so a transform with unequal X and Y scaling
                        // sizes the font by X alone.
                        float scaleX = MatrixExtensions.GetScaleX(g.Transform);

                        float rotation = g.Transform.GetRotation(MatrixExtensions.RotationResultUnit.Degree);

                        AssertFontHasWorldUnit(font);

                        float fontSize = font.Size * scaleX;

                        // A zero size or one above the bound skips drawing; unlike the point
                        // overload, small nonzero sizes below 1 still draw.
                        if(fontSize == 0 || fontSize > MaxAllowedFontSize)
                            return;

                        // The layout box is moved into device space here, while g.Transform still
                        // holds the caller's transform that is reset below.
                        RectangleF newfrt = frt.TransformRect(g.Transform);

                        // drawfont is a new font owned by this method and disposed in finally.
                        Font drawfont = FontHelper.Scale(font, scaleX);

                        var tsScaling = new TabStopScaling();

                        // Tab stops in sf are changed in place to match the scale and put back by
                        // Restore in finally, so the caller's format is left as it was.
                        tsScaling.ScaleTabStops(sf, scaleX);


                        var tempState = GraphicsStateHelper.SaveTransform(g);

                        var rotHelper = new BriveVik.Common.Graphics.Transformation.Rotation(rotation);

                        try
                        {
                            // With the transform reset, text is drawn in device units with the
                            // prescaled font, so only the rotation is reapplied, around the center
                            // of the box.
                            g.ResetTransform();

                            rotHelper.StartRotation(g, newfrt.GetCenter());

                            newfrt = rotHelper.RotateBounds(newfrt);

                            DrawBackground(g, background, newfrt);

                            g.DrawString(s, drawfont, brush, newfrt, sf);
                        }
                        finally
                        {
                            // Rotation is ended before the saved transform is restored, so the
                            // restore is the last change to g.Transform.
                            rotHelper.EndRotation(g);

                            GraphicsStateHelper.RestoreTransform(g, tempState);

                            tsScaling.Restore(sf);

                            drawfont.Dispose();
                        }
                    }


                    public static void Draw(IGraphics g, string s, Font font, Brush brush, PointF fpt, StringFormat sf)
                    {
                        Draw(g, s, font, brush, Brushes.Transparent, fpt, sf, SizeF.Empty);
                    }

                    public static void Draw(IGraphics g, string s, Font font, Brush brush, Brush background, PointF fpt, StringFormat sf, SizeF extension, IEnumerable<PointF> line = null, Matrix transformWithoutRotation = null)
                    {
                        Draw(g, s, font, brush, background, fpt, sf, 0, TextEffect.None, Brushes.Transparent, extension, line);
                    }

                    private static float RoundQuad(float f)
                    {
                        const float factor = 4;
                        // Rounds to the nearest quarter, e.g. 11.3 gives 45.2, then 45, then
                        // 11.25; Math.Round sends halves to the even value, so 0.125 gives 0.
                        return (float) Math.Round(f * factor) / factor;
                    }

                    private static float GetPixelSizeInPoints(float fPixelSize, IGraphics g)
                    {
                        // Converts device pixels to points at the vertical DPI: 15 px at 96 DPI is
                        // 15 / 96 * 72 = 11.25 pt, kept in quarter-point steps.
                        float fSizeInPoint = RoundQuad(fPixelSize / g.DpiY * 72F);

                        return fSizeInPoint;
                    }

                    public static void Draw(IGraphics g, string s, Font font, Brush brush, Brush background, PointF fpt, StringFormat sf, float effectOffset, TextEffect textEffect, Brush brushEffect, SizeF extension, IEnumerable<PointF> line)
                    {
                        // Null or empty text draws nothing and leaves g and sf untouched.
                        if(string.IsNullOrEmpty(s))
                        {
                            return;
                        }

                        Matrix matrix = g.Transform;

                        float scX = MatrixExtensions.GetScaleX(matrix);

                        float ang = matrix.GetRotation(MatrixExtensions.RotationResultUnit.Degree);

                        float fontSize = font.Size * scX;

                        if(fontSize < 1) // Too obnoxious to draw it at such low scale.
                            return;

                        if(fontSize > MaxAllowedFontSize) // Too obnoxious to draw it at such high scale.
                        {
                            return; // This is only meant for a sanity check.
                        }

                        // The anchor is mapped to device space and rounded to whole pixels; e.g.
                        // (10.6, 4.4) becomes (11, 4).
                        PointF pos = matrix.TransformPoint(fpt);

                        pos.X = (float) Math.Round(pos.X);
                        pos.Y = (float) Math.Round(pos.Y);

                        AssertFontHasWorldUnit(font);

                        // This line is needed so we can always draw text with exactly 'pixels high'
                        Font fontToDraw = FontHelper.GetWithNewSize(font, GetPixelSizeInPoints(font.Size * scX, g), GraphicsUnit.Point);

                        // Scaling the offset makes the shadow or halo distance grow with zoom as
                        // the font does.
                        effectOffset = effectOffset * scX;

                        var tsScaling = new TabStopScaling();

                        tsScaling.ScaleTabStops(sf, scX);


                        var tempState = GraphicsStateHelper.SaveTransform(g);

                        var rotHelper = new BriveVik.Common.Graphics.Transformation.Rotation(ang);

                        try
                        {
                            g.ResetTransform();

                            // Same sequence as the rectangle overload, but rotation is around the
                            // rounded anchor point itself.
                            rotHelper.StartRotation(g, pos);

                            // Order matters: background first, then effect, then the text, so each
                            // layer covers the one before.
                            DrawBackground(g, background, s, fontToDraw, pos, sf);

                            DrawEffect(g, brushEffect, s, fontToDraw, pos, sf, effectOffset, textEffect);

                            g.DrawString(s, fontToDraw, brush, pos, sf);
                        }
                        finally
                        {
                            rotHelper.EndRotation(g);

                            GraphicsStateHelper.RestoreTransform(g, tempState);

                            fontToDraw.Dispose();

                            tsScaling.Restore(sf);
                        }
                    }
                }
            }
        }
    }
}
