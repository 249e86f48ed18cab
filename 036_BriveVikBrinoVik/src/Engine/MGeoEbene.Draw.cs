/*
 * Draws one layer's areas, borders, area texts, area symbols and free objects onto an IGraphics.
 * Each draw method resolves the template the args choose for this layer's geography. It then calls
 * the optional draw style's Begin and stops if that returns false, asks PrepareFor per element
 * whether to draw it (and, for areas and borders, with which pen and brush), and calls End in a
 * finally once Begin has succeeded. Without a style, areas and borders fall back to the template's
 * area colour and border styles, while texts, symbols and free objects need a template and draw
 * nothing without one. Visibility goes through MelraniaRenderer.IsVisible with the args'
 * visibility level, and a static helper draws a hard-coded symbol into a rectangle.
 */
using System;
using System.Collections.Generic;
using BriveVik.BrinoVik.GeoStyles;
using BriveVik.Drawing;
using MelraniaEngine;

namespace BriveVik.BrinoVik
{
    /// <summary>
    /// Drawing of a layer through the program's IGraphics: the engine asks the draw style (Begin,
    /// PrepareFor per element, End) and draws with the template's styles.
    /// </summary>
    public partial class MGeoEbene
    {
        /// <summary>
        /// Returns null for a null template instead of throwing as GetMyTemplateEbene does;
        /// DrawSymbols and DrawFreeObjects only call it after checking the template.
        /// </summary>
        private GeoTemplateLayer TemplateLayerOf(MGeoTemplate tpl)
        {
            return tpl == null ? null : tpl.Template.GetLayer(Layer);
        }

        /// <summary>Fills the areas with the brush the style gives (the template's area colour without a style).</summary>
        public void DrawAreas(MGeoDrawAreasArgs args)
        {
            CheckUnmanaged();
            IGraphics g = args.Graphics;
            // May be null here; areas are still filled then, in LightYellow, because DrawAreas
            // does not require a template.
            MGeoTemplate tpl = args.GetUsedTemplate(m_pMgdGeo);
            MGeoDrawAreaStyle style = args.DrawStyle;
            // When Begin returns false the method returns before the try, so End is not called for
            // that style.
            if (style != null && !style.Begin(this, tpl))
            {
                return;
            }
            try
            {
                List<GeoArea> areas = Layer.Areas;
                for (int i = 0; i < areas.Count; i++)
                {
                    // Pen and brush are reset for every area so that nothing from a previous area
                    // leaks into a skipped or unstyled one; in the unstyled case the pen stays
                    // null.
                    Pen pen = null;
                    Brush br = null;
                    bool dispose = false;
                    if (style == null)
                    {
                        // A brush is created for each area here and flagged for disposal, so the
                        // finally below releases it even when FillArea throws.
                        br = new SolidBrush(tpl == null ? Color.LightYellow : tpl.DefaultAreaColor);
                        dispose = true;
                    }
                    else if (!style.PrepareFor((uint)i, out pen, out br, out dispose))
                    {
                        continue;
                    }
                    try
                    {
                        object context = null;
                        Brush used = br;
                        // PrepareBrushForDrawing is a static hook that may swap the brush for one
                        // fitted to the area's bounds and return a context; a null result falls
                        // back to the original brush.
                        if (br != null && MGeoDrawAreaStyle.PrepareBrushForDrawing != null)
                        {
                            used = MGeoDrawAreaStyle.PrepareBrushForDrawing(br, g, areas[i].Bounds, out context) ?? br;
                        }
                        MelraniaRenderer.FillArea(g, used, pen, areas[i].Rings);
                        // Only a substituted brush goes back to ReleasePreparedBrush with its
                        // context; the original brush is handled by the dispose flag below.
                        if (used != br && MGeoDrawAreaStyle.ReleasePreparedBrush != null)
                        {
                            MGeoDrawAreaStyle.ReleasePreparedBrush(used, context);
                        }
                    }
                    finally
                    {
                        // When the style reports dispose as false it keeps ownership of the pen
                        // and brush, and they must not be disposed here.
                        if (dispose)
                        {
                            if (pen != null) pen.Dispose();
                            if (br != null) br.Dispose();
                        }
                    }
                }
            }
            finally
            {
                if (style != null)
                {
                    // End runs once for each successful Begin, also when an area throws.
                    style.End();
                }
            }
        }

        /// <summary>Draws the borders as polylines with the pen the style gives (the template's border style without a style).</summary>
        public void DrawBorders(MGeoDrawBordersArgs args)
        {
            CheckUnmanaged();
            IGraphics g = args.Graphics;
            MGeoTemplate tpl = args.GetUsedTemplate(m_pMgdGeo);
            MGeoDrawBorderStyle style = args.DrawStyle;
            if (style != null)
            {
                // Set before Begin so that the style already knows the level in Begin and in every
                // PrepareFor.
                style.VisibilityLevel = args.VisibilityLevel;
            }
            if (style != null && !style.Begin(this, tpl))
            {
                return;
            }
            try
            {
                List<GeoBorder> borders = Layer.Borders;
                for (int i = 0; i < borders.Count; i++)
                {
                    Pen pen;
                    Brush br;
                    if (style == null)
                    {
                        MGrenzdarstellung gd;
                        // Without a style a border is drawn only if a template exists, its type
                        // has a border style in Grenzdarstellungen, and that style is visible at
                        // the level; zoom is never ignored on this path.
                        if (tpl == null || !tpl.Template.Grenzdarstellungen.TryGetValue(borders[i].Typ, out gd) ||
                            !MelraniaRenderer.IsVisible(gd.VisibleFrom, gd.VisibleTo, gd.Invisible, args.VisibilityLevel, false))
                        {
                            continue;
                        }
                        pen = gd.LineStyle;
                        // The fill brush is used only for border styles whose Highway value is
                        // non-zero, so other borders get a pen only.
                        br = gd.Highway != 0 ? gd.FillStyle : null;
                    }
                    else if (!style.PrepareFor((uint)i, out pen, out br))
                    {
                        continue;
                    }
                    MelraniaRenderer.DrawBorder(g, pen, br, borders[i].Points);
                }
            }
            finally
            {
                if (style != null)
                {
                    style.End();
                }
            }
        }

        /// <summary>Draws the area texts of the template at their positions with their text styles.</summary>
        public void DrawTexts(MGeoDrawTextsArgs args)
        {
            CheckUnmanaged();
            IGraphics g = args.Graphics;
            MGeoTemplate tpl = args.GetUsedTemplate(m_pMgdGeo);
            // Area texts exist only on area layers, and their styles come from the template, so
            // both are required.
            if (tpl == null || !Layer.IsAreaLayer)
            {
                return;
            }
            MGeoDrawTextStyle style = args.DrawStyle;
            if (style != null && !style.Begin(this, tpl))
            {
                return;
            }
            try
            {
                // The cast holds when GetMyTemplateEbene takes its Flaechen branch; for any other
                // layer type it throws InvalidCastException.
                MGeoAreaTemplateEbene te = (MGeoAreaTemplateEbene)GetMyTemplateEbene(tpl);
                bool ignoreZoom = style != null && style.IgnoreZoomLevel;
                for (uint i = 0; i < (uint)Layer.Areas.Count; i++)
                {
                    string text;
                    PointF pos;
                    ushort nDarst, winkel, ausrichtung;
                    byte quelle, bindung;
                    // Returns the text, its position, the text style ID nDarst and the angle
                    // winkel; ausrichtung, quelle and bindung are read but not used here.
                    te.GetAreatext(i, out text, out pos, out nDarst, out winkel, out ausrichtung, out quelle, out bindung);
                    if (style != null)
                    {
                        // PrepareFor is asked before the visibility check, so the style sees every
                        // area index, including those that end up invisible.
                        if (!style.PrepareFor(i))
                        {
                            continue;
                        }
                        // The style may replace the text only for indexes where RequestModifyText
                        // returns true.
                        if (style.RequestModifyText(i))
                        {
                            style.OnSetText(i, ref text);
                        }
                    }
                    MTextdarstellung td;
                    // A text without a text style of the template (style 0: deleted) is not drawn.
                    if (!tpl.Template.Textdarstellungen.TryGetValue(nDarst, out td) ||
                        !MelraniaRenderer.IsVisible(td.VisibleFrom, td.VisibleTo, td.Invisible, args.VisibilityLevel, ignoreZoom))
                    {
                        continue;
                    }
                    // The text is drawn at the stored angle with no StringFormat and not in
                    // measure-only mode; unlike TextHit, an empty text is not skipped here.
                    MelraniaRenderer.DrawText(g, td, text, pos, winkel, null, false);
                }
            }
            finally
            {
                if (style != null)
                {
                    style.End();
                }
            }
        }

        /// <summary>Draws the area symbols of the template at their positions with their symbol styles.</summary>
        public void DrawSymbols(MGeoDrawSymbolsArgs args)
        {
            CheckUnmanaged();
            IGraphics g = args.Graphics;
            MGeoTemplate tpl = args.GetUsedTemplate(m_pMgdGeo);
            if (tpl == null || !Layer.IsAreaLayer)
            {
                return;
            }
            MGeoDrawSymbolStyle style = args.DrawStyle;
            if (style != null && !style.Begin(this, tpl))
            {
                return;
            }
            try
            {
                // Areasymbols maps area keys (uint) to labels holding a symbol style ID and a
                // position.
                GeoTemplateLayer tl = TemplateLayerOf(tpl);
                bool ignoreZoom = style != null && style.IgnoreZoomLevel;
                foreach (KeyValuePair<uint, GeoAreaLabel> kv in tl.Areasymbols)
                {
                    MSymboldarstellung sd;
                    // Here visibility is checked before PrepareFor, so the style is asked only
                    // about symbols that would be drawn.
                    if (!tpl.Template.Symboldarstellungen.TryGetValue(kv.Value.DarstellungID, out sd) ||
                        !MelraniaRenderer.IsVisible(sd.VisibleFrom, sd.VisibleTo, sd.Invisible, args.VisibilityLevel, ignoreZoom))
                    {
                        continue;
                    }
                    if (style != null && !style.PrepareFor(kv.Key))
                    {
                        continue;
                    }
                    MelraniaRenderer.DrawSymbol(g, sd, kv.Value.Position, 0f);
                }
            }
            finally
            {
                if (style != null)
                {
                    style.End();
                }
            }
        }

        /// <summary>Draws the free objects of the template: texts, symbols and towns (symbol with its name beside it).</summary>
        public void DrawFreeObjects(MGeoDrawFreeobjectsArgs args)
        {
            CheckUnmanaged();
            IGraphics g = args.Graphics;
            MGeoTemplate tpl = args.GetUsedTemplate(m_pMgdGeo);
            if (tpl == null)
            {
                return;
            }
            MGeoDrawFreeobjectStyle style = args.DrawStyle;
            if (style != null && !style.Begin(this, tpl))
            {
                return;
            }
            try
            {
                GeoTemplateLayer tl = TemplateLayerOf(tpl);
                bool ignoreZoom = style != null && style.IgnoreZoomLevel;
                // Iterates over a ToArray copy, so changes to FreeObjects during the loop do not
                // break the enumeration.
                foreach (GeoFreeObject fo in tl.FreeObjects.ToArray())
                {
                    // The style gets the object's MAreaID, built from its numeric ID or, when set,
                    // its text ID.
                    if (style != null && !style.PrepareFor(MAreaIDs.FromEngine(fo.ID, fo.IDText)))
                    {
                        continue;
                    }
                    MTextdarstellung td;
                    // A missing style ID leaves td null, and the same holds for sd below; neither
                    // lookup skips the object.
                    tpl.Template.Textdarstellungen.TryGetValue(fo.TextdarstellungID, out td);
                    MSymboldarstellung sd;
                    tpl.Template.Symboldarstellungen.TryGetValue(fo.SymboldarstellungID, out sd);
                    // A missing text style counts as visible, while a missing symbol style counts
                    // as invisible.
                    bool textVisible = td == null || MelraniaRenderer.IsVisible(td.VisibleFrom, td.VisibleTo, td.Invisible, args.VisibilityLevel, ignoreZoom);
                    bool symbolVisible = sd != null && MelraniaRenderer.IsVisible(sd.VisibleFrom, sd.VisibleTo, sd.Invisible, args.VisibilityLevel, ignoreZoom);
                    // Text and Symbol kinds draw one part each; every other kind draws the symbol
                    // with its name to the right of it.
                    switch (fo.Kind)
                    {
                        case FreeObjectKind.Text:
                            if (textVisible)
                            {
                                MelraniaRenderer.DrawText(g, td, fo.Name, fo.Mittelpunkt, 0f, null, false);
                            }
                            break;
                        case FreeObjectKind.Symbol:
                            if (symbolVisible)
                            {
                                MelraniaRenderer.DrawSymbol(g, sd, fo.Mittelpunkt, 0f);
                            }
                            break;
                        default:
                            float s = 0f;
                            if (symbolVisible)
                            {
                                // DrawSymbol returns the drawn box, and its width is used to place
                                // the name beside the symbol.
                                s = MelraniaRenderer.DrawSymbol(g, sd, fo.Mittelpunkt, 0f).Width;
                            }
                            if (td != null && textVisible)
                            {
                                SizeF size = MelraniaRenderer.MeasureText(fo.Name, MelraniaRenderer.FontOf(td), g);
                                // Worked example: centre x 100, symbol width 10, text 40 by 12
                                // gives x = 100 + 5 + 20 + 3 = 128, so the centred text starts at
                                // 108, a quarter text height right of the symbol's right edge at
                                // 105.
                                PointF pt = new PointF(fo.Mittelpunkt.X + s / 2f + size.Width / 2f + size.Height / 4f, fo.Mittelpunkt.Y);
                                MelraniaRenderer.DrawText(g, td, fo.Name, pt, 0f, null, false);
                            }
                            break;
                    }
                }
            }
            finally
            {
                if (style != null)
                {
                    style.End();
                }
            }
        }

        /// <summary>Draws (or only measures, bMeasureOnly) a text with a text style centred on the point; returns its box.</summary>
        public RectangleF DrawTextSample(IGraphics g, MTextdarstellung td, string text, PointF pt, bool bMeasureOnly, StringFormat format)
        {
            // Passes the format and the measure-only flag straight to the renderer, always at
            // angle 0.
            return MelraniaRenderer.DrawText(g, td, text, pt, 0f, format, bMeasureOnly);
        }
    }
}

namespace BriveVik.BrinoVik
{
    public partial class MGeoHardcodedSymbol
    {
        /// <summary>Draws the hard-coded symbol into the rectangle (e.g. a preview), filled and outlined.</summary>
        public static void Draw(ushort wSymbol, IGraphics g, Rectangle r, Color fill, Color line)
        {
            // Builds a temporary symbol style from the symbol number, with Hg as the fill colour
            // and Vg as the line colour.
            MSymboldarstellung sd = new MSymboldarstellung();
            sd.SymbolNumber = wSymbol;
            sd.Hg = fill;
            sd.Vg = line;
            // The symbol is sized to the rectangle's shorter side and centred; a 40 by 20
            // rectangle at (0,0) gives centre (20,10) and size 20.
            float s = Math.Min(r.Width, r.Height);
            MelraniaRenderer.DrawSymbol(g, sd, new PointF(r.X + r.Width / 2f, r.Y + r.Height / 2f), s);
        }
    }
}
