/*
 * A class-only attribute that calls the WriteOptionsAttribute constructor with true.
 */
using System;

namespace BriveVik.Common.Xml
{
    [AttributeUsage(AttributeTargets.Class)]
    public class OmitTypeAttribute : WriteOptionsAttribute
    {
        public OmitTypeAttribute() : base(true)
        {
        }
    }
}
