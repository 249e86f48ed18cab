using System;
using System.Xml;
using System.Collections.Generic;
using System.Web;
using BriveVik.Drawing;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster
{
    /// <summary>
    /// Results of a GetCapabilities-request from a WMS service
    /// Data contained was checked from WMS 1.1 and 1.3 specification
    /// </summary>
    public class WmsCapabilities
    {
        private string m_url;
        private XmlDocument m_doc;
        /// <summary>
        /// Only the WMS 1.1.x root element name is matched, so a document with another root or a
        /// default namespace yields no SRS nodes here.
        /// </summary>
        private const string EPSGQuery = "WMT_MS_Capabilities/Capability//Layer/SRS";
            
        internal WmsCapabilities(string url, XmlDocument doc)
        {
            m_doc = doc;
            m_url = url;
        }

        public string ServiceBaseUri
        {
            get
            {
                // WM(T)S 1.1.1 only contains 3 levels in the capabilities xml
                // WMS 1.3.0 adds more because of saperation of exception handling

                // Determine if namespace is present
                XmlNamespaceManager m_manager = new XmlNamespaceManager(new NameTable());
                m_manager.AddNamespace("xlink", "http://www.w3.org/1999/xlink");

                // When found stop, otherwise search next, because standard clearly says WMT_MS_Capabilities/Capability/Request/GetMap//OnlineResource/@xlink:href should be used
                XmlNode nd = m_doc.SelectSingleNode(@"WMT_MS_Capabilities/Capability/Request/GetMap//OnlineResource/@xlink:href", m_manager);
                
                // The GetMap online resource wins over the service-level one; the service element
                // is only a fallback when the request section lacks it.
                if (nd != null)
                {
                    // The attribute's InnerXml keeps entity escapes such as &amp;, so decoding
                    // turns them back into plain URL characters.
                    return HttpUtility.HtmlDecode(nd.InnerXml);
                }
                nd = m_doc.SelectSingleNode(@"WMT_MS_Capabilities/Service/OnlineResource/@xlink:href", m_manager);
                if (nd != null)
                {
                    return HttpUtility.HtmlDecode(nd.InnerXml);
                }

                
                int endPos = m_url.IndexOf('?');
                if (endPos > 0)
                {
                    return m_url.Substring(0, endPos);
                }
                else
                {
                    return m_url;
                }
            }
        }
        /// <summary>
        /// Walks the layer tree depth first and yields only named leaf layers; named layers that
        /// have children are not returned, only their descendants.
        /// </summary>
        private IEnumerable<WmsLayer> InternalGetAvailableLayers(XmlNode ndLayers)
        {
            if( m_doc == null)
                throw new InvalidOperationException();

            if (ndLayers != null)
            {
                foreach (XmlNode nd in ndLayers.SelectNodes("Layer"))
                {
                    // Get the number of sublayers
                    XmlNodeList innerLayers = nd.SelectNodes("Layer");

                    // This instance is used just to read the name, which may be inherited from the
                    // parent node through GetNode.
                    WmsLayer newLayer = new WmsLayer(nd);
                    bool hasSubLayers = innerLayers.Count > 0;
                    // Because a provider can provide layers that do not have to be named a name is not required, but we do need the name, so skip the layer.
                    if (!string.IsNullOrEmpty(newLayer.Name) && !hasSubLayers)
                        yield return new WmsLayer(nd);

                    if (innerLayers.Count > 0)
                    {
                        // Recursion follows nesting to any depth, and the enumeration is lazy, so
                        // the XPath runs only when the caller iterates.
                        foreach (WmsLayer layer in this.InternalGetAvailableLayers(nd))
                        {
                            yield return layer;
                        }
                    }
                }
            }
        }
        public IEnumerable<WmsLayer> AvailableLayers
        {
            get
            {
                if (m_doc != null)
                {
                    XmlNode caps = m_doc.SelectSingleNode("WMT_MS_Capabilities/Capability");
                    // A missing Capability node gives null, which the walker treats as an empty
                    // result.
                    return InternalGetAvailableLayers(caps);
                }
                else
                {
                    return new WmsLayer[0];
                }
            }
        }
    }
}
