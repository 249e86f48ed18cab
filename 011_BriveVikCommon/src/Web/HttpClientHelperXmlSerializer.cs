/*
 * Serializes and parses request and response bodies as XML for HttpClientHelper, which takes both
 * its Accept headers and its Content-Type from here.
 */
using System;
using System.IO;
using System.Net.Http.Headers;
using System.Xml.Serialization;

namespace BriveVik.Common.Web
{
    /// <summary>
    /// XML-Serialisierung für <see cref="HttpClientHelper"/>.
    /// </summary>
    public class HttpClientHelperXmlSerializer : IHttpClientHelperSerializer
    {
        public void InitializeHeaders(HttpRequestHeaders headers)
        {
            // Both text/xml and MediaType are accepted, so either XML content type is requested
            // from servers.
            headers.Accept.Add(new MediaTypeWithQualityHeaderValue("text/xml"));
            headers.Accept.Add(new MediaTypeWithQualityHeaderValue(MediaType));
        }

        /// <summary>
        /// Used for the Accept header above and as the Content-Type of XML posts.
        /// </summary>
        public string MediaType
        {
            get { return "application/xml"; }
        }

        public object Deserialize(TextReader reader, Type t)
        {
            // A new XmlSerializer is built for the requested type on each call.
            var serializer = new XmlSerializer(t);
            object result = serializer.Deserialize(reader);
            return result;
        }

        public void Serialize(TextWriter writer, Type t, object value)
        {
            var serializer = new XmlSerializer(t);
            serializer.Serialize(writer, value);
        }
    }
}
