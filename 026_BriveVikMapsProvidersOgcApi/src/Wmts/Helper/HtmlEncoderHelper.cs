using System.Net;

namespace BriveVik.Maps.Providers.OgcApi.Wmts.Helper
{
   /// <summary>
   /// Helps encoding a URL.
   /// </summary>
   public static class HtmlEncoderHelper
   {
      /// <summary>
      /// HtmlEncodeParam
      /// </summary>
      /// <param name="s"></param>
      /// <returns></returns>
      public static string HtmlEncodeParam(string s)
      {
         // HTML-encodes (&, <, >, quotes) and then percent-escapes ':', '.', '/' and '?'.
         // "EPSG:3857" becomes "EPSG%3A3857".
         var html = WebUtility.HtmlEncode(s);
         html = html.Replace(":", "%3A");
         html = html.Replace(".", "%2E");
         html = html.Replace("/", "%2F");
         html = html.Replace("?", "%3F");
         return html;
      }
   }
}
