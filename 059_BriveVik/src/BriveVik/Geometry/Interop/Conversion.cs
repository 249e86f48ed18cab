using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace BriveVik.Geometry.Interop
{
    /// <summary>
    /// Statische Hilfsklasse zum Konvertieren zwischen managed
    /// und unmanaged Datentypen
    /// </summary>
    [Description("Statische Hilfsklasse zum Konvertieren zwischen managed und unmanaged Datentypen")]
    public class Conversion
    {
        /// <summary>
        /// Wandelt ein managed-int-Array in ein natives Array von
        /// int's um 
        /// </summary>
        /// <param name="mcounts">Das managed-int-Array</param>
        /// <returns>Zeiger auf das lokale, natve int-Array</returns>
        [Description("Wandelt ein managed-int-Array in ein natives Array von int's um")]
        public unsafe static int* Convert(System.Int32[] mcounts)
        {
            int* native;

            // A null array throws here; an empty one returns null and allocates nothing, so
            // callers must accept a null pointer for zero elements.
            int length = mcounts.Length;
            if (length == 0) return null;
            ulong ullCount = (ulong)length;
            ulong numBytes;
            // Byte count is length times four; above the limit the request saturates to the
            // maximum instead of wrapping, e.g. 10 ints request 40 bytes.
            if (ullCount <= 0x3fffffffffffffffUL) numBytes = ullCount * 4; else numBytes = 0xffffffffffffffffUL;
            // The block comes from native memory, so the caller owns the pointer and must release
            // it outside the managed heap.
            native = (int*)Module1.xy(numBytes);

            IntPtr dest = new IntPtr(native);
            System.Runtime.InteropServices.Marshal.Copy(mcounts, 0, dest, mcounts.Length);
            return native;
        }

        /// <summary>
        /// Wandelt ein natives Array von int's in ein managed-int-Array um 
        /// </summary>
        /// <param name="intarray">Zeiger auf das native Array von int's</param>
        /// <returns>Das managed-int-Array</returns>
        [Description("Wandelt ein natives Array von int's in ein managed-int-Array um")]
        public unsafe static System.Int32[] Convert(int* intarray, int nCnt)
        {
            // A null pointer is accepted only with a count of zero, which yields an empty array.
            if (intarray == null && nCnt != 0)
                throw new System.ArgumentNullException("intarray");

            int[] managed = new System.Int32[nCnt];
            // A negative count already throws at the array allocation, so only positive counts
            // reach the copy.
            if (nCnt > 0)
            {
                IntPtr src = new IntPtr(intarray);
                Marshal.Copy(src, managed, 0, nCnt);
            }
            return managed;
        }

        /// <summary>
        /// Wandelt ein natives Array von Punkten in ein managed-PointF-Array um
        /// </summary>
        [Description("Wandelt ein natives Array von Punkten in ein managed-PointF-Array um")]
        public unsafe static BriveVik.Drawing.PointF[] Convert(CFPoint* fpt, int nCnt)
        {
            if (fpt == null && nCnt != 0)
                throw new System.ArgumentNullException("fpt");

            BriveVik.Drawing.PointF[] managed = new BriveVik.Drawing.PointF[nCnt];
            for (int i = 0; i < nCnt; i++)
                managed[i] = new BriveVik.Drawing.PointF(fpt[i].x, fpt[i].y);
            return managed;
        }

        /// <summary>
        /// Gibt ein unmanaged Point-Arreay wieder frei (delete[])
        /// </summary>
        /// <param name="fpt">Point[] - Zeiger</param>
        [Description("Gibt ein unmanaged Point-Arreay wieder frei (delete[])")]
        public unsafe static void DeleteUnmanagedArray(CFPoint* fpt)
        {
            Module1.DeleteCFPointArray(fpt);
        }

    } //Conversion
} //namespace BriveVik.Geometry.Interop
