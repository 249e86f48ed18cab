/*
 * Exception type that carries only a message.
 */
using System;

namespace BriveVik.Projection
{
    public class ProjectionException : Exception
    {
        public ProjectionException(string s)
            : base(s)
        {

        }
    }
}
