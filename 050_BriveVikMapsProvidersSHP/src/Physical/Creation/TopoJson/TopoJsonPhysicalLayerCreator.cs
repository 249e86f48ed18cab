/*
 * Turns one logical layer into TopoJSON inside the topology shared through
 * TopoJsonPhysicalMapCreator. Create projects the layer to LatLonWGS84, feeds every element's
 * export polygon into PolygonSplitterF and gets back border polylines tagged with the elements on
 * either side, numbering them as arcs after those of earlier layers. ToTopoJsonArray joins each
 * element's borders into closed rings of signed arc indices, while ToTopoJsonArcs quantizes every
 * border with a matrix built from the first layer's bounds and IntegerCoordinateRange and delta
 * encodes it. Create then stores a Layer under the layer's name, writes the transform for the
 * first layer only and appends the arcs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Common.Interfaces.ControlBehaviour;

namespace BriveVik.Maps.Providers.SHP.Physical.Creation.TopoJson;

public class TopoJsonPhysicalLayerCreator : BasePhysicalLayerCreator
{
    public TopoJsonPhysicalLayerCreator(TopoJsonPhysicalMapCreator mapCreator)
    {
        this.m_mapCreator = mapCreator;
    }

    private TopoJsonPhysicalMapCreator m_mapCreator;

    /// <summary>
    /// Pairs a border polyline with its global arc index in the topology.
    /// </summary>
    private class PolylineMitID
    {
        public PolylineMitID(long ID, BriveVik.Geometry.PolylineF Polylinie)
        {
            this.ID = ID;
            this.Polylinie = Polylinie;
        }

        public long ID { get; set; }
        public BriveVik.Geometry.PolylineF Polylinie { get; set; }
    }


    public override void Create(IPhysicalMapCreator pmc, PhysicalMapCreationArgs e)
    {
        if (LogicalLayer.ProjectionSettings == null)
        {
            throw new InvalidOperationException("Die exportierte Ebene hat kein Koordinatensystem gesetzt.");
        }

        // True for the first layer of an export; it must be read before GetTopology below, which
        // creates the model and would make this false.
        bool bLayerAdded = !m_mapCreator.IsTopologyCreated();

        //Projektion aufbauen
        Projection = new BriveVik.Projection.Projection(LogicalLayer.ProjectionSettings, BriveVik.Projection.SpatialReference.LatLonWGS84);
        ClipMask = GetMaskPolygon();


        //Berechnen der Flächen
        BriveVik.Geometry.PolygonSplitterF oSuche = new BriveVik.Geometry.PolygonSplitterF();
        RaiseProgressChanged(Resources.StatusDeterminePolygons, null);
        foreach (ILayerElement logicalElem in LogicalLayer.Elements)
        {
            BriveVik.Geometry.PolyPolygonF polyPolyF = GetExportPolygon(logicalElem.Shape);

            // The element Key tags the polygon, so borders come back carrying keys as LeftTag and
            // RightTag.
            oSuche.Add(polyPolyF, logicalElem.Key);
        }

        //
        //Erstellen eines Array mit den Flächen die zwischen zwei Gebieten liegen
        //
        Dictionary<Object, List<PolylineMitID>> dictGrenzLinien = new Dictionary<object, List<PolylineMitID>>();
        List<PolylineMitID> listLetzterStandAusgabeLinien = new List<PolylineMitID>();
        foreach (ILayerElement logicalElem in LogicalLayer.Elements)
        {
            dictGrenzLinien[logicalElem.Key] = new List<PolylineMitID>();
        }


        RaiseProgressChanged(Resources.StatusDetermineBorders, null);

        //
        //Sammlung aller exportierten Polylinien holen und in das Dictionary pro Gebiet eintragen.
        //
        //Den Index ermitteln, ab wann exportierte GeometrieIndizes beginnen
        int nGeomIndex = m_mapCreator.GetTopology().arcs?.Length ?? 0;

        foreach (BriveVik.Geometry.PolygonSplitterF.ResultingPolylineF lineinfo in oSuche.Polylines)
        {
            PolylineMitID test = new PolylineMitID(nGeomIndex++, lineinfo.Polyline);

            listLetzterStandAusgabeLinien.Add(test);

            // A border between two elements lands in both lists and is shared as one arc; a null
            // tag is skipped.
            if (lineinfo.LeftTag != null)
                dictGrenzLinien[lineinfo.LeftTag].Add(test);
            if (lineinfo.RightTag != null)
                dictGrenzLinien[lineinfo.RightTag].Add(test);
        }

        //
        //Im dictGrenzLinien liegt jetzt pro Gebiet die dazugehörigen smoothen Außen und Innengrenzen
        //

        List<Geometry> tempListGeometry = new List<Geometry>();

        // Only the first layer's projected bounds count; later layers reuse UsedCoordRange so all
        // arcs share one quantization grid and one transform.
        Drawing.RectangleF rectFullCoordinates = Projection.TransformBounds(LogicalLayer.ParentPlacement);
        if (!bLayerAdded)
            rectFullCoordinates = m_mapCreator.UsedCoordRange;
        else
            m_mapCreator.UsedCoordRange = rectFullCoordinates;

        Drawing.Drawing2D.Matrix m = new Drawing.Drawing2D.Matrix();

        // Scale comes from the width alone: a range 20 units wide with IntegerCoordinateRange
        // 10000 gives fScale 500, and y uses the same factor.
        float fScale = m_mapCreator.IntegerCoordinateRange / rectFullCoordinates.Width;

        float fOffsetX = rectFullCoordinates.Left;
        float fOffsetY = rectFullCoordinates.Top;

        // The transform stored below tells readers to decode q as q / fScale + offset.
        m.Scale(fScale, fScale);
        m.Translate(-fOffsetX, -fOffsetY);

        RaiseProgressChanged(Resources.StatusBuildAreaInformation, null);
        foreach (ILayerElement logicalElem in LogicalLayer.Elements)
        {
            // Doubled border count serves as builder capacity; an element with no borders gets no
            // geometry.
            int polyCount = dictGrenzLinien[logicalElem.Key].Count * 2;

            if (polyCount == 0)
                continue;

            BriveVik.Geometry.PolylineFBuilder fb = new BriveVik.Geometry.PolylineFBuilder(polyCount);

            foreach (PolylineMitID alleRandLinien in dictGrenzLinien[logicalElem.Key])
            {
                fb.Add(alleRandLinien.Polylinie);
            }

            // Joins the borders into chains; ConcatenationInfos lists per chain which inserted
            // line is used and in which direction.
            fb.Concatenate();

            INameProperty logicalName = logicalElem as INameProperty;

            var zusammengefassteLinien = fb.ConcatenationInfos;

            //
            //pro Gebiet einen Eintrag in die Gebietsliste machen
            //
            Geometry geometry = new Geometry(logicalElem.Key.ToString(), ToTopoJsonArray(zusammengefassteLinien, dictGrenzLinien[logicalElem.Key]));

            // Properties are set only for elements implementing INameProperty with ExportName or
            // ExportAnchor on; otherwise properties stays null.
            if (logicalName != null)
            {
                if (m_mapCreator.ExportName || m_mapCreator.ExportAnchor)
                {

                    GeometryProperties properties = new GeometryProperties();
                    if (m_mapCreator.ExportName)
                    {
                        properties.name = logicalName.Name;
                    }
                    if (m_mapCreator.ExportAnchor)
                    {
                        // The anchor uses the same projection and matrix as the arcs but stays
                        // absolute, not delta encoded.
                        PointF p = Projection.Transform(logicalElem.RepresentativePoint);

                        Point rp = m.TransformPoint(p).Ceiling();
                        properties.anchor = new int[] { rp.X, rp.Y };
                    }

                    geometry.properties = properties;
                }
            }

            tempListGeometry.Add(geometry);
        }

        Topology t = m_mapCreator.GetTopology();
        Layer p2 = new Layer();
        // Keyed by LogicalLayer.ToString(); a later layer with the same string replaces the entry.
        t.objects[LogicalLayer.ToString()] = p2;

        p2.geometries = tempListGeometry.ToArray();

        RaiseProgressChanged(Resources.StatusDetermineBorderInformation, null);

        // Only the first layer writes the transform; e.g. fScale 500 gives scale 0.002 on both
        // axes.
        if (bLayerAdded)
        {
            t.transform.scale = new float[] { 1 / fScale, 1 / fScale };
            t.transform.translate = new float[] { fOffsetX, fOffsetY };
        }

        // Arcs are appended in listLetzterStandAusgabeLinien order, the order in which IDs were
        // handed out.
        AppendArcs(t, ToTopoJsonArcs(listLetzterStandAusgabeLinien, m));

        this.RaiseProgressFinished();
    }

    private static void AppendArcs(Topology t, int[][][] appendData)
    {
        // With no arcs yet the new array is taken as is; otherwise Union keeps existing arcs first
        // and, since arrays compare by reference, every new arc after them.
        int curLength = t.arcs?.Length ?? 0;

        if (curLength == 0)
        {
            t.arcs = appendData;
            return;
        }

        t.arcs = t.arcs.Union(appendData).ToArray();
    }

    private int[][] ToTopoJsonArray(BriveVik.Geometry.PolylineFBuilderConcatenationInfo[][] infos, List<PolylineMitID> polylines)
    {
        List<int[]> returnValues = new List<int[]>();

        // One ring per chain: an arc used in AppendStart direction keeps its ID, one used
        // AppendEnd becomes -(ID + 1), so ID 5 reversed is -6.
        foreach (var item in infos)
        {
            int[] zElement = new int[item.Length];
            List<PointF> testt = new List<PointF>();

            for (int i = 0; i < item.Length; i++)
            {
                // InsertedLineIndex points into this element's border list, not the topology; ID
                // maps it to the global arc.
                uint j = item[i].InsertedLineIndex;


                long zgridindex = polylines[(int)j].ID;

                PointF[] newPolylinie = polylines[(int)j].Polylinie.Points;

                if (item[i].Direction == BriveVik.Geometry.ConcatenationDirection.AppendStart)
                {
                    testt.AddRange(newPolylinie);
                }
                else
                {
                    testt.AddRange(Enumerable.Reverse(newPolylinie));
                }

                long gridindex = zgridindex;

                if (item[i].Direction == BriveVik.Geometry.ConcatenationDirection.AppendEnd) { gridindex = -(gridindex + 1); }

                zElement[i] = (int)gridindex;
            }
            // The joined points only decide winding: a counterclockwise ring has every index
            // complemented and the order reversed, so [3, -8] becomes [7, -4].
            BriveVik.Geometry.PolygonF fbb = new BriveVik.Geometry.PolygonF(testt.ToArray());
            if (fbb.RotationDirection == BriveVik.Geometry.RotationDirections.CounterClockwise)
            {
                for (int i = 0; i < zElement.Length; i++)
                {
                    zElement[i] = -(zElement[i] + 1);
                }
                zElement = Enumerable.Reverse(zElement).ToArray();
            }

            // Chains whose first and last points differ are not closed rings and are dropped.
            if (testt[0] != testt[testt.Count - 1])
                zElement = new int[0];

            if (zElement != null && zElement.Length != 0)
                returnValues.Add(zElement);
        }

        return returnValues.ToArray();
    }

    private int[][][] ToTopoJsonArcs(List<PolylineMitID> linien, Drawing.Drawing2D.Matrix m)
    {
        // Each point is quantized with m and made integer by Ceiling; the first is written
        // absolute, the rest as deltas from the previous point, so (10,20), (12,23), (15,25)
        // become [10,20], [2,3], [3,2].
        int[][][] returnData = new int[linien.Count][][];
        int currentArcIndex = 0;


        foreach (PolylineMitID linienItem in linien)
        {
            List<int[]> currentPoints = new List<int[]>();

            Point lastPoint = new Point();
            BriveVik.Drawing.Point test;

            foreach (PointF item in linienItem.Polylinie.Points)
            {
                test = m.TransformPoint(item).Ceiling();

                int xxx = -lastPoint.X;
                int yyy = -lastPoint.Y;

                lastPoint = test;

                test.Offset(xxx, yyy);

                // After the first point, a delta for which IsEmpty holds is skipped while
                // lastPoint still advances, so the next delta stays relative to the skipped point.
                if (currentPoints.Count <= 0 || !test.IsEmpty)
                {
                    int[] ss = new int[] { test.X, test.Y };

                    currentPoints.Add(ss);
                }
            }

            returnData[currentArcIndex++] = currentPoints.ToArray();
        }

        return returnData;
    }
}
