/*
 * Serializes request models and reads response bodies as XML through XmlSerializer for
 * HttpClientHelper, which also takes its Accept headers and request content type from here.
 */
using System;
using System.IO;
using System.Net.Http.Headers;
using System.Xml.Serialization;

namespace BriveVik.Services.Web
{
    /// <summary>
    /// XML serialization for <see cref="HttpClientHelper"/>; the default when no serializer is given.
    /// </summary>
    public class HttpClientHelperXmlSerializer : IHttpClientHelperSerializer
    {
        public void InitializeHeaders(HttpRequestHeaders headers)
        {
            // Both XML media types are accepted with equal weight, so the server may answer with
            // either.
            headers.Accept.Add(new MediaTypeWithQualityHeaderValue("text/xml"));
            headers.Accept.Add(new MediaTypeWithQualityHeaderValue(MediaType));
        }

        public string MediaType
        {
            get { return "application/xml"; }
        }

        public object Deserialize(TextReader reader, Type t)
        {
            // The serializer is built for the type passed in, which HttpClientHelper gives as
            // typeof(T) or typeof(TResult), not the object's runtime type.
            var serializer = new XmlSerializer(t);
            return serializer.Deserialize(reader);
        }

        public void Serialize(TextWriter writer, Type t, object value)
        {
            var serializer = new XmlSerializer(t);
            serializer.Serialize(writer, value);
        }
    }
}
