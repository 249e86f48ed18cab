/*
 * Exception for a key that already exists; its message is built by formatting the key into the
 * KeyAlreadyExists resource string.
 */
using System;
using BriveVik.Data.Common.Properties;

namespace BriveVik.Data.Common.Indexing
{
    public class PrimaryKeyException : Exception
    {

        public PrimaryKeyException(object key)
            : base(string.Format(Resources.KeyAlreadyExists, key))
        {
        }

        public PrimaryKeyException(object key, Exception innerException)
            : base(string.Format(Resources.KeyAlreadyExists, key), innerException)
        {
        }
    }
}
