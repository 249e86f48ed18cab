/*
 * Exception that carries only a message; its constructor is internal, so only this assembly can
 * throw it.
 */
using System;

namespace BriveVik.Common.Xml
{
    public class CloneBySerializationException : Exception
    {
        internal CloneBySerializationException(string s)
            : base(s){
        }
    }
}
