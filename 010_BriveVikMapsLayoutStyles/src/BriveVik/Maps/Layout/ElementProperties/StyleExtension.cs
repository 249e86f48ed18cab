/*
 * Copies one element's style settings onto another by writing the source style to an XML string
 * and reading that string into the destination style. It returns false and copies nothing when
 * either element or style is null, when either style is not IXmlSerializable, or when
 * serialization throws.
 */
using System;
using System.Linq;
using BriveVik.Common.Xml;
using BriveVik.Maps.Layout.Styles;

namespace BriveVik.Maps.Layout.ElementProperties
{
    public static class StyleExtension
    {
        public static bool TransferStyle(
            IHasStyle source,
            IHasStyle destination,
            IServiceProvider serviceProvider)
        {
            if (source == null || destination == null)
            {
                return false;
            }

            IStyle styleFrom = source.GetStyle();
            IStyle styleTo = destination.GetStyle();

            // The runtime types must match exactly, so a derived style does not match its base
            // type.
            if (styleFrom == null || styleTo == null || styleFrom.GetType() != styleTo.GetType())
            {
                return false;
            }

            var from = styleFrom as System.Xml.Serialization.IXmlSerializable;
            var to = styleTo as System.Xml.Serialization.IXmlSerializable;

            if (from == null || to == null)
            {
                return false;
            }

            try
            {
                string xml = ObjectToStringConverter.ToXmlString(from, serviceProvider);

                ObjectToStringConverter.FromXmlString(xml, to, serviceProvider);
            }
            catch 
            {
                return false;
            }

            return true;
        }
    }
}
