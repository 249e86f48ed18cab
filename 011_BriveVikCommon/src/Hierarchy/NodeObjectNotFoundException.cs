/*
 * Adds no data beyond the message passed to System.Exception.
 */
using System;

namespace BriveVik.Common.Hierarchy
{
    public class NodeObjectNotFoundException : System.Exception
    {
        public NodeObjectNotFoundException(string message)
            : base(message)
        { }
    }
}
