/*
 * Exception that keeps the matrix it complains about, with a message built from an error number
 * and a resource format text. A static test screens matrices before they are used.
 */
using System;
using BriveVik.Common.Logging;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.Properties;

namespace BriveVik.Common.Geometry
{
    public class InvalidMatrixException : Exception
    {
        private static string GetExceptionMessage(int errNmbr, Matrix m)
        {
            string matrixString = (m == null ? "(null)" : m.ToString());
            string msg = string.Format(Resources.FmtInvalidMatrixExceptionText, matrixString);
            // The message reads "<number>: <formatted text>", with "(null)" in place of a missing
            // matrix.
            return string.Format("{0}: {1}", errNmbr, msg);
        }
        public InvalidMatrixException(Int32 errNmbr, Matrix m) : base(GetExceptionMessage(errNmbr, m))
        {
            Matrix = m;
        }
        public InvalidMatrixException(string message, Matrix m)
            : base(message)
        {
            Matrix = m;
        }

        public Matrix Matrix { get; private set; }
        public string Parameter { get; private set; }

        public static bool IsValidTransformMatrix(Matrix m)
        {
            if (m == null)
            {
                return false;
            }
            // Rejects a matrix whose first or fourth element lies within 1e-10 of zero; no other
            // element is checked.
            if (Math.Abs(m.Elements[0]) < 1e-10 || Math.Abs(m.Elements[3]) < 1e-10)
            {
                return false;
            }
            return true;
        }
    }
}
