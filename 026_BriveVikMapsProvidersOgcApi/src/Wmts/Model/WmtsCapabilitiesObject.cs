/*
 * Base for the WMTS wrapper classes: it holds one XmlNode and answers XPath queries relative to
 * it. The string, int, float and point helpers all go through GetValue(string), which returns an
 * element's inner text or an attribute's value. Missing or unparsable values fall back to a
 * caller-given default, or to null, or to PointF.Empty. Localized lookups add a predicate that
 * keeps nodes with no xml:lang or with the language chosen from the current UI culture.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Xml;
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.OgcApi.Wmts.Model
{
   /// <summary>
   /// The debugger shows the identifier and the concrete wrapper type.
   /// </summary>
   [DebuggerDisplay("ID={ID}, Type={GetType()}")]
   public class WmtsCapabilitiesObject
   {
      private XmlNode _ndLayer;
      private string _languageFilter;

      internal WmtsCapabilitiesObject(XmlNode baseNode)
      {
         // Every query in this class runs relative to this node.
         _ndLayer = baseNode;
         _languageFilter = GetLanguageFilter();
      }

      public XmlNode BaseNode
      {
         get
         {
            return _ndLayer;
         }
      }

      #region |  Statics  |

      /// <summary>
      /// Forwards to the document's static manager, so every wrapper resolves def, ows, xlink and
      /// gml the same way.
      /// </summary>
      public static XmlNamespaceManager WmtsNamespaceManager
      {
         get
         {
            return WmtsCapabilitiesDocument.WmtsNamespaceManager;
         }
      }

      private static string GetLanguageFilter()
      {
         // Read on each call, so a change of the thread's UI culture affects later lookups.
         var culture = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
         // German UI cultures select "de", and every other culture selects "en".
         var value = culture == "de" ? "de" : "en";
         // For a French UI culture this gives "[not(@xml:lang) or @xml:lang='en']", so untagged
         // text and English text both match.
         return "[not(@xml:lang) or @xml:lang='" + value + "']";
      }

      #endregion

      #region |  Helper  |

      protected string GetLocalizedValue(string query)
      {
         // The predicate applies to the last step only; "ows:Title" becomes
         // "ows:Title[not(@xml:lang) or @xml:lang='en']", and the first matching node wins.
         return GetValue(query + GetLanguageFilter());
      }

      protected string GetValue(string query)
      {
         // Returns the first match, or null when nothing matches.
         var nd = BaseNode.SelectSingleNode(query, WmtsNamespaceManager);
         if (nd == null)
         {
            return null;
         }
         if (nd.NodeType == XmlNodeType.Element)
         {
            // InnerText joins the text of all descendants of the element.
            return nd.InnerText;
         }
         return nd.Value;
      }

      protected int GetValue(string query, int def)
      {
         var text = GetValue(query);
         var ret = def;
         if (string.IsNullOrEmpty(text))
         {
            return def;
         }
         // int.TryParse uses the current culture and allows surrounding whitespace; "12" gives 12,
         // while "1.5" or "abc" gives def.
         if (int.TryParse(text, out ret))
         {
            return ret;
         }
         return def;
      }

      protected float GetValue(string query, float def)
      {
         var text = GetValue(query);
         // An empty string is not caught here; XmlConvert throws for it, so it also ends up as
         // def.
         if (text == null)
         {
            return def;
         }
         try
         {
            return XmlConvert.ToSingle(text);
         }
         catch
         {
            return def;
         }
      }

      protected IEnumerable<string> GetLocalizedValues(string query)
      {
         return GetValues(query + GetLanguageFilter());
      }

      protected IEnumerable<string> GetValues(string query)
      {
         // Iterator: the query runs only when the result is enumerated, and runs again on each
         // enumeration.
         foreach (XmlNode nd in BaseNode.SelectNodes(query, WmtsNamespaceManager))
         {
            if (nd != null)
            {
               if (nd.NodeType == XmlNodeType.Element)
               {
                  yield return nd.InnerText;
               }
               else
               {
                  yield return nd.Value;
               }
            }
         }
      }
      /// <summary>
      /// Expects "x y" separated by whitespace. A single token leaves the unparsed coordinate at
      /// zero instead of failing.
      /// </summary>
      protected PointF GetPoint(string query)
      {
         var text = GetValue(query);
         if (string.IsNullOrEmpty(text))
         {
            return PointF.Empty;
         }
         var ret = PointF.Empty;
         try
         {
            var pt = text.Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
            ret.X = XmlConvert.ToSingle(pt[0]);
            ret.Y = XmlConvert.ToSingle(pt[1]);
         }
         catch (System.Exception)
         {

         }
         return ret;
      }
      #endregion

      public string ID
      {
         // The node's own ows:Identifier child; null when absent.
         get { return GetValue("ows:Identifier"); }
      }


   }
}
