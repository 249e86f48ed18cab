/*
 * Clones IXmlSerializable objects by writing them to XML text with ObjectToStringConverter and
 * reading that text back. Unless one is given, a service provider is taken from the source object
 * itself or from its site. One path builds the copy from the Type attribute and requires it to
 * have the source's exact type. The other path creates an instance of the requested type and fills
 * it from the XML text. The extension and generic methods only forward to these two paths and cast
 * the result.
 */
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using System;

namespace BriveVik.Common.Xml
{
    /// <summary>
    /// Implements helper code for the cloning with xml serialization.
    /// </summary>
    public static class SerializationBasedClone
    {
        /// <summary>
        /// The given provider comes first, then the source object itself if it is an
        /// IServiceProvider, then the ServiceProvider of an IServiceProviderSite. If none applies,
        /// the result is null.
        /// </summary>
        private static IServiceProvider RetrieveServiceProvider(object src, IServiceProvider givenSp)
        {
            if (givenSp != null)
            {
                return givenSp;
            }

            if (src is IServiceProvider)
            {
                return (IServiceProvider)src;
            }

            if (src is IServiceProviderSite)
            {
                return ((IServiceProviderSite)src).ServiceProvider;
            }

            return null;
        }

        public static IXmlSerializable _CloneBySerialization(IXmlSerializable c, IServiceProvider serviceProvider)
        {
            if (c == null)
            {
                return null;
            }

            Type t = c.GetType();
            serviceProvider = RetrieveServiceProvider(c, serviceProvider);
            String s = ObjectToStringConverter.ToXmlString(c, serviceProvider);
            IXmlSerializable cnew = ObjectToStringConverter.FromXmlString(s, serviceProvider);
            // The copy must have exactly the source's runtime type; a subclass or a replaced type
            // throws CloneBySerializationException.
            if (cnew.GetType() != t)
            {
                throw new CloneBySerializationException(String.Format("Fehler beim Clonen des Objekts {0}", c));
            }
            return cnew;
        }

        public static IXmlSerializable _CloneBySerialization(IXmlSerializable c, Type tNew, IServiceProvider serviceProvider)
        {
            if (c == null)
            {
                return null;
            }
            // Throws ArgumentException when LTComponentHelper.MatchType(tNew, c.GetType()) is
            // false.
            if (!LTComponentHelper.MatchType(tNew, c.GetType()))
            {
                throw new ArgumentException("20000000: Der Typ des geklonten Objekt muss ein Basistyp von bzw. derselbe Typ wie tNew sein.", "tNew");
            }


            // The assertion checks the provider the caller passed in, before any lookup on c, so a
            // caller that passes none reaches it even when c could supply a provider.
            TraceHelper.Assert(serviceProvider != null);

            Type t = c.GetType();
            serviceProvider = RetrieveServiceProvider(c, serviceProvider);
            String s = ObjectToStringConverter.ToXmlString(c, serviceProvider);
            // Needs a public parameterless constructor on tNew. If tNew does not implement
            // IXmlSerializable, "as" yields null.
            IXmlSerializable cnew = Activator.CreateInstance(tNew) as IXmlSerializable;
            ObjectToStringConverter.FromXmlString(s, cnew, serviceProvider);
            return cnew;
        }

        /// <summary>
        /// Implements cloning of Xml serializable objects
        /// </summary>
        public static IXmlSerializable CloneBySerialization(this IXmlSerializable c, IServiceProvider serviceProvider = null)
        {
            return SerializationBasedClone._CloneBySerialization(c, serviceProvider);
        }

        /// <summary>
        /// Implements cloning of Xml serializable objects
        /// </summary>
        public static T CloneBySerialization<T>(this T c, IServiceProvider serviceProvider = null) where T : IXmlSerializable
        {
            // The cast cannot fail on type, because the copy has the exact runtime type of c.
            T retVal = (T)_CloneBySerialization(c, serviceProvider);
            return retVal;
        }

        /// <summary>
        /// Implements cloning of Xml serializable objects supporting overwriting of the type.
        /// </summary>
        public static TDst CloneBySerialization<TSrc, TDst>(TSrc c, IServiceProvider serviceProvider = null)
            where TSrc : IXmlSerializable
            where TDst : TSrc
        {
            // The constraint TDst : TSrc makes the target type a subtype of the source type at
            // compile time.
            TDst retVal = (TDst)_CloneBySerialization(c, typeof(TDst), serviceProvider);
            return retVal;
        }
    }
}
