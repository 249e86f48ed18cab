using BriveVik.Drawing;
using BriveVik.Geometry.Interop;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using static BriveVik.Geometry.Interop.Conversion;

namespace BriveVik.Geometry
{
    /// <summary>
    /// Stellt eine Linie der Delauny-Triangulation oder des Voronoi-Diagramms dar.
    /// </summary>
    [DebuggerDisplay("StartPoint = {StartPoint}, EndPoint = {EndPoint}, Type = {GetType()}")]
    [Description("Stellt eine Linie der Delauny-Triangulation oder des Voronoi-Diagramms dar.")]
    public class VoronoiCreatorFLine
    {

        /// <summary>
        /// Startpunkt der Delaunay-Linie (Punkt links der Voronoilinie)
        /// </summary>
        [Description("Startpunkt der Delaunay-Linie (Punkt links der Voronoilinie)")]
        public IPointF StartPoint;
        /// <summary>
        /// Endpunkt der Delaunay-Linie (Punkt rechts der Voronoilinie)
        /// </summary>
        [Description("Endpunkt der Delaunay-Linie (Punkt rechts der Voronoilinie)")]
        public IPointF EndPoint;
        /// <summary>
        /// Startpunkt der Voronoilinie (Punkt rechts der Delaunay-Linie, falls DL und VL sich schneiden)
        /// </summary>
        [Description("Startpunkt der Voronoilinie (Punkt rechts der Delaunay-Linie, falls DL und VL sich schneiden)")]
        public PointF VoronoiStartPoint;
        /// <summary>
        /// Startpunkt der Voronoilinie (Punkt links der Delaunay-Linie, falls DL und VL sich schneiden)
        /// </summary>
        [Description("Startpunkt der Voronoilinie (Punkt links der Delaunay-Linie, falls DL und VL sich schneiden)")]
        public PointF VoronoiEndPoint;

        /// <summary>
        /// Gibt die Delaunay-Linie zurück
        /// </summary>
        public LineF DelaunayLine {
            get {
                // object.Equals is used so that a user-defined == on the IPointF type is not
                // involved. If either point is null, the result is null.
                if (object.Equals(this.StartPoint, null) == false) {
                    IPointF endPoint = this.EndPoint;
                    if (endPoint != null) {
                        IPointF startPoint;
                        PointF p1;
                        // X is read from the field this.EndPoint and Y from the local copy
                        // endPoint.
                        PointF p2 = new PointF(this.EndPoint.X, endPoint.Y);
                        startPoint = this.StartPoint;
                        p1 = new PointF(startPoint.X, startPoint.Y);
                        LineF line = new LineF(p1, p2);
                        GC.KeepAlive(this);

                        return line;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Gibt die Voronoi-Linie zurück, die die Delaunay-Linie schneidet.
        /// </summary>
        public LineF VoronoiLine {
            get {
                // Always returns a line, even if the Voronoi points were never set; they then
                // default to (0,0).
                return new LineF(this.VoronoiStartPoint, this.VoronoiEndPoint);
            }
        }
    }

    public partial class VoronoiCreatorF : IDisposable {
        #region Value-Felder
        private unsafe NativeCoveredArea* m_pCoveredArea;

        private bool m_bMaintainOrientation;
        #endregion

        protected List<IPointF> m_insertedPoints;
        protected int m_lCurrentPt;

        public VoronoiCreatorFLine[] Generate(RectangleF clip) {
            // Mode 0 produces the Voronoi/Delaunay lines; 1 and 2 select the two minimum spanning
            // tree variants.
            return Generate(clip, 0);
        }
        #region Konstruktoren
        /// <summary>
        /// Erzeugt einen neuen VoronoiCreatorF
        /// </summary>
        public unsafe VoronoiCreatorF() {
            NativeCoveredArea* coveredArea = null;
            List<IPointF> insertedPoints = new List<IPointF>();
            this.m_insertedPoints = insertedPoints;
            // The capacity is set ahead of time so that up to 500 inserted points do not need the
            // list to grow.
            insertedPoints.Capacity = 500;
            this.m_lCurrentPt = 0;

            NativeCoveredArea* pGSTV;

            // Allocates a 16-byte native block and constructs the object in place.
            pGSTV = (NativeCoveredArea*)Module1.@new(16);
            bool constructed = false;
            try {
                if (pGSTV != null) {
                    coveredArea = Module1.adt(pGSTV);
                }
                else {
                    coveredArea = null;
                }
                constructed = true;
            } finally {
                // If the in-place construction throws, the raw 16-byte block is freed so it does
                // not leak.
                if (!constructed) {
                    Module1.delete((void*)pGSTV, 16);
                }
            }
            // If the allocation returned null, the pointer stays null and CheckUnmanaged will
            // later throw ObjectDisposedException.
            this.m_pCoveredArea = coveredArea;
            this.m_bMaintainOrientation = true;
        }
        #endregion

        #region IDisposable-Implementierung

        /// <summary>
        /// Finalizer
        /// </summary>
        ~VoronoiCreatorF() {
            this.Dispose(false);
        }
        /// <summary>
        /// IDisposable-Funktion: gibt alle resourcen der Klasse frei
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// IDisposable-Funktion: gibt alle resourcen der Klasse frei
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0) {
            // Both branches call Destroy, because Destroy only frees native memory and touches no
            // other managed objects.
            if (A_0) {
                this.Destroy();
            }
            else {
                this.Destroy();
            }
        }
        #endregion
        #region Value-Operatoren
        #endregion

        #region Value-Accessors


        /// <summary>
        /// Diagramm als Array von Liniensequenzen
        /// </summary>
        public VoronoiCreatorFLine[] Lines {
            get {
                RectangleF clip = RectangleF.Empty;
                return this.Generate(clip, 0);
            }
        }


        /// <summary>
        /// Gibt die Punkte, die in den Triangulations-Algorithmus eingefügt wurden, zurück.
        /// </summary>
        public IPointF[] InsertedPoints {
            get {
                // Returns a copy, so callers cannot change the internal point list.
                IPointF[] points = this.m_insertedPoints.ToArray();
                GC.KeepAlive(this);

                return points;
            }
        }

        /// <summary>
        /// Wenn MaintainOrientation==true, ist zugesichert, dass der VoronoiStartPoint rechts, der VoronoiEndPoint 
        /// links der Voronoilinie liegt. Wenn diese Information nicht benötigt wird, kann zur Steigerung der
        /// Performance diese Überprüfung entfallen.
        /// </summary>
        [Description("Wenn MaintainOrientation==true, ist zugesichert, dass der VoronoiStartPoint rechts, der VoronoiEndPoint links der Voronoilinie liegt. Wenn diese Information nicht benötigt wird, kann zur Steigerung der Performance diese Überprüfung entfallen.")]
        public bool MaintainOrientation {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                return this.m_bMaintainOrientation;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                this.m_bMaintainOrientation = value;
            }
        }
        #endregion
        #region Funktions-Operatoren

        /// <summary>
        /// Liefert den Euclidean-MinimumSpanningTree-Graphen.
        /// </summary>
        public VoronoiCreatorFLine[] GetEuclideanMinimumSpanningTree() {
            RectangleF clip = RectangleF.Empty;
            return this.Generate(clip, 1);
        }

        /// <summary>
        /// Liefert den Centralized-MinimumSpanningTree-Graphen.
        /// </summary>
        public VoronoiCreatorFLine[] GetCentralizedMinimumSpanningTree() {
            RectangleF clip = RectangleF.Empty;
            return this.Generate(clip, 2);
        }
        #endregion
        #region Helper

        /// <summary>
        /// Wird aufgerufen, um sämtliche Ressourcen freizugeben
        /// </summary>
        protected unsafe void Destroy() {
            // Suppresses the finalizer here as well, so a direct call to Destroy also prevents a
            // second free.
            GC.SuppressFinalize(this);
            NativeCoveredArea* pGSTV = this.m_pCoveredArea;
            if (pGSTV != null) {
                Module1.delete((void*)pGSTV, 16);
                // The pointer is set to null after freeing, so Destroy can be called again without
                // freeing twice.
                this.m_pCoveredArea = null;
            }
        }

        /// <summary>
        /// Prüft, ob die internen unmanaged Ressourcen vorhanden sind und löst andernfalls eine
        /// entsprechende Exception aus.
        /// </summary>
        protected unsafe void CheckUnmanaged() {
            if (this.m_pCoveredArea == null) {
                throw new ObjectDisposedException("VoronoiCreatorF", "Versuch, auf ein gelöschtes m_pCoveredArea zuzugreifen");
            }
        }


        private void ThrowIfDuplicates() {

        }
        #endregion
    }
}
