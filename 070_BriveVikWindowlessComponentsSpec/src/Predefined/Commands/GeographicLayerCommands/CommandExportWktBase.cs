/*
 * Provides the shared flow for commands that export a geographic layer's elements as WKT in WGS84
 * latitude/longitude. OnExecute runs BeforeExec and then, only when a parent window exists, the
 * settings and file dialogs, either of which can cancel. It then builds a projection from the
 * layer's projection settings to WGS84, decides flaechig from the layer type and calls the
 * subclass's WriteContent. The static ToWkt turns one element into WKT strings: it transforms,
 * repairs and orients polygons, or corrects and optionally splits polylines through
 * UrkarteGeometryCorrections.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Properties;
using BriveVik.Projection;

namespace BriveVik.WindowlessComponents.Special.Predefined.Commands.GeographicLayerCommands
{
    public abstract class CommandExportWktBase : Command
    {
        public GeographicLayer Layer { get; set; }

        public string Filename { get; set; }

        /// <summary>
        /// Passed by subclasses to ToWkt; when true, polygons are rewritten with
        /// GetWithOgcIsoRotationDirection before formatting.
        /// </summary>
        public bool NormalizeOrientation { get; set; } = true;

        public CommandExportWktBase(GeographicLayer gl, string name, string text)
            : base(name, text)
        {
            Layer = gl;
        }

        private bool IsAvailable()
        {
            // A null Layer gives false for every test through the ?. operator.
            return Layer?.LogicalLayer is ILogicalAreaLayer
                || Layer?.LogicalLayer is ILogicalBorderLayer
                || Layer?.LogicalLayer is ILogicalTopoBorderLayer;
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            bool available = IsAvailable();
            // Enabled depends only on the layer type, while Visible also needs extended editing,
            // so the command can be enabled yet hidden.
            Visible = Maps.Providers.AssemblyGlobalProperties.AllowExtendedEditing() && available;
            Enabled = available;
        }

        protected virtual bool AskExportSettings(IWin32Window parentWindow)
        {
            // Default: no settings dialog. An override returning false cancels the export.
            return true;
        }

        protected abstract bool AskFilename(IWin32Window parentWindow);

        protected abstract void WriteContent(PointFTransformation trans, bool flaechig);

        #region WKT-Erzeugung

        private static void Append(StringBuilder sb, IEnumerable<PointF> points)
        {
            // Joins points as culture-invariant x y pairs separated by comma and space, so (1.5,
            // 2) and (3, 4) give 1.5 2, 3 4. An empty sequence appends nothing.
            bool first = true;
            foreach (PointF pp in points)
            {
                string acTrenn = first ? string.Empty : ", ";
                first = false;
                string s = acTrenn + XmlConvert.ToString(pp.X) + " " + XmlConvert.ToString(pp.Y);
                sb.Append(s);
            }
        }

        /// <summary>
        /// Points are written as stored; no closing point is added.
        /// </summary>
        private static string ToWkt(PolygonF pp)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("POLYGON ((");
            Append(sb, pp.Points);
            sb.Append("))");
            return sb.ToString();
        }

        private static string ToWkt(PolylineF pp)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("LINESTRING (");
            Append(sb, pp.Points);
            sb.Append(")");
            return sb.ToString();
        }

        /// <summary>
        /// für MULTIPOLYGON und MULTILINESTRING - nur die Koordinatenliste
        /// </summary>
        private static void AppendTeilpolyCoordsOnly(StringBuilder sb, PolyPolygonF pp)
        {
            // Wraps each ring in parentheses and joins rings with a comma and no space, e.g. (0 0,
            // 1 0, 0 0),(2 2, 3 2, 2 2).
            bool first = true;
            foreach (PolygonF p in pp.Polygons)
            {
                if (!first)
                {
                    sb.Append(",");
                }
                first = false;
                sb.Append("(");
                Append(sb, p.Points);
                sb.Append(")");
            }
        }

        private static string ToWkt(PolyPolygonF pp)
        {
            // A single ring gives a plain POLYGON, and a single shell with further rings gives one
            // POLYGON listing all of them. Otherwise each shell becomes a bracketed member, as in
            // MULTIPOLYGON (((...)),((...))).
            if (pp.PolygonCount == 1)
            {
                return ToWkt(pp.GetPolygon(0));
            }
            StringBuilder sb = new StringBuilder();
            int shellCount = pp.ShellCount;
            if (shellCount == 1)
            {
                sb.Append("POLYGON (");
                AppendTeilpolyCoordsOnly(sb, pp.Shells[0]);
                sb.Append(")");
                return sb.ToString();
            }
            sb.Append("MULTIPOLYGON (");
            bool first = true;
            for (int i = 0; i < shellCount; i++)
            {
                if (!first)
                {
                    sb.Append(",");
                }
                first = false;
                sb.Append("(");
                AppendTeilpolyCoordsOnly(sb, pp.Shells[i]);
                sb.Append(")");
            }
            sb.Append(")");
            return sb.ToString();
        }

        private static string ToWkt(PolyPolylineF pp)
        {
            // One polyline gives LINESTRING; more give MULTILINESTRING with one parenthesised list
            // per polyline.
            if (pp.PolylineCount == 1)
            {
                return ToWkt(pp.GetPolyline(0));
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("MULTILINESTRING (");
            bool first = true;
            for (int i = 0; i < pp.PolylineCount; i++)
            {
                if (!first)
                {
                    sb.Append(",");
                }
                first = false;
                sb.Append("(");
                Append(sb, pp.GetPolyline(i).Points);
                sb.Append(")");
            }
            sb.Append(")");
            return sb.ToString();
        }

        protected virtual bool UseMultiLineStrings()
        {
            // True keeps each element's polylines together, because ToWkt receives the negation as
            // splitCollections.
            return true;
        }

        /// <summary>
        /// Lazy iterator: nothing is transformed until enumeration, and an element lacking
        /// IPolygonBound or IPolylineBound, as flaechig demands, yields nothing. The using blocks
        /// dispose the intermediate shapes when enumeration finishes or the enumerator is disposed.
        /// </summary>
        public static IEnumerable<string> ToWkt(ILayerElement lel, PointFTransformation trans, bool flaechig, bool normalizeOrientation, bool splitCollections)
        {
            if (flaechig)
            {
                if (lel is IPolygonBound l)
                {
                    using (PolyPolygonF poly = l.Shape)
                    using (PolyPolygonF polyTrans = poly.Transform(trans))
                    using (PolyPolygonF polyTransFixed = polyTrans.Fix())
                    {
                        if (normalizeOrientation)
                        {
                            using (PolyPolygonF polyNorm = PolyPolygonF.GetWithOgcIsoRotationDirection(polyTransFixed))
                            {
                                yield return ToWkt(polyNorm);
                            }
                        }
                        else
                        {
                            yield return ToWkt(polyTransFixed);
                        }
                    }
                }
            }
            else
            {
                if (lel is IPolylineBound l)
                {
                    using (PolyPolylineF polyLine = l.Outline)
                    using (PolyPolylineF polyLineTrans = polyLine.Transform(trans))
                    {
                        PolyPolylineF polyLTCorr = UrkarteGeometryCorrections.CheckRückläufer(polyLineTrans);
                        // CheckRückläufer returns its argument when nothing changed. Using null in
                        // that case avoids disposing polyLineTrans a second time, while a newly
                        // built result is disposed here.
                        using (ReferenceEquals(polyLTCorr, polyLineTrans) ? null : polyLTCorr)
                        if (splitCollections)
                        {
                            // Splitting yields one LINESTRING per polyline, so the caller writes
                            // one row or field per piece.
                            foreach (PolylineF pl in polyLTCorr.Polylines)
                            {
                                yield return ToWkt(pl);
                            }
                        }
                        else
                        {
                            yield return ToWkt(polyLTCorr);
                        }
                    }
                }
            }
        }

        #endregion WKT-Erzeugung

        public static string GetText(ILayerElement lel)
        {
            // Falls back to ToString when the element has no INameProperty or its Name is null.
            string r = (lel as INameProperty)?.Name;
            return r ?? lel.ToString();
        }

        public static bool IsFlaechig(ILogicalLayer ll)
        {
            // Area layers always count as areal, topo border layers only when their borders are
            // polygons; everything else, including plain border layers, counts as lines.
            if (ll is ILogicalAreaLayer)
            {
                return true;
            }
            if (ll is ILogicalTopoBorderLayer tb)
            {
                return tb.BordersArePolygons;
            }
            return false;
        }

        /// <summary>
        /// Set in OnExecute just before WriteContent and cleared after it returns, so subclasses
        /// can rely on it only inside WriteContent.
        /// </summary>
        protected Projection.Projection Projection { get; private set; }

        protected virtual void BeforeExec(IWin32Window parentWindow)
        {
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            base.OnExecute(executeArgs);

            IWin32Window parentWindow = executeArgs.GetParentWindow();

            BeforeExec(parentWindow);

            // Without a parent window no dialog is shown, and the current Filename and settings
            // are used as they are.
            if (parentWindow != null)
            {
                if (!AskExportSettings(executeArgs.GetParentWindow()))
                {
                    return;
                }

                if (!AskFilename(executeArgs.GetParentWindow()))
                {
                    return;
                }
            }

            // The cast requires the logical layer to implement IGeographicStructure; the
            // projection maps from its projection settings to WGS84 latitude/longitude.
            Projection = new Projection.Projection(((IGeographicStructure)Layer.LogicalLayer).ProjectionSettings, SpatialReference.LatLonWGS84);
            PointFTransformation trans = new PointFTransformation(Projection.Transform);
            bool flaechig = IsFlaechig(Layer.LogicalLayer);
            WriteContent(trans, flaechig);
            Projection = null;
        }
    }
}
