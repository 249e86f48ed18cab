/*
 * Draws every border text of the level's template layer that has at least one location, optionally
 * through a text draw style that can skip or rename texts. The text and symbol styles are looked
 * up in the template by the border text's indices. Each part is drawn only when
 * MelraniaRenderer.IsVisible accepts its range for args.VisibilityLevel, with the style's
 * IgnoreZoomLevel passed along. The style's Begin is called once and PrepareFor once per border
 * text. End is called in a finally block, so it runs even when drawing throws, but only after
 * Begin has succeeded.
 */
using BriveVik.BrinoVik.GeoStyles;
using BriveVik.Drawing;
using MelraniaEngine;

namespace BriveVik.BrinoVik
{
    public partial class MGeoEbene
    {
        /// <summary>
        /// Draws the border texts of the template at each of their locations: the symbol of the
        /// border text (if it has one) and its text with its text style, turned by the location's
        /// angle. The style is asked per border text ID.
        /// </summary>
        public void DrawBordertexts(MGeoDrawTextsArgs args)
        {
            CheckUnmanaged();
            IGraphics g = args.Graphics;
            MGeoTemplate tpl = args.GetUsedTemplate(m_pMgdGeo);
            if (tpl == null)
            {
                return;
            }
            MGeoDrawTextStyle style = args.DrawStyle;
            // If Begin returns false, nothing is drawn and End is not called, because the try
            // block starts only after Begin.
            if (style != null && !style.Begin(this, tpl))
            {
                return;
            }
            try
            {
                GeoTemplateLayer tl = TemplateLayerOf(tpl);
                bool ignoreZoom = style != null && style.IgnoreZoomLevel;
                foreach (MGrenztext gt in tl.Grenztexte)
                {
                    if (gt.m_locations == null || gt.m_locations.Length == 0)
                    {
                        continue;
                    }
                    if (style != null && !style.PrepareFor(gt.m_wID))
                    {
                        continue;
                    }
                    MTextdarstellung td;
                    // A missing text style leaves td null, and showText counts that as visible, so
                    // the text is still passed to DrawText with a null style.
                    tpl.Template.Textdarstellungen.TryGetValue(gt.m_wTextDarstIndex, out td);
                    bool showText = td == null || MelraniaRenderer.IsVisible(td.VisibleFrom, td.VisibleTo, td.Invisible, args.VisibilityLevel, ignoreZoom);
                    MSymboldarstellung sd = null;
                    // Symbol index 0 means no symbol. Unlike a missing text style, a missing
                    // symbol style also means nothing is drawn.
                    if (gt.m_wSymbolDarstIndex != 0)
                    {
                        tpl.Template.Symboldarstellungen.TryGetValue(gt.m_wSymbolDarstIndex, out sd);
                    }
                    bool showSymbol = sd != null && MelraniaRenderer.IsVisible(sd.VisibleFrom, sd.VisibleTo, sd.Invisible, args.VisibilityLevel, ignoreZoom);
                    string text = gt.m_strName;
                    // The style may change the text once per border text, and that one text is
                    // then used at all its locations.
                    if (style != null && style.RequestModifyText(gt.m_wID))
                    {
                        style.OnSetText(gt.m_wID, ref text);
                    }
                    foreach (MGrenztextLocation loc in gt.m_locations)
                    {
                        if (showSymbol)
                        {
                            // The symbol is drawn upright at angle 0 and before the text, so the
                            // text lies on top of it.
                            MelraniaRenderer.DrawSymbol(g, sd, loc.m_fPoint, 0f);
                        }
                        if (showText)
                        {
                            MelraniaRenderer.DrawText(g, td, text, loc.m_fPoint, loc.m_wWinkel, null, false);
                        }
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
    }
}
