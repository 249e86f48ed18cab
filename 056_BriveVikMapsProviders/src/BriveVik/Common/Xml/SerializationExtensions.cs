using System;
using BriveVik.Common.Xml;
using BriveVik.Projection;
using BriveVik.Common.Logging;

namespace BriveVik.Common.Xml
{
    /// <summary>
    /// Reads and writes SpatialReference as one XML attribute in the SemicolonSeparated encoding;
    /// writer and reader must keep using the same encoding.
    /// </summary>
    public static class SerializationExtensions
    {

        /// <summary>
        /// Schreibt das Attribute <paramref name="attributeName"/> mit <paramref name="sr"/> in dieses
        /// Element des XML-Baums.
        /// </summary>
        /// <param name="LTWriter"></param>
        /// <param name="attributeName"></param>
        /// <param name="sr"></param>
        /// <param name="throwExceptionIfNull"></param>
        public static void WriteSpatialReference(this LTXmlWriterHelper LTWriter, string attributeName, SpatialReference sr, bool throwExceptionIfNull)
        {
            if (LTWriter == null)
                throw new ArgumentNullException("LTWriter");

            // With throwExceptionIfNull false, a null reference writes no attribute at all. On
            // reading, ReadSpatialReference then returns null for the missing attribute.
            if (sr == null)
            {
                if (throwExceptionIfNull)
                    throw new ArgumentNullException("sr");
                else
                    return;
            }




            var s = Maps.Providers.SpatialReferenceEncoding.FromSpatialReference(sr, Maps.Providers.SpatialReferenceEncodings.SemicolonSeparated);
            LTWriter.WriteAttributeString(attributeName, s);

        } 


        /// <summary>
        /// Schreibt das Attribute <paramref name="attributeName"/> mit <paramref name="sr"/> in dieses
        /// Element des XML-Baums.
        /// </summary>
        /// <param name="LTWriter"></param>
        /// <param name="attributeName"></param>
        /// <param name="sr"></param>
        public static void WriteSpatialReference(this LTXmlWriterHelper LTWriter, string attributeName, SpatialReference sr)
        {

            // This overload tolerates null and simply writes nothing.
            WriteSpatialReference(LTWriter, attributeName, sr, false);

        }

       
        /// <summary>
        /// Liest den Wert des Attributes <paramref name="attributeName"/> als SpatialReference aus diesem XML-Element.
        /// </summary>
        /// <param name="LTReader"></param>
        public static SpatialReference ReadSpatialReference(this LTXmlReaderHelper LTReader,
            string attributeName)
        {
            string srString = LTReader.GetAttribute(attributeName);
            // A missing attribute gives null and skips legacy handling and decoding entirely.
            if (srString == null)
                return null;

            // The null marker string from ArgumentParser is turned back into null before decoding,
            // so the decoding steps below receive null for it.
            if (srString == Common.Strings.ArgumentParser.NullHashtableString)
                srString = null;


            // Legacy handling must run before GetSpatialReference, because only the converted
            // string matches the SemicolonSeparated decoding. It is given the underlying reader
            // for context.
            srString = BriveVik.Maps.Providers.SpatialReferenceEncoding.HandleLegacyEncoding(srString, LTReader.Reader);

            var sr = BriveVik.Maps.Providers.SpatialReferenceEncoding.GetSpatialReference(srString, Maps.Providers.SpatialReferenceEncodings.SemicolonSeparated);
            
            return sr;




        } 


    }
}
