/*
 * Holds a list of PointF wrapper objects for COM, with implicit casts to and from arrays of GDI+
 * points and of wrappers. A cast from GDI+ points makes a new wrapper per point. A cast from a
 * wrapper array, or back to one, shares the wrapper objects themselves.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using Easymap.AddIn.COM;

// ReSharper disable CheckNamespace
namespace Easymap.AddIn.Common.Graphics
// ReSharper restore CheckNamespace
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IPointArray))]
    public class PointArray : FreeBaseObject, IPointArray, IEnumerable<PointF>
    {
        List<PointF> _List = new List<PointF>();

        internal PointArray()
        {
        }

        #region cast

        public static implicit operator PointArray(System.Drawing.PointF[] pt)
        {
            var ret = new PointArray();
            // Each GDI+ point becomes a new wrapper through PointF's implicit cast, and a null
            // array throws here.
            foreach (var p in pt)
                ret._List.Add(p);

            return ret;
        }

        public static implicit operator System.Drawing.PointF[](PointArray par)
        {
            var ret = new List<System.Drawing.PointF>();
            foreach (PointF p in par)
                ret.Add(p);

            return ret.ToArray();
        }

        public static implicit operator PointArray(PointF[] pt)
        {
            var ret = new PointArray();
            ret._List.AddRange(pt);
            return ret;
        }

        public static implicit operator PointF[](PointArray par)
        {
            return par._List.ToArray();
        }

        #endregion cast

        public PointF this[int index]
        {
            // Returns the stored wrapper rather than a copy, so edits made through it persist in
            // the list.
            get { return _List[index]; }
        }

        /// <summary>
        /// The returned wrapper starts at (0, 0) and is the same object stored in the list, so
        /// setting its X and Y changes the stored point.
        /// </summary>
        public PointF AddNew()
        {
            var pt = new PointF(System.Drawing.PointF.Empty);
            _List.Add(pt);
            return pt;
        }

        public void RemoveAt(int index)
        {
            _List.RemoveAt(index);
        }

        public int Count
        {
            get { return _List.Count; }
        }

        public IEnumerator<PointF> GetEnumerator()
        {
            return _List.GetEnumerator();
        }

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion IEnumerable Members
    }
}
