/*
 * Pluggable format for an HTTP helper: it sets request headers, names its media type, and converts
 * objects to and from text by runtime type.
 */
namespace BriveVik.Services.Web
{
    using System.IO;
    using System.Net.Http.Headers;

    public interface IHttpClientHelperSerializer
    {
        void InitializeHeaders(HttpRequestHeaders headers);

        string MediaType { get; }

        void Serialize(TextWriter writer, System.Type t, object value);

        object Deserialize(TextReader reader, System.Type t);
    }
}
