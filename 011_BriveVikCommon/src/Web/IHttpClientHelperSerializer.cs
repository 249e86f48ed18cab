using System;
using System.IO;
using System.Net.Http.Headers;

namespace BriveVik.Common.Web
{
    /// <summary>
    /// Provides serialization capabilities for the <see cref="HttpClientHelper">HttpClientHelper</see> class.
    /// </summary>
    public interface IHttpClientHelperSerializer
    {
        /// <summary>
        /// Sets request headers, such as those matching MediaType, before a call.
        /// </summary>
        void InitializeHeaders(HttpRequestHeaders headers);

        string MediaType { get; }

        /// <summary>
        /// Writes value as type t to the writer.
        /// </summary>
        void Serialize(TextWriter writer, Type t, object value);

        /// <summary>
        /// Reads an object of type t from the reader.
        /// </summary>
        object Deserialize(TextReader reader, Type t);
    }
}
