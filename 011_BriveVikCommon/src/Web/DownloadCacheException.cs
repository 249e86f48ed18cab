/*
 * Exceptions thrown by DownloadCache. DownloadCacheNotFoundException derives from
 * DownloadCacheException and marks 404 responses, so callers can catch not-found on its own or
 * every cache error with one handler.
 */
using System;

namespace BriveVik.Common.Web
{
    public class DownloadCacheException : Exception
    {
        public DownloadCacheException()
        {
        }

        public DownloadCacheException(string message) : base(message)
        {
        }

        public DownloadCacheException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class DownloadCacheNotFoundException : DownloadCacheException
    {
        public DownloadCacheNotFoundException()
        {
        }

        public DownloadCacheNotFoundException(string message) : base(message)
        {
        }

        public DownloadCacheNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
