/*
 * Adapts Newtonsoft.Json to the IHttpClientHelperSerializer contract. It declares the JSON media
 * type and adds it to request Accept headers. It reads and writes objects through a fresh default
 * serializer on every call, so whatever JsonConvert.DefaultSettings holds at call time applies.
 */
using BriveVik.Services.Web;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net.Http.Headers;

namespace BriveVik.Services.Json
{
    public class HttpClientHelperNewtonsoftJsonSerializer : IHttpClientHelperSerializer
    {
        public void InitializeHeaders(HttpRequestHeaders headers)
        {
            headers.Accept.Add(new MediaTypeWithQualityHeaderValue(MediaType));
        }

        public string MediaType => "application/json";

        public object Deserialize(TextReader reader, System.Type t)
        {
            JsonSerializer serializer = JsonSerializer.CreateDefault();
            var x = serializer.Deserialize(reader, t);

            return x;
        }

        public void Serialize(TextWriter writer, System.Type t, object value)
        {
            JsonSerializer serializer = JsonSerializer.CreateDefault();
            serializer.Serialize(writer, value);
        }
    }
}
