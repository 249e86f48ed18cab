/*
 * Wraps a native poly-polyline (a list of polylines held in unmanaged memory) behind a managed API
 * for queries, combination, conversion and drawing. Every member that touches the native pointer
 * first calls CheckUnmanaged, which throws ObjectDisposedException once the pointer is null, and
 * then passes the pointer to a Module1 routine. GC.KeepAlive(this) after each native call keeps
 * the instance reachable until the call returns, so the finalizer cannot free the native memory
 * mid-call. Explicit Dispose and the finalizer both end in Destroy; only the finalizer path traps
 * GeometryException. PolylineFCollection takes a snapshot of the polylines for enumeration, and
 * the Draw extension renders each polyline separately.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using Conversion = BriveVik.Geometry.Interop.Conversion;

namespace BriveVik.Geometry
{
    [DebuggerDisplay("PolylineCount = {PolylineCount}, TotalPointCount = {TotalPointCount}, Length = {Length}, Type = {GetType()}")]
    public partial class PolyPolylineF : ICloneable, IDisposable
    {
        #region IDisposable-Implementierung

        /// <summary>
        /// Finalizer
        /// </summary>
        ~PolyPolylineF() {
            // Passing false sends release through DestroyFromFinalizer, which does not let a
            // GeometryException escape the finalizer thread.
            this.Dispose(false);
        }

        /// <summary>
        /// IDisposable-Funktion: gibt alle resourcen der Klasse frei
        /// </summary>
        public void Dispose()
        {
            // Runs the managed-call release path (A_0 = true), which frees the native data through
            // Destroy.
            this.Dispose(true);
            GC.SuppressFinalize(this);

            // Keeps this instance reachable until Dispose has fully returned, so the finalizer
            // cannot run while the native release is in progress.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// IDisposable-Funktion: gibt alle resourcen der Klasse frei
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0) {
            // A_0 is true only when called from Dispose(); false means the call came from the
            // finalizer.
            if (A_0) {
                GC.SuppressFinalize(this);
                this.Destroy();
            }
            else {
                // On the finalizer thread an unhandled exception would end the process, so release
                // goes through the guarded path.
                this.DestroyFromFinalizer();
            }
        }
        /// <summary>
        /// Calls Destroy and routes a GeometryException to the handler registered in
        /// FinalizerExceptionHandling. If no handler is set, that exception is dropped. Exceptions
        /// of any other type are not caught here.
        /// </summary>
        private void DestroyFromFinalizer()
        {
            try {
                this.Destroy();
            } catch (GeometryException ex) {
                // Reading the handler into a local means the null check and the call use the same
                // delegate, even if the static value changes in between.
                ExceptionHandler handler = FinalizerExceptionHandling.Handler;
                if (handler != null) {
                    handler(ex);
                }
            }
            GC.KeepAlive(this);
        }
        #endregion


        #region Value-Felder
        /// <summary>
        /// Native poly-polyline owned by this instance; null means it is no longer available, and
        /// CheckUnmanaged relies on that.
        /// </summary>
        private unsafe CFPolyPolyline* m_pPolyPolyline;

        private int m_nCallDestroy;
        #endregion

        #region Value-Accessors
        #region Interop-Accessor-Methoden
        /// <summary>
        /// Gibt ein Pointer auf die interne CF-Struktur zurück.
        /// </summary>
        public unsafe CFPolyPolyline* GetCFPolyPolyline() {
            // The raw pointer stays valid only while this instance is alive and not disposed, so
            // the caller must keep a reference to it for as long as the pointer is used.
            return this.m_pPolyPolyline;
        }
        #endregion
        #endregion

        #region Value-Operatoren

        /// <summary>
        /// Konvertiert eine PolylineF in ein PolyPolylineF.
        /// </summary>
        public static implicit operator PolyPolylineF(PolylineF p) {
            // A null PolylineF converts to null rather than to an empty poly-polyline; otherwise a
            // new instance is built from the single polyline.
            return p == null ? (PolyPolylineF)null : new PolyPolylineF(p);
        }
        #endregion

        #region Funktions-Operatoren
        /// <summary>
        /// Clone
        /// </summary>
        public virtual object Clone()
        {
            this.CheckUnmanaged();
            // Rebuilds the copy from the flattened point array plus TotalPointsCounts, which gives
            // the new instance its own native object with the same split into polylines.
            PointF[] points = this.TotalPoints;
            PolyPolylineF clone = new PolyPolylineF(points, this.TotalPointsCounts);
            return clone;
        }

        /// <summary>
        /// Fügt dem PolyPolylineF die angegebene Linie hinzu
        /// </summary>
        public unsafe void Add(PolylineF polyline) {
            CFPolyline* pPolyline = null;

            // The null check comes before CheckUnmanaged, so a null argument reports
            // ArgumentNullException even on a disposed instance.
            if (polyline == null) {
                throw new ArgumentNullException("linie");
            }

            this.CheckUnmanaged();
            // The polyline's native pointer is handed over together with this instance's pointer;
            // the managed polyline object is not stored.
            pPolyline = (CFPolyline*)polyline.GetCFPolygon();
            CFPolyPolyline* pThis = this.m_pPolyPolyline;
            Module1.acq(pThis, pPolyline);

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Detached
        /// </summary>
        public unsafe void Detach()
        {
            this.CheckUnmanaged();
            Module1.acr(this.m_pPolyPolyline);

            GC.KeepAlive(this);
        }
        
        /// <summary>
        /// Ermittelt die Länge des gesamten PolyPolyline
        /// </summary>
        public unsafe double Length {
            get {
                this.CheckUnmanaged();
                // The total length is computed natively over all contained polylines.
                double length = Module1.acp(this.m_pPolyPolyline);
                GC.KeepAlive(this);

                return length;
            }
        }

        /// <summary>
        /// Gibt den Winkel in Grad-Maß zurück, den die Gesamtlänge anteil mit der Abszissenachse bildet.
        /// </summary>
        /// <param name='fAnteil'>Der Anteil der Gesamtstrecke der Polyline: muss zwischen 0 und 1 liegen.</param>
        public unsafe double GetAngleAt(float fAnteil) {
            double result;
            this.CheckUnmanaged();
            // fAnteil is documented as a fraction of the total length between 0 and 1.
            double angle = Module1.acj(this.m_pPolyPolyline, fAnteil);
            GC.KeepAlive(this);

            // The native routine signals "no angle" with double.MaxValue; that value is mapped to
            // NaN so callers can test for it with double.IsNaN.
            if (angle == double.MaxValue) {
                result = double.NaN;
            }
            else {
                result = angle;
            }
            return result;
        }

        /// <summary>
        /// Transformiert die einzelnen Punkte in den übergebenen Array
        /// </summary>
        public PolyPolylineF Transform(PointArrayFTransformation transform)
        {
            // Delegates to the static Transform overload, passing this instance as the source.
            return Transform(this, transform);
        }

        /// <summary>
        /// Transformiert die einzelnen Punkte in den übergebenen Array
        /// </summary>
        public PolyPolylineF Transform(PointFTransformation transform)
        {
            return Transform(this, transform);
        }

        /// <summary>
        /// Transformiert die einzelnen Punkte in den übergebenen Array
        /// </summary>
        public PolyPolylineF Transform(Matrix m)
        {
            return Transform(this, m);
        }
        
        /// <summary>
        /// Liefert ein PolyPolylineF, in dem doppelte und überflüssige Punkte entfernt sind.
        /// </summary>
        [Description("Liefert ein PolyPolylineF, in dem doppelte und überflüssige Punkte entfernt sind.")]
        public unsafe PolyPolylineF Simplify(float fToleranz) {
            this.CheckUnmanaged();
            // A fresh empty instance receives the native result; the caller owns the returned
            // object and is responsible for disposing it.
            PolyPolylineF simplified = new PolyPolylineF();
            // The target comes first and the source second; fToleranz is passed through unchanged.
            Module1.acg(simplified.m_pPolyPolyline, this.m_pPolyPolyline, fToleranz);

            GC.KeepAlive(this);
            return simplified;
        }

        /// <summary>
        /// Ermittelt den für Generikas anwendbaren Array der Polylines
        /// </summary>
        public PolylineFCollection Polylines {
            get {
                // Each access creates a new lightweight view; counts and items are read live from
                // this instance when the view is used.
                return new PolylineFCollection(this);
            }
        }

        /// <summary>
        /// Ermittelt die Polyline am Index n.
        /// </summary>
        public unsafe PolylineF GetPolyline(int n) {
            CFPolyline* pPolyline = null;
            this.CheckUnmanaged();
            // n is cast to ulong, so a negative index becomes a very large unsigned value before
            // it reaches the native call.
            pPolyline = Module1.acf(this.m_pPolyPolyline, (ulong)n);
            PolylineF polyline = new PolylineF(pPolyline);
            GC.KeepAlive(this);

            return polyline;
        }

        /// <summary>
        /// Ermittelt die Polyline am Index n.
        /// </summary>
        public PolylineF this[int index] {
            get {
                return GetPolyline(index);
            }
        }
        
        /// <summary>
        /// Gibt die Anzahl der enthaltenen Polylines zurück.
        /// </summary>
        public unsafe int PolylineCount {
            get {
                this.CheckUnmanaged();
                // ToIntSafe converts the native count to int.
                int count = Module1.ToIntSafe(Module1.aco(this.m_pPolyPolyline));
                GC.KeepAlive(this);

                return count;
            }
        }
        
        /// <summary>
        /// Gibt die Gesamtanzahl von Punkten im Multipolyline zurück.
        /// </summary>
        public unsafe int TotalPointCount {
            get {
                this.CheckUnmanaged();
                int count = Module1.ToIntSafe(Module1.ace(this.m_pPolyPolyline));
                GC.KeepAlive(this);

                return count;
            }
        }


        /// <summary>
        /// Ermittelt ein PointF-Array, das sämtliche Punkte aller Segmente enthält.
        /// </summary>
        public unsafe PointF[] TotalPoints {
            get {
                CFPolyPolyline* pPolyPolyline = null;
                this.CheckUnmanaged();
                pPolyPolyline = this.m_pPolyPolyline;
                // Both the point buffer and its length come from the native object; the length
                // uses the same native count as TotalPointCount, and Conversion.Convert copies the
                // points into a managed PointF array.
                PointF[] points = Conversion.Convert((CFPoint*)Module1.acd(this.m_pPolyPolyline), Module1.ToIntSafe(Module1.ace(pPolyPolyline)));
                GC.KeepAlive(this);

                return points;
            }
        }


        /// <summary>
        /// Ermittelt desjenigen Teilrandes, der den längsten Hauptanteil hat.
        /// </summary>
        public unsafe PolylineF LongestPolyline {
            get {
                CFPolyline* pLongest = null;
                this.CheckUnmanaged();
                pLongest = Module1.acb(this.m_pPolyPolyline);

                // A null native result, for example when there are no polylines, yields null
                // instead of an empty polyline.
                if (pLongest == null) {
                    GC.KeepAlive(this);
                    return null;
                }
                else {
                    return new PolylineF(pLongest);
                }
            }
        }

        /// <summary>
        /// Ermittelt einen Pfad für dieses PolyPolyline
        /// </summary>
        public IGraphicsPath GetPath(IDrawingFactory fact)
        {
            // Same as GetClippedPath with RectangleF.Empty as the clip.
            return GetClippedPath(RectangleF.Empty, fact);
        }

        /// <summary>
        /// Ermittelt einen Pfad für dieses PolyPolyline, der am angegebenen Bereich gekappt wird.
        /// </summary>
        public IGraphicsPath GetClippedPath(RectangleF clip, IDrawingFactory fact)
        {
            // Takes the first path produced by GetSplittedPath with -1 and the clip rectangle.
            IGraphicsPath lReturn = GetSplittedPath(-1, clip, fact).FirstOrDefault();
            IGraphicsPath path;
            // When no path is produced, an empty Winding-mode path from the factory is returned,
            // so the result is never null.
            if (lReturn == null) {
                path = fact.CreateGraphicsPath(FillMode.Winding);
            }
            else {
                path = lReturn;
            }
            GC.KeepAlive(this);

            return path;
        }
        /// <summary>
        /// Gibt zurück, ob dieses Polypolygon das angegebene berührt.
        /// Überlappungen gelten als berührend.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Touches(PolyPolygonF poly) {
            CFPolyPolygon* pOther = null;
            // A null argument counts as not touching; this check runs before this instance's own
            // state is checked.
            if (poly == null) {
                return false;
            }
            this.CheckUnmanaged();
            // Both sides must be alive; if either has been disposed, ObjectDisposedException is
            // thrown.
            poly.CheckUnmanaged();
            pOther = (CFPolyPolygon*)poly.GetCFPolyPolygon();

            if (pOther == null) {
                GC.KeepAlive(this);
                return false;
            }
            bool touches = Module1.aby(this.m_pPolyPolyline, pOther);
            GC.KeepAlive(this);

            return touches;
        }

        /// <summary>
        /// Gibt zurück, ob dieses Polypolyline das angegebene berührt.
        /// Überlappungen gelten als berührend.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Touches(PolyPolylineF poly) {
            CFPolyPolyline* pOther = null;
            if (poly == null) {
                return false;
            }
            this.CheckUnmanaged();
            poly.CheckUnmanaged();
            pOther = (CFPolyPolyline*)poly.m_pPolyPolyline;
            if (pOther == null) {
                GC.KeepAlive(this);
                return false;
            }
            bool touches = Module1.abz(this.m_pPolyPolyline, pOther);
            GC.KeepAlive(this);

            return touches;
        }
        /// <summary>
        /// Führt die Vereinigung zweier PolyPolylines durch.
        /// </summary>
        public static PolyPolylineF operator |(PolyPolylineF poly1, PolyPolylineF poly2) {
            // Gives a | b the same meaning as Union(a, b).
            return Union(poly1, poly2);
        }

        public override unsafe string ToString() {
            RectangleF bounds;
            // ToString avoids CheckUnmanaged so that debuggers and logs do not throw on a disposed
            // instance; it prints a fixed "leer" text instead.
            if (this.m_pPolyPolyline == null) {
                return "PolyPolylineF (leer)";
            }
            else {
                bounds = this.BoundingBox;
                // Produces text such as "PolyPolylineF Linien: 2 Bounds: {...}", using the
                // polyline count and the bounding box's own ToString.
                string text = string.Format("PolyPolylineF Linien: {0} Bounds: {1}", this.PolylineCount, bounds.ToString());
                GC.KeepAlive(this);

                return text;
            }
        }
        /// <summary>
        /// Dumpt den gesamten PolyPolyline
        /// </summary>
        public string Dump([MarshalAs(UnmanagedType.U1)]bool withCoordinates)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // The header is written first, then each polyline's Dump output on its own line.
            builder.Append(string.Format("PolyPolylineF PolylineCount={0}\n", PolylineCount));
            PolylineFCollection collection = new PolylineFCollection(this);
            var collEnum = collection.GetEnumerator();
            try {
                while (collEnum.MoveNext()) {
                    PolylineF p = collEnum.Current;
                    // A null entry in the snapshot is written as a warning line instead of
                    // throwing.
                    if (p == (PolylineF)null) {
                        builder.Append("WARNUNG: Nullptr in Polylines");
                    }
                    else {
                        builder.Append(p.Dump(withCoordinates));
                    }
                    builder.Append("\n");
                }
            } finally {
                // The enumerator is disposed even if a polyline's Dump throws.
                if (collEnum != null) {
                    collEnum.Dispose();
                }
            }
            string result = builder.ToString();
            GC.KeepAlive(this);

            return result;
        }

        /// <summary>
        /// Liefert eine leere PolyPolyLine.
        /// </summary>
        public static PolyPolylineF Empty {
            get {
                // Each access returns a new object, and each one holds its own native resources to
                // dispose.
                return new PolyPolylineF();
            }
        }
        #endregion

        #region Helper
        /// <summary>
        /// Prüft nach, ob die unmanaged ressourcen verfügbar sind.
        /// </summary>
        protected internal unsafe void CheckUnmanaged() {
            // This is the single guard that every native access runs through; a null pointer means
            // Destroy has run or creation failed.
            if (this.m_pPolyPolyline == null) {
                throw new ObjectDisposedException("PolyPolylineF", "Versuch, auf ein gelöschtes PolyPolylineF zuzugreifen");
            }
        }
        #endregion
    }

    #region Hilfsklassen
    /// <summary>
    /// Read-only view over a PolyPolylineF that exposes its polylines for indexing and foreach.
    /// </summary>
    public class PolylineFCollection : IEnumerable<PolylineF> {

        PolyPolylineF m_pp;
        internal PolylineFCollection(PolyPolylineF pp)
        {
            m_pp = pp;
        }

        public int Count {
            get {
                // The count is read from the owner on each access, so it reflects any Add made
                // after the view was created.
                int count = this.m_pp.PolylineCount;
                GC.KeepAlive(this);
                return count;
            }
        }

        public PolylineF this[int index] {
            get {
                PolylineF polyline = this.m_pp.GetPolyline(index);
                GC.KeepAlive(this);
                return polyline;
            }
        }

        #region IEnumerable<PolylineF> Member

        public virtual IEnumerator<PolylineF> GetEnumerator()
        {
            // The array is sized from the count at the start; every element is fetched before
            // enumeration begins, so the caller iterates over a snapshot.
            int capacity = this.m_pp.PolylineCount;
            GC.KeepAlive(this);
            int counter;
            PolylineF[] ret = new PolylineF[capacity];
            counter = 0;
            int currentCount;
            PolylineF polyline;
            int count = this.m_pp.PolylineCount;
            GC.KeepAlive(this);

            // The do-while runs only when there is at least one polyline. With a count of 0 the
            // enumerator is empty; with a count of 3 it fetches indices 0, 1 and 2, re-reading the
            // count after each one.
            if (0 < count) {
                do {
                    polyline = this.m_pp.GetPolyline(counter);
                    GC.KeepAlive(this);
                    ret[counter] = polyline;
                    counter++;
                    currentCount = this.m_pp.PolylineCount;
                    GC.KeepAlive(this);
                } while (counter < currentCount);
            }
            // Cast<PolylineF> turns the array's non-generic enumerator into the
            // IEnumerator<PolylineF> the interface requires.
            IEnumerator<PolylineF> enumerator = ret.Cast<PolylineF>().GetEnumerator();
            GC.KeepAlive(this);

            return enumerator;
        }
        #endregion

        #region IEnumerable Member

        public virtual IEnumerator ToNonGenericEnumerator()
        {
            // Builds the same snapshot as GetEnumerator but returns the array's non-generic
            // enumerator.
            int capacity = this.m_pp.PolylineCount;
            GC.KeepAlive(this);
            int counter;
            PolylineF[] ret = new PolylineF[capacity];
            counter = 0;
            int currentCount;
            PolylineF polyline;
            int count = this.m_pp.PolylineCount;
            GC.KeepAlive(this);

            if (0 < count) {
                do {
                    polyline = this.m_pp.GetPolyline(counter);
                    GC.KeepAlive(this);
                    ret[counter] = polyline;
                    counter++;
                    currentCount = this.m_pp.PolylineCount;
                    GC.KeepAlive(this);
                } while (counter < currentCount);
            }
            IEnumerator enumerator = ret.GetEnumerator();
            GC.KeepAlive(this);

            return enumerator;
        }

        #endregion

        /// <summary>
        /// The explicit non-generic interface member routes to ToNonGenericEnumerator.
        /// </summary>
        IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return this.ToNonGenericEnumerator();
        }
    }
    public static class PolyPolylineFExtensions
    {
        public static void Draw(this IGraphics graphics, Pen pen, PolyPolylineF polylines)
        {
            // graphics and polylines are checked; pen is passed on to DrawLines unchecked.
            if (graphics == null) throw new ArgumentNullException("graphics");
            if (polylines == null) throw new ArgumentNullException("polylines");

            using (IEnumerator<PolylineF> enumerator = polylines.Polylines.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    PolylineF poly = enumerator.Current;
                    // Each polyline is drawn with its own DrawLines call, so no connecting segment
                    // is drawn between the end of one polyline and the start of the next.
                    graphics.DrawLines(pen, poly.Points);
                }
            }
        }
    }
    #endregion
}
