/*
 * Finds the area text, area symbol or free object under a point with the same template, style
 * callbacks and visibility rules that drawing uses, so a hit matches what is on screen. Each test
 * follows drawing's Begin, PrepareFor and End protocol, and on a hit it stores the key and box on
 * the args through SetValues before returning a MHitResult. Text and symbol tests scan from the
 * last element to the first, so the one drawn last, on top, is found first. Free objects are
 * scanned in key order instead, so a caller can step through overlapping objects. CalcArea sizes
 * an area in square metres from its rings.
 */
using System;
using System.Collections.Generic;
using BriveVik.BrinoVik.GeoStyles;
using BriveVik.Drawing;
using MelraniaEngine;

namespace BriveVik.BrinoVik
{
    /// <summary>
    /// Hit tests of a layer (which area text, area symbol or free object lies under a point), with the
    /// same template, style and visibility the layer is drawn with. They return null if nothing was hit.
    /// </summary>
    public partial class MGeoEbene
    {
        /// <summary>
        /// The free object under the point; with aidAlt, the next one (in key order) after the object with that key,
        /// so that repeated calls find all objects under the point.
        /// </summary>
        public MHitResult FreeObjectHit(MGeoFreeobjectHitArgs e, MAreaID aidAlt)
        {
            CheckUnmanaged();
            MGeoTemplate used = e.GetUsedTemplate(m_pMgdGeo);
            if (used == null)
            {
                return null;
            }
            GeoTemplateLayer tl = used.Template.GetLayer(Layer);
            MGeoDrawFreeobjectStyle style = e.DrawStyle;
            bool ignoreZoom = style != null && style.IgnoreZoomLevel;
            // Pairs each object's MAreaID with its list index and sorts by key, so continuing
            // after aidAlt does not depend on list order; this happens before Begin, so an early
            // return needs no End.
            List<KeyValuePair<MAreaID, int>> order = new List<KeyValuePair<MAreaID, int>>();
            for (int i = 0; i < tl.FreeObjects.Count; i++)
            {
                order.Add(new KeyValuePair<MAreaID, int>(MAreaIDs.FromEngine(tl.FreeObjects[i].ID, tl.FreeObjects[i].IDText), i));
            }
            order.Sort((a, b) => a.Key.CompareTo(b.Key));
            if (style != null && !style.Begin(this, used))
            {
                return null;
            }
            try
            {
                foreach (KeyValuePair<MAreaID, int> kv in order)
                {
                    // Objects keyed 3, 7 and 9 all under the point: with aidAlt 7 the call returns
                    // 9, and with aidAlt 9 it returns null.
                    if (aidAlt != null && kv.Key.CompareTo(aidAlt) <= 0)
                    {
                        continue;
                    }
                    GeoFreeObject fo = tl.FreeObjects[kv.Value];
                    if (!FreeObjectVisible(used, fo, e.VisibilityLevel, ignoreZoom))
                    {
                        continue;
                    }
                    if (style != null && !style.PrepareFor(kv.Key))
                    {
                        continue;
                    }
                    // The hit compares the point with the object's box, not with its exact shape.
                    RectangleF box = MelraniaRenderer.FreeObjectBounds(used.Template, fo, e.Graphics);
                    if (box.Contains(e.Point))
                    {
                        e.SetValues(kv.Key, box);
                        // elementId is the index in FreeObjects, while elementAid holds the key.
                        return new MHitResult { elementId = (uint)kv.Value, elementAid = kv.Key, boundingBox = box };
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
            return null;
        }

        private static bool FreeObjectVisible(MGeoTemplate tpl, GeoFreeObject fo, float level, bool ignoreZoom)
        {
            MTextdarstellung td;
            MSymboldarstellung sd;
            bool text = tpl.Template.Textdarstellungen.TryGetValue(fo.TextdarstellungID, out td) &&
                MelraniaRenderer.IsVisible(td.VisibleFrom, td.VisibleTo, td.Invisible, level, ignoreZoom);
            bool symbol = tpl.Template.Symboldarstellungen.TryGetValue(fo.SymboldarstellungID, out sd) &&
                MelraniaRenderer.IsVisible(sd.VisibleFrom, sd.VisibleTo, sd.Invisible, level, ignoreZoom);
            // An object counts as visible if its text or its symbol is visible, or if it has
            // neither a text style nor a symbol style.
            return text || symbol || (td == null && sd == null);
        }

        /// <summary>The area whose area text (its box, as drawn) lies under the point; the topmost one wins.</summary>
        public MHitResult TextHit(MGeoTextHitArgs e)
        {
            CheckUnmanaged();
            MGeoTemplate tpl = e.GetUsedTemplate(m_pMgdGeo);
            if (tpl == null || !Layer.IsAreaLayer)
            {
                return null;
            }
            MGeoDrawTextStyle style = e.DrawStyle;
            if (style != null && !style.Begin(this, tpl))
            {
                return null;
            }
            try
            {
                MGeoAreaTemplateEbene te = (MGeoAreaTemplateEbene)GetMyTemplateEbene(tpl);
                bool ignoreZoom = style != null && style.IgnoreZoomLevel;
                // Starts at Count and decrements before each pass, so the body sees Count−1 down
                // to 0, and an empty layer runs no pass without the uint ever wrapping.
                for (uint i = (uint)Layer.Areas.Count; i-- > 0;)
                {
                    string text;
                    PointF pos;
                    ushort nDarst, winkel, ausrichtung;
                    byte quelle, bindung;
                    te.GetAreatext(i, out text, out pos, out nDarst, out winkel, out ausrichtung, out quelle, out bindung);
                    if (style != null)
                    {
                        if (!style.PrepareFor(i))
                        {
                            continue;
                        }
                        if (style.RequestModifyText(i))
                        {
                            style.OnSetText(i, ref text);
                        }
                    }
                    // An empty text, also one emptied by the style, cannot be hit.
                    if (string.IsNullOrEmpty(text))
                    {
                        continue;
                    }
                    MTextdarstellung td;
                    if (!tpl.Template.Textdarstellungen.TryGetValue(nDarst, out td) ||
                        !MelraniaRenderer.IsVisible(td.VisibleFrom, td.VisibleTo, td.Invisible, e.VisibilityLevel, ignoreZoom))
                    {
                        continue;
                    }
                    RectangleF box = MelraniaRenderer.TextBox(td, text, pos, e.Graphics);
                    if (box.Contains(e.Point))
                    {
                        e.SetValues(i, 0, box);
                        return new MHitResult { elementId = i, boundingBox = box };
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
            return null;
        }

        /// <summary>The size of the area in square metres (holes subtracted), from its rings in map units.</summary>
        public double CalcArea(uint dwAreaIndex)
        {
            CheckAreaIndex(dwAreaIndex);
            double sum = 0;
            // Shoelace formula per ring: a counter-clockwise square (0,0), (10,0), (10,10), (0,10)
            // gives 200/2 = 100. Holes are subtracted only when they are wound opposite to the
            // outer ring, because the signed values are summed before Abs.
            foreach (PointF[] ring in Layer.Areas[(int)dwAreaIndex].Rings)
            {
                double a = 0;
                for (int i = 0, j = ring.Length - 1; i < ring.Length; j = i++)
                {
                    a += (double)ring[j].X * ring[i].Y - (double)ring[i].X * ring[j].Y;
                }
                sum += a / 2;
            }
            // Map units per metre come from units per kilometre divided by 1000. At 2000 units per
            // km, a 100 unit² area is 100 / (2 × 2) = 25 m²; a non-positive scale falls back to 1,
            // so the result is then in squared map units.
            double unitsPerMeter = m_pMgdGeo.MapKmToFloatDistance(1f) / 1000.0;
            if (unitsPerMeter <= 0)
            {
                unitsPerMeter = 1;
            }
            return Math.Abs(sum) / (unitsPerMeter * unitsPerMeter);
        }

        /// <summary>The area whose area symbol lies under the point; the topmost one wins.</summary>
        public MHitResult SymbolHit(MGeoSymbolHitArgs e)
        {
            CheckUnmanaged();
            MGeoTemplate tpl = e.GetUsedTemplate(m_pMgdGeo);
            if (tpl == null || !Layer.IsAreaLayer)
            {
                return null;
            }
            MGeoDrawSymbolStyle style = e.DrawStyle;
            if (style != null && !style.Begin(this, tpl))
            {
                return null;
            }
            try
            {
                GeoTemplateLayer tl = TemplateLayerOf(tpl);
                bool ignoreZoom = style != null && style.IgnoreZoomLevel;
                // The keys are copied in the dictionary's enumeration order, the order DrawSymbols
                // draws in, and are walked backwards so the topmost symbol is tested first.
                List<uint> keys = new List<uint>(tl.Areasymbols.Keys);
                for (int k = keys.Count - 1; k >= 0; k--)
                {
                    GeoAreaLabel l = tl.Areasymbols[keys[k]];
                    MSymboldarstellung sd;
                    if (!tpl.Template.Symboldarstellungen.TryGetValue(l.DarstellungID, out sd) ||
                        !MelraniaRenderer.IsVisible(sd.VisibleFrom, sd.VisibleTo, sd.Invisible, e.VisibilityLevel, ignoreZoom))
                    {
                        continue;
                    }
                    if (style != null && !style.PrepareFor(keys[k]))
                    {
                        continue;
                    }
                    // DrawSymbol is called with null graphics, and only its returned box is used.
                    RectangleF box = MelraniaRenderer.DrawSymbol(null, sd, l.Position, 0f);
                    if (box.Contains(e.Point))
                    {
                        e.SetValues(keys[k], 0, box);
                        return new MHitResult { elementId = keys[k], boundingBox = box };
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
            return null;
        }
    }
}
