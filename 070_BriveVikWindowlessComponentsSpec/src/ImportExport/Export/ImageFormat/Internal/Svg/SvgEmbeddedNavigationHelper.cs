/*
 * Loads text resources embedded in the assembly alongside this type and fills in their
 * placeholders for SVG export. Every getter goes through GetResourceAsString, which reads the
 * whole resource into one string or yields null when the resource is absent. The navigation script
 * gets the SVG id and the initial viewport size substituted. The HTML template gets the SVG file
 * name and the output size. The UI markup and the styles are returned unchanged.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Drawing;
using SIO = System.IO;

namespace BriveVik.WindowlessComponents.Special.ImportExport.Export.ImageFormat.Internal.Svg
{
    static class SvgEmbeddedNavigationHelper
    {
        private static string GetResourceAsString(string resName)
        {
            var asm = System.Reflection.Assembly.GetExecutingAssembly();
            // The type argument scopes the lookup to that type's namespace, so resName is only the
            // file name; a missing resource gives null here.
            SIO.Stream s = asm.GetManifestResourceStream(typeof (SvgEmbeddedNavigationHelper), resName);
            if (s == null)
                return null;
            using (var stmr = new SIO.StreamReader(s))
            {
                string strgnv = stmr.ReadToEnd();
                return strgnv;
            }
        }

        public static string GetSvgEmbeddedNavigationScript(string svgId, SizeF defViweportSize)
        {
            string strgnv = GetResourceAsString("SvgEmbeddedNavigationScript.js");
            if (strgnv == null)
                return null;
            // Replace swaps every occurrence, so each placeholder text must appear in the script
            // only where a substitution is wanted.
            strgnv = strgnv.Replace("svglt1", svgId);
            // XmlConvert formats the float culture-invariantly, so 640.5 is written as "640.5"
            // even under a locale that uses a decimal comma.
            strgnv = strgnv.Replace("init_width", XmlConvert.ToString(defViweportSize.Width));
            strgnv = strgnv.Replace("init_height", XmlConvert.ToString(defViweportSize.Height));
            return strgnv;
        }

        public static string GetSvgEmbeddedNavigationUI()
        {
            string strgnv = GetResourceAsString("SvgEmbeddedNavigationUI.svg");
            return strgnv;
        }

        public static string GetSvgEmbeddedNavigationStyles()
        {
            string strgnv = GetResourceAsString("SvgEmbeddedNavigationStyles.js");
            return strgnv;
        }

        public static string GetSvgHtmlTemplate(string svgFileName, SizeF svgOutputSize)
        {
            string strgnv = GetResourceAsString("SvgHtmlTemplate.html");
            strgnv = strgnv.Replace("SvgExport.svg", svgFileName);
            strgnv = strgnv.Replace("555", XmlConvert.ToString(svgOutputSize.Width));
            strgnv = strgnv.Replace("777", XmlConvert.ToString(svgOutputSize.Height));
            return strgnv;

        }
    }
}
