/*
 * Writes one logical layer as SVG markup into the document owned by an SvgPhysicalMapCreator. That
 * creator also supplies the insertion node, the export matrix, the scale, the rounding and the
 * export flags. Create walks the elements and picks one shape per element. It builds an inline CSS
 * style from the nearby border layer's style followed by the element's or its layer's style, and
 * appends data children when OGR-compatible output is on. The border style is included only after
 * OnLayersNearbyChanged has found a border layer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Maps.Layout.ElementProperties;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Maps.Providers.SHP.Physical.Internal;
using BriveVik.Projection;
using System.Data;

namespace BriveVik.Maps.Providers.SHP.Physical.Creation
{
    /// <summary>
    /// Exportiert Vektorgraphiken ins Scalable Vector Graphic (SVG)-Format. Im Gegensatz
    /// zu fast allen anderen Import-/Export-Formaten wird hier der Attribut-Style verwendet,
    /// anstatt die Elemente ausrechnen zu müssen. 
    /// </summary>
    internal class SvgPhysicalLayerCreator : BasePhysicalLayerCreator
    {
        private enum CoordinateOutput
        {
            Default,
            UseInteger
        }

        /// <summary>
        /// Supplies the document, matrix, scale, rounding and export flags; Create throws
        /// InvalidOperationException when it is null.
        /// </summary>
        private SvgPhysicalMapCreator m_mapCreator;
        private ILogicalBorderLayer m_borderLayerNearby;
        private ILogicalAreatextLayer m_textLayerNearby;

        public SvgPhysicalLayerCreator(SvgPhysicalMapCreator mapCreator)
        {
            m_mapCreator = mapCreator;
        }

        /// <summary>
        /// Both references are cleared first, so a non-area layer or a changed neighbourhood leaves
        /// none behind; only area layers look for a nearby border and area-text layer.
        /// </summary>
        protected override void OnLayersNearbyChanged()
        {
            m_borderLayerNearby = null;
            m_textLayerNearby = null;
            if (LogicalLayer is ILogicalAreaLayer)
            {
                m_borderLayerNearby = this.TryGetNearbyLayer<ILogicalBorderLayer>();
                m_textLayerNearby = this.TryGetNearbyLayer<ILogicalAreatextLayer>();
            }
        }

        /// <summary>
        /// Writes the layer as one group ("g", id = layer name) into the export document: areas as
        /// paths, lines as polylines, text elements as text at their representative point, all
        /// other elements as small circles. Each shape gets its style attribute and, for OGR
        /// compatible output, its data. With scaled coordinates the points are transformed here;
        /// otherwise the transform groups of the document do it.
        /// </summary>
        public override void Create(IPhysicalMapCreator pmc, PhysicalMapCreationArgs e)
        {
            if (m_mapCreator == null)
                throw new InvalidOperationException();

            this.BeginProgress();

            XmlDocument doc = m_mapCreator.GetExportDocument();
            XmlElement parent = m_mapCreator.GetInsertGeometriesNode();
            // Without scaled coordinates an identity matrix is used, which the helpers below
            // recognise and skip.
            Matrix mPoints = m_mapCreator.SkalierteKoordinaten ? m_mapCreator.GetExportMatrix() : new Matrix();

            XmlElement layerGroup = doc.CreateElement("g");
            layerGroup.SetAttribute("id", GetLayerName());
            parent.AppendChild(layerGroup);

            // The exported properties are taken from one sample element and reused for every
            // element; with no sample element, no data is written.
            ILayerElement lelExample = SomeElement;
            var props = (lelExample == null)
                ? new List<PropertyDescriptor>()
                : TypeDescriptor.GetProperties(lelExample).Cast<PropertyDescriptor>().Where(DoExportData).ToList();

            int progress = 0;
            foreach (ILayerElement lel in LogicalLayer.Elements)
            {
                // Percent done before this element: with 200 elements, the 51st reports floor(50 *
                // 100 / 200) = 25. A false return cancels the export by throwing, and an empty
                // layer never reaches the division.
                if (!RaiseProgressChanged((float)Math.Floor(progress++ * 100f / LogicalLayer.Elements.Count)))
                    throw new OperationCanceledException();

                XmlElement node = null;
                // Order matters: an element with a non-empty polygon becomes a path even if it
                // also has an outline.
                if (lel is IPolygonBound pb && pb.Shape != null && !pb.Shape.IsEmpty)
                {
                    node = doc.CreateElement("path");
                    node.SetAttribute("d", ToPathPoints(new PolyPolygonF(pb.Shape), mPoints));
                }
                else if (lel is IPolylineBound pl && pl.Outline != null)
                {
                    node = doc.CreateElement("g");
                    foreach (PolylineF line in pl.Outline.Polylines)
                    {
                        // Lines with fewer than two points are skipped; the group is still
                        // appended even if no line remains.
                        if (line.PointCount < 2)
                            continue;
                        XmlElement lineNode = doc.CreateElement("polyline");
                        lineNode.SetAttribute("points", ToCommaSepPoints(line.Points, mPoints));
                        node.AppendChild(lineNode);
                    }
                }
                else if (lel is IElementAreatext)
                {
                    var pt = TransformPoint(lel.RepresentativePoint, mPoints);
                    node = doc.CreateElement("text");
                    node.SetAttribute("x", FormatCoordPart(pt.X));
                    node.SetAttribute("y", FormatCoordPart(pt.Y));
                    // The text falls back from Name to Key to an empty string.
                    node.InnerText = (lel as INameProperty)?.Name ?? lel.Key?.ToString() ?? string.Empty;
                }
                else if (lel.RepresentativePoint != PointF.Empty)
                {
                    var pt = TransformPoint(lel.RepresentativePoint, mPoints);
                    node = doc.CreateElement("circle");
                    node.SetAttribute("cx", FormatCoordPart(pt.X));
                    node.SetAttribute("cy", FormatCoordPart(pt.Y));
                    // The radius is 1 / output scale, e.g. 0.25 for a scale of 4.
                    node.SetAttribute("r", XmlConvert.ToString(1f / m_mapCreator.GetOutputScale()));
                }

                // Elements with no geometry and an empty representative point produce nothing.
                if (node == null)
                    continue;

                var style = GetFeatureStyle(lel, mPoints);
                if (style.Length != 0)
                    node.SetAttribute("style", style);
                AppendData(node, lel, props);
                layerGroup.AppendChild(node);
            }
        }

        /// <summary>
        /// Returns the point unchanged for the identity matrix, which avoids an array allocation.
        /// </summary>
        private static PointF TransformPoint(PointF pt, Matrix m)
        {
            if (m.IsIdentity)
                return pt;
            return m.TransformPointsCopy(new[] { pt })[0];
        }

        /// <summary>
        /// Returns the first descriptor whose name matches exactly, or null.
        /// </summary>
        private static PropertyDescriptor GetProperty(PropertyDescriptorCollection pds, string s)
        {
            return pds.Cast<PropertyDescriptor>().Where(pd => pd.Name == s).FirstOrDefault();
        }

        /// <summary>
        /// With ExportAdditionalData off, only Key and Name are kept.
        /// </summary>
        private bool DoExportData(PropertyDescriptor pd)
        {
            if (m_mapCreator.ExportAdditionalData)
                return true;
            return (pd.Name == "Key" || pd.Name == "Name");
        }

        private string GetLayerName()
        {
            return m_mapCreator.GetLayerName(LogicalLayer.ToString());
        }

        /// <summary>
        /// Rounds to RoundDigits decimals and formats the value culture-invariantly with
        /// XmlConvert, e.g. 12.3456 with 2 digits gives 12.35.
        /// </summary>
        private string FormatCoordPart(float f)
        {
            return XmlConvert.ToString(Math.Round(f, m_mapCreator.RoundDigits));
        }

        /// <summary>
        /// Produces SVG points syntax "x,y x,y": (1.5, 2) and (3, 4) give "1.5,2 3,4". The capacity
        /// assumes about 14 characters per point.
        /// </summary>
        private string ToCommaSepPoints(IEnumerable<PointF> pts, Matrix m)
        {
            if (!m.IsIdentity)
            {
                pts = m.TransformPointsCopy(pts.ToArray());
            }
            var sb = new StringBuilder(pts.Count() * 14);
            foreach (var pt in pts)
            {
                if (sb.Length != 0)
                    sb.Append(' ');
                sb.Append(FormatCoordPart(pt.X));
                sb.Append(',');
                sb.Append(FormatCoordPart(pt.Y));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Writes each ring with at least three points as M x y L x y x y ... Z; after the first L,
        /// SVG treats further pairs as line-to commands. A triangle (0,0),(1,0),(1,1) gives "M 0 0
        /// L 1 0 1 1 Z". Rings follow one another directly, and the evenodd fill rule written along
        /// with a fill makes inner rings cut holes.
        /// </summary>
        private string ToPathPoints(PolyPolygonF polyPoly, Matrix m)
        {
            var sb = new StringBuilder(polyPoly.TotalPointCount * 14);
            foreach (var poly in polyPoly.Polygons)
            {
                if (poly.PointCount >= 3)
                {
                    var pts = poly.Points;
                    if (!m.IsIdentity)
                    {
                        m.TransformPoints(pts);
                    }
                    for (int i = 0; i < pts.Length; i++)
                    {
                        var pt = pts[i];
                        if (i == 0)
                            sb.Append("M ");
                        else if (i == 1)
                            sb.Append("L ");
                        sb.Append(FormatCoordPart(pt.X)); sb.Append(' ');
                        sb.Append(FormatCoordPart(pt.Y)); sb.Append(' ');
                    }
                    sb.Append('Z');
                }
            }
            return sb.ToString().Trim();
        }

        /// <summary>
        /// The element's own style is preferred and its layer's style is the fallback; the
        /// element's colour is passed along for use with areas.
        /// </summary>
        private void FillFeatureStyle(ILayerElement lel, StringBuilder sbStyle, Matrix mExport)
        {
            if (lel == null)
                return;

            var hs = lel as IHasStyle;
            var ce = lel as IColoredElement;
            if (hs == null)
                hs = lel.Layer as IHasStyle;

            FillFeatureStyle(hs, ce, lel is IElementArea, sbStyle, mExport);
        }

        /// <summary>
        /// Builds inline CSS. The stroke comes from a linear style that has a pen. The fill comes
        /// from an areal style's brush or, for area elements without an areal style, from the
        /// element's brush. A textual style adds its own fill and font settings, and a later fill
        /// declaration overrides an earlier one in CSS.
        /// </summary>
        private void FillFeatureStyle(IHasStyle hs, IColoredElement ce, bool isArea, StringBuilder sbStyle, Matrix mExport)
        {
            var lst = (hs != null) ? hs.GetStyle() as ILinearStyle : null;
            if (lst != null && lst.Pen != null)
            {
                sbStyle.AppendFormat("stroke:{0};", ColorTranslator.ToHtml(lst.Pen.Color));
                // Opacity is alpha / 255, e.g. alpha 128 gives about 0.502.
                sbStyle.AppendFormat("stroke-opacity:{0};", XmlConvert.ToString(lst.Pen.Color.A / 255f));
                var width = lst.Pen.Width;
                // The width is scaled by the export matrix and kept at one output unit or more,
                // that is 1 / output scale, e.g. 0.5 for a scale of 2.
                width = mExport.TransformSize(width);
                var mini = 1f / m_mapCreator.GetOutputScale();
                width = Math.Max(width, mini);
                sbStyle.AppendFormat("stroke-width:{0};", XmlConvert.ToString(width));
                sbStyle.Append("stroke-linejoin:round;");
            }

            Brush b = null;
            var ast = (hs != null) ? hs.GetStyle() as IArealStyle : null;
            if (ast != null)
                b = ast.Brush;
            if (ce != null && ast == null && isArea)
                b = ce.Brush;
            if (b != null)
            {
                var c = CommonBrush.GetRepresentativeColor(b);
                sbStyle.AppendFormat("fill:{0};", ColorTranslator.ToHtml(c));
                sbStyle.AppendFormat("fill-opacity:{0};", XmlConvert.ToString(c.A / 255f));
                sbStyle.Append("fill-rule:evenodd;");
            }

            var tst = (hs != null) ? hs.GetStyle() as ITextualStyle : null;
            if (tst != null)
            {
                var c = CommonBrush.GetRepresentativeColor(tst.Brush);
                sbStyle.AppendFormat("fill:{0};", ColorTranslator.ToHtml(c));
                sbStyle.AppendFormat("fill-opacity:{0};", XmlConvert.ToString(c.A / 255f));

                sbStyle.AppendFormat("font-family:{0};", tst.Font.FontFamily.Name);
                if (tst.Font.Italic)
                    sbStyle.Append("font-style:italic;");
                if (tst.Font.Bold)
                    sbStyle.Append("font-weight:700;");
                sbStyle.Append("text-anchor:middle;");
                var sz = tst.Font.Size;
                sz = mExport.TransformSize(sz);
                // Positive sizes are raised to at least 1; zero or negative sizes stay as
                // computed.
                if (sz > 0)
                    sz = Math.Max(1, sz);
                sbStyle.AppendFormat("font-size:{0};", XmlConvert.ToString(sz));
            }
        }

        /// <summary>
        /// The nearby border layer's stroke is written first and the element's own style after it,
        /// so when both set stroke properties, the element's later declarations take effect.
        /// </summary>
        private string GetFeatureStyle(ILayerElement lel, Matrix mExport)
        {
            var sbStyle = new StringBuilder();
            if (m_borderLayerNearby is IHasStyle)
            {
                FillFeatureStyle(m_borderLayerNearby as IHasStyle, null, false, sbStyle, mExport);
            }
            FillFeatureStyle(lel, sbStyle, mExport);
            return sbStyle.ToString();
        }

        /// <summary>
        /// Attributes are written only in OGR-compatible mode, as child elements in the cm
        /// namespace. Non-IConvertible values are skipped. Floating-point and decimal values are written as
        /// doubles and all other values as Int64, so a non-numeric value would make the conversion
        /// throw.
        /// </summary>
        private void AppendData(XmlElement geometryNode, ILayerElement lel, IEnumerable<PropertyDescriptor> props)
        {
            if (!m_mapCreator.OgrCompatible)
                return;
            foreach (var pd in props)
            {
                var qqq = pd.GetValue(lel);
                var val = qqq as IConvertible;
                if (val != null)
                {
                    // Each value becomes a child element named after the property, in a namespace
                    // with the cm prefix.
                    var attElement = geometryNode.OwnerDocument.CreateElement(pd.Name, "http://cloudmade.com/");
                    attElement.Prefix = "cm";
                    geometryNode.AppendChild(attElement);

                    // Strings are written verbatim; other values are converted, e.g. true becomes
                    // 1 through Int64 and 2.5f becomes 2.5 through double.
                    if (val is string)
                        attElement.InnerText = (string)val;
                    else if (val is double || val is float || val is decimal)
                        attElement.InnerText = XmlConvert.ToString(Convert.ToDouble(val));
                    else
                        attElement.InnerText = XmlConvert.ToString(Convert.ToInt64(val));
                }
            }
        }
    }
}
