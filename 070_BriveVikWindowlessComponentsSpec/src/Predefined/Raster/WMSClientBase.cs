using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Xml;

using BriveVik.Common.Web;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster
{
    /// <summary>
    /// Einfacher WMS-Client: ruft für <see cref="MapRequestUrl"/> das GetCapabilities-Dokument ab.
    /// Verlangt der Server eine Anmeldung (HTTP 401), wird <see cref="CredentialsRequired"/>
    /// ausgelöst; setzt der Behandler <see cref="Credentials"/> und bricht nicht ab, wird die Anfrage
    /// mit diesen Anmeldedaten wiederholt.
    /// </summary>
    public class WMSClientBase
    {
        private string m_mapRequestUrl;
        private WmsCapabilities m_capabilities;

        /// <summary>Wird ausgelöst, wenn der Server Anmeldedaten verlangt; Sender ist dieser Client.</summary>
        public event CancelEventHandler CredentialsRequired;

        /// <summary>Anmeldedaten für den Server; null ohne Anmeldung.</summary>
        public NetworkCredential Credentials { get; set; }

        /// <summary>Adresse des Dienstes (mit oder ohne GetCapabilities-Parameter).</summary>
        public string MapRequestUrl
        {
            get { return m_mapRequestUrl; }
            set
            {
                if (m_mapRequestUrl == value)
                    return;
                m_mapRequestUrl = value;
                m_capabilities = null;
            }
        }

        /// <summary>Die Fähigkeiten des Dienstes; beim ersten Zugriff abgerufen.</summary>
        public WmsCapabilities Capabilites
        {
            get
            {
                if (m_capabilities == null)
                {
                    string url = GetCapabilitiesUrl(MapRequestUrl);
                    m_capabilities = new WmsCapabilities(url, LoadDocument(url));
                }
                return m_capabilities;
            }
        }

        /// <summary>
        /// Ergänzt SERVICE, REQUEST und VERSION (1.1.1), soweit die Adresse sie nicht schon enthält.
        /// </summary>
        private static string GetCapabilitiesUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
                throw new InvalidOperationException("Keine WMS-Adresse angegeben.");
            string lower = url.ToLowerInvariant();
            string sep = url.Contains("?") ? (url.EndsWith("?") || url.EndsWith("&") ? string.Empty : "&") : "?";
            if (!lower.Contains("service="))
            {
                url += sep + "SERVICE=WMS";
                sep = "&";
            }
            if (!lower.Contains("request="))
            {
                url += sep + "REQUEST=GetCapabilities";
                sep = "&";
            }
            if (!lower.Contains("version="))
                url += sep + "VERSION=1.1.1";
            return url;
        }

        private XmlDocument LoadDocument(string url)
        {
            while (true)
            {
                HttpClientHandler handler = RequestHelper.InitializeDefaultHttpClient();
                if (Credentials != null)
                {
                    handler.Credentials = Credentials;
                    handler.UseDefaultCredentials = false;
                }
                using (HttpClient client = RequestHelper.CreateDefaultHttpClient(handler))
                using (HttpResponseMessage response = client.GetAsync(url).ConfigureAwait(false).GetAwaiter().GetResult())
                {
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        var e = new CancelEventArgs(true);
                        CredentialsRequired?.Invoke(this, e);
                        if (e.Cancel || Credentials == null)
                            throw new WebException("(401) " + response.ReasonPhrase, WebExceptionStatus.ProtocolError);
                        continue; // mit den neuen Anmeldedaten wiederholen
                    }
                    if (!response.IsSuccessStatusCode)
                        throw new WebException(string.Format("({0}) {1}", (int)response.StatusCode, response.ReasonPhrase), WebExceptionStatus.ProtocolError);

                    using (Stream s = response.Content.ReadAsStreamAsync().ConfigureAwait(false).GetAwaiter().GetResult())
                    {
                        // WMS 1.1.1 verweist auf eine DTD; sie wird nicht nachgeladen.
                        var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                        using (XmlReader reader = XmlReader.Create(s, settings))
                        {
                            var doc = new XmlDocument { XmlResolver = null };
                            doc.Load(reader);
                            return doc;
                        }
                    }
                }
            }
        }
    }
}
