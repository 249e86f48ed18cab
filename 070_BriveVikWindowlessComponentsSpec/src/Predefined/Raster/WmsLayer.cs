/*
 * Wraps one Layer element from a WMS capabilities document and reads its values from the XML again
 * on every access, caching nothing. Most properties go through GetNode, which falls back to the
 * parent element when the layer lacks a value, so a sublayer picks up its enclosing layer's
 * settings one level up. A missing or unreadable bounding box gives an empty rectangle, and
 * missing scale hints give the widest range. SRS codes come from the layer's own SRS elements, or
 * from the parent's only when the layer declares none.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using BriveVik.Drawing;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster
{
    public class WmsLayer
    {
        private XmlNode m_nd;

        internal WmsLayer(XmlNode nd)
        {
            this.m_nd = nd;
        }

        public bool IsSubLayer
        {
            get
            {
                // True when the element sits directly inside another Layer element; top-level
                // layers sit under Capability instead.
                return m_nd.ParentNode.Name == "Layer";
            }
        }

        #region HelperMethods
        private XmlNode GetNode(string name)
        {
            // A match on the layer itself always wins over the parent's value.
            XmlNode nd = m_nd.SelectSingleNode(name);
            if (nd != null)
            {
                //Super cleary according to the spec the search of a value must stop, I have not seen any doubts about his so bugs could occur here.
                return nd;
            }
            // Only the immediate parent is searched, so a value set on a grandparent layer is not
            // found and the result is null.
            if(m_nd.ParentNode != null)
                nd = m_nd.ParentNode.SelectSingleNode(name); //Lets hope the spec says nothing about super-duper sub-layers, otherwise I need to implement recursion for sublayers

            return nd;
        }
        #endregion

        #region IWmsLayerProperties

        public string Name
        {
            get
            {
                XmlNode nd = GetNode("Name");
               
                if (nd != null)
                {
                    return nd.InnerText;
                }
                else
                {
                    return null;
                }
            }
        }
        public string Title
        {
            get
            {
                XmlNode nd = GetNode("Title");
                if (nd != null)
                {
                    return nd.InnerText;
                }
                else
                {
                    return null;
                }
            }
        }
        public RectangleF LatLonBounds
        {
            get
            {
                XmlNode nd = GetNode("LatLonBoundingBox");
                if (nd == null)
                {
                    return RectangleF.Empty;
                }
                else
                {
                    try
                    {
                        // A missing attribute makes the indexer return null, so .Value throws;
                        // that case and malformed numbers both fall into the catch and give an
                        // empty rectangle. For example, minx -180, miny -90, maxx 180 and maxy 90
                        // give a rectangle at (-180, -90) that is 360 wide and 180 high.
                        float minx = XmlConvert.ToSingle(nd.Attributes["minx"].Value);
                        float miny = XmlConvert.ToSingle(nd.Attributes["miny"].Value);
                        float maxx = XmlConvert.ToSingle(nd.Attributes["maxx"].Value);
                        float maxy = XmlConvert.ToSingle(nd.Attributes["maxy"].Value);
                        return RectangleF.FromLTRB(minx, miny, maxx, maxy);
                    }
                    catch
                    {
                        return RectangleF.Empty;
                    }
                }
            }
        }
        public float ScaleHintMin
        {
            get
            {
                XmlNode nd = GetNode("ScaleHint/@min");
                if (nd != null)
                {
                    // There is no catch here, so a malformed number throws to the caller.
                    return XmlConvert.ToSingle(nd.Value);
                }
                else
                {
                    return 0;
                }
            }
        }
        public float ScaleHintMax
        {
            get
            {
                XmlNode nd = GetNode("ScaleHint/@max");
                if (nd != null)
                {
                    return XmlConvert.ToSingle(nd.Value);
                }
                else
                {
                    // Without a max hint, the layer is treated as having no upper scale limit.
                    return float.MaxValue;
                }
            }
        }
        #endregion

        #region IWmsLayerCommand
        public IEnumerable<string> GetAvailableSRSs()
        {
            XmlNode SRS = GetNode("SRS");

            bool hadResults = false;
            {
                foreach (XmlNode ndLocalSRS in m_nd.SelectNodes("SRS"))
                {
                    // One SRS element can list several codes separated by spaces, so the text "A
                    // B" yields A and then B.
                    foreach (string srsName in ndLocalSRS.InnerText.Split(' '))
                    {
                        hadResults = true;
                        yield return srsName.Trim();
                    }
                }
            }
            // The iterator runs lazily, so this check happens only after all local codes are
            // enumerated. Parent codes are used only when the layer listed none, never merged with
            // its own.
            if (!hadResults)
            {
                if (m_nd.ParentNode != null)
                {
                    //I hope the spec says nothing about sub-sub-layers
                    foreach (XmlNode ndLocalSRS in m_nd.ParentNode.SelectNodes("SRS"))
                    {
                        foreach (string srsName in ndLocalSRS.InnerText.Split(' '))
                        {
                            hadResults = true;
                            yield return srsName.Trim();
                        }
                    }
                }
            }
        }
        #endregion
    }
}
