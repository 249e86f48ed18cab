/*
 * Stands in for a GeographicLayer during vector tile export and draws its features in a plain
 * style. The constructor copies visibility, location, name and caption from the replaced layer
 * once, while Transform always reads the replaced layer's current matrix. internalDrawContent
 * walks the layer's logical elements, skips features outside the visible area, fills polygon
 * features white and draws line features black. When PaintArgs asks for metafile comments, each
 * drawn feature is wrapped in begin and end comments, and the layer supplies its own begin and end
 * comments in the same Action/Name/Caption/Type/Class form.
 */
using System;
using BriveVik.Common.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.Connectors;

namespace BriveVik.Easymap.App.Export.TileExport.Internal
{
    /// <summary>
    /// Implementation of GeographicLayer for Tile-Export Vector mode.
    /// </summary>
    public class SimpleVectorDrawLayer : WindowlessContainer
    {
        /// <summary>
        /// Neue Instanz für die ersetzte Kartenebene anlegen.
        /// </summary>
        /// <param name="replacedLayer">Ersetzte Kartenebene</param>
        public SimpleVectorDrawLayer(GeographicLayer replacedLayer)
        {
            // The replaced layer must be non-null, since its properties are read at once. The
            // copied values are not refreshed later, so a changed caption or visibility on the
            // original layer is not reflected here.
            ReplacedLayer = replacedLayer;
            Visible = replacedLayer.Visible;
            Location = replacedLayer.Location;
            Name = replacedLayer.Name;
            Caption = replacedLayer.Caption;
        }

        /// <summary>
        /// Erzeugt für eine geometrische Komponente einen entsprechendem SimpleVectorDrawLayer.Falls der Typ nicht von GeographicLayer ist,
        /// wird null zurückgegeben.
        /// </summary>
        public static SimpleVectorDrawLayer CreateFor(WindowlessComponent wc)
        {
            // Components that do not convert to a GeographicLayer produce null, so callers must
            // check the result before adding it.
            var layer = wc.ToGeographicLayer();
            if (layer == null)
                return null;
            return new SimpleVectorDrawLayer(layer);
        }

        /// <summary>
        /// Ersetzte Kartenebene
        /// </summary>
        public GeographicLayer ReplacedLayer { get; private set; }

        /// <summary>
        /// Spiegelung von ReplacedLayer
        /// </summary>
        public override Matrix Transform
        {
            get { return ReplacedLayer.Transform; }
        }

        /// <summary>
        /// Beginn des Zeichnungsbereiches.
        /// </summary>
        protected override string GetBeginDrawComment()
        {
            // The Class field reports the fixed text GeographicLayer rather than the runtime
            // subclass name, so readers of these comments see one class name for every layer.
            var className = ReplacedLayer.GetType().Name;
            if (ReplacedLayer != null)
                className = "GeographicLayer";
            return
                String.Format(
                    @"Action=BeginDraw;Name={0};Caption={1};Type=Layer;Class={2}",
                    ReplacedLayer.Name,
                    ReplacedLayer.Caption, className);
        }

        /// <summary>
        /// Ende des Zeichnungsbereiches.
        /// </summary>
        protected override string GetEndDrawComment()
        {
            var className = ReplacedLayer.GetType().Name;
            if (ReplacedLayer != null)
                className = "GeographicLayer";
            return
                String.Format(
                    @"Action=EndDraw;Name={0};Caption={1};Type=Layer;Class={2}",
                    ReplacedLayer.Name,
                    ReplacedLayer.Caption, className);
        }

        /// <summary>
        /// For features, Name carries the element key and Caption carries its display name, which
        /// is the reverse of what a layer uses.
        /// </summary>
        private static string GetBeginFeatureDrawComment(object key, string name)
        {
            return
                string.Format(
                    @"Action=BeginDraw;Name={0};Caption={1};Type=Element;Class=Feature",
                    key, name);
        }

        private static string GetEndFeatureDrawComment(object key, string name)
        {
            return
                string.Format(
                    @"Action=EndDraw;Name={0};Caption={1};Type=Element;Class=Feature",
                    key, name);
        }

        /// <summary>
        /// Kartenebene und alle eingefärbten Polygone zeichnen.
        /// </summary>
        /// <param name="e">Zeichenargumente</param>
        protected override void internalDrawContent(PaintArgs e)
        {
            var structure = ReplacedLayer.LogicalLayer;

            // One fixed brush and pen are used for every feature, so no styling from the original
            // layer appears in this output.
            var drawBrush = (Brush) Brushes.White;
            var drawPen = Pens.Black;

            foreach (ILayerElement feature in ReplacedLayer.LogicalLayer.Elements)
            {
                var hasArea = feature as IPolygonBound;
                var hasLines = feature as IPolylineBound;
                var namedElement = feature as INameProperty;
                // Falls back to the element's ToString when it has no INameProperty or its Name is
                // null.
                var name = (namedElement != null ? namedElement.Name : null) ?? feature.ToString();
                // This check runs before the begin comment, so skipped features produce neither a
                // begin nor an end comment.
                if (!e.Graphics.IsVisibleSafe(feature.ParentPlacement))
                {
                    continue;
                }

                if (e.AddMetafileComments)
                {
                    e.Graphics.AddMetafileComment(ToMetafileComment(GetBeginFeatureDrawComment(feature.Key, name)));
                }


                // A feature that is both polygon-bound and polyline-bound is only filled; its
                // outline is not drawn.
                if (hasArea != null)
                {
                    using (var shape = hasArea.Shape)
                    {
                        //Polygone sind konvex. Benchmarkhelfer fand heraus, dass fill polygon bis 300% performanter ist bei gleichem aussehen als path.Fill
                        if (shape.PolygonCount == 1)
                        {
                            using (var polygonF = shape.Polygons[0])
                            {
                                e.Graphics.FillPolygon(drawBrush, polygonF.Points);
                            }
                        }
                        else
                        {
                            // Multi-part shapes go through a path so all their parts are filled in
                            // one call.
                            e.Graphics.FillPath(drawBrush, shape.GetPath(e.Graphics.DrawingFactory));
                        }
                    }
                }
                else if (hasLines != null)
                {
                    using (var polyline = hasLines.Outline)
                    {
                        foreach (var line in polyline.Polylines)
                        {
                            // Each polyline is drawn as a separate open line strip, so separate
                            // parts are not connected to each other.
                            e.Graphics.DrawLines(drawPen, line.Points);
                        }
                    }
                }
                // The end comment is written for every feature that got a begin comment, including
                // ones with neither area nor lines, so begin and end comments stay paired.
                if (e.AddMetafileComments)
                {
                    e.Graphics.AddMetafileComment(ToMetafileComment(GetEndFeatureDrawComment(feature.Key, name)));
                }
            }
        }
    }
}
