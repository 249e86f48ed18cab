using System;

namespace BriveVik.Geometry
{
    /// <summary>
    /// Standardausnahme des Objektes
    /// </summary>
    class GeometryException : System.Exception
    {
        /// <summary>
        /// The message becomes the exception's Message text unchanged.
        /// </summary>
        public GeometryException(string s)
            : base(s)
        {
        }
    }

} //end of namespace BriveVik.Geometry
