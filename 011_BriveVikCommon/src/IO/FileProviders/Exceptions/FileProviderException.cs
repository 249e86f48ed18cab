/*
 * Exception that carries an HttpStatusCode together with a message and an inner exception. The
 * constructor sets the status once, and it cannot be changed after that.
 */
using System;
using System.Net;

namespace BriveVik.Common.IO.FileProviders.Exceptions
{
#nullable enable
  public class FileProviderException : Exception
  {
    public HttpStatusCode HttpStatusCode { get; }
    public FileProviderException(string message, HttpStatusCode httpStatusCode, Exception innerException) : base(message, innerException)
    {
      HttpStatusCode = httpStatusCode;
    }
  }
}
