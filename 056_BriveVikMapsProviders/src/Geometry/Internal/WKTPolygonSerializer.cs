/*
 * Stores polygons and polylines in XML as WKT text and parses them back. The text conversion is
 * done by an IPolygonToWktTranslation service fetched from the writer or reader; without it, each
 * method throws. On write, short geometries or non-archive targets get the WKT inline as a "WKT"
 * attribute. Larger geometries written to an archive go into a separate ".wkt" file element named
 * "WKTFile". On read, the inline attribute wins; the external file is used only when the attribute
 * is empty. A geometry with no WKT at all comes back as an empty shape.
 */
using System;
using System.Xml;
using BriveVik.Common.Xml;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Maps.Providers.Geometry.Internal;

    internal class WKTPolygonSerializer
    {
        public static WKTPolygonSerializer Instance { get; } = new WKTPolygonSerializer();

        /// <summary>
        /// Point count at or below which WKT is always written inline; above it, an archive target
        /// gets the external file instead.
        /// </summary>
        public int WriteInFileCoordinatesThreshold { get; set; } = 20;

        public WKTPolygonSerializer()
        {
        }

        /// <summary>
        /// External storage needs both an archive writer and more points than the threshold: with
        /// the default 20, 20 points stay inline and 21 points go to a file. A null shape stays
        /// inline.
        /// </summary>
        private bool ShouldWriteInFile(PolyPolygonF? fPoly, BriveVik.Common.Xml.LTXmlWriterHelper ltWriter)
        {
            if (!ltWriter.IsArchive)
            {
                return false;
            }

            if (fPoly == null || fPoly.TotalPointCount <= WriteInFileCoordinatesThreshold)
            {
                return false;
            }

            return true;
        }

        public void Write(PolyPolygonF fPoly, XmlWriter writer)
        {
            var ltWriter = new BriveVik.Common.Xml.LTXmlWriterHelper(writer);

            // The service is only looked up when the writer itself implements IServiceProvider;
            // otherwise wktService stays null and the method throws.
            var provider = writer as IServiceProvider;
            var wktService = writer is IServiceProvider ? provider.GetService<IPolygonToWktTranslation>() : null;
            if (wktService == null)
            {
                throw new InvalidOperationException("261015001: No IPolygonToWktTranslation service available");
            }

            var wktstr = wktService.ToWktString(fPoly);

            // Both branches write the same string; only where it ends up differs, and
            // ReadPolyPolygon accepts either form.
            if (ShouldWriteInFile(fPoly, ltWriter))
            {
                ltWriter.WriteStringWithByteSerializer(
                    "WKTFile",
                    wktstr,
                    false,
                    $"polygon_{Guid.NewGuid()}.wkt",
                    BriveVik.Common.Xml.FolderType.Geometries(),
                    new BriveVik.Common.Xml.LTXmlWriterHelper.WriteOptions { OmitTypeAttribute = true });
            }
            else
            {
                ltWriter.WriteAttributeString("WKT", wktstr);
            }

            ltWriter.WriteBaseClass(null);
        }

        /// <summary>
        /// Order matters here: the WKTFile handler is registered and the WKT attribute read before
        /// ReadElements runs, and the handler's content is consulted only after that call.
        /// </summary>
        public PolyPolygonF ReadPolyPolygon(XmlReader reader)
        {
            var ltReader = new BriveVik.Common.Xml.LTXmlReaderHelper(reader);
            var wktService = ltReader.GetService<IPolygonToWktTranslation>();
            if (wktService == null)
            {
                throw new InvalidOperationException("261015002: No IPolygonToWktTranslation service available");
            }

            BriveVik.Common.Xml.Special.ByteArraySerializer? externalFileSerializer = null;
            string? wktstr = null;

            externalFileSerializer = ltReader.AddCustomHandler<BriveVik.Common.Xml.Special.ByteArraySerializer>("WKTFile"); // forced extrahandling, notwendig um extra element data in temp datei zu schreiben
            wktstr = ltReader.GetAttribute("WKT", string.Empty);
            ltReader.ReadElements(null);

            // An inline attribute takes precedence; only an empty or missing attribute falls back
            // to the string held by the WKTFile handler.
            if (externalFileSerializer != null && string.IsNullOrEmpty(wktstr))
            {
                wktstr = externalFileSerializer.ReadString(wktstr);
            }

            // No WKT from either source yields an empty PolyPolygonF instead of parsing an empty
            // string.
            if (string.IsNullOrEmpty(wktstr))
            {
                return new PolyPolygonF();
            }

            var koord = wktService.FromWktString(wktstr);
            return koord;
        }

        /// <summary>
        /// Same inline-or-file rule as for polygons, applied to the polyline point total.
        /// </summary>
        private bool ShouldWriteInFile(
            PolyPolylineF? fPoly,
            BriveVik.Common.Xml.LTXmlWriterHelper ltWriter)
        {
            if (!ltWriter.IsArchive)
            {
                return false;
            }

            if (fPoly == null || fPoly.TotalPointCount <= WriteInFileCoordinatesThreshold)
            {
                return false;
            }

            return true;
        }

        public void Write(PolyPolylineF fPoly, XmlWriter writer)
        {
            var ltWriter = new BriveVik.Common.Xml.LTXmlWriterHelper(writer);

            var provider = writer as IServiceProvider;
            var wktService = writer is IServiceProvider ? provider.GetService<IPolygonToWktTranslation>() : null;
            if (wktService == null)
            {
                throw new InvalidOperationException("261015001: No IPolygonToWktTranslation service available");
            }

            // The polyline variant of the translation service produces the WKT for line geometry.
            var wktstr = wktService.ToWktStringL(fPoly);

            if (ShouldWriteInFile(fPoly, ltWriter))
            {
                ltWriter.WriteStringWithByteSerializer(
                    "WKTFile",
                    wktstr,
                    false,
                    $"polygon_{Guid.NewGuid()}.wkt",
                    BriveVik.Common.Xml.FolderType.Geometries(),
                    new BriveVik.Common.Xml.LTXmlWriterHelper.WriteOptions { OmitTypeAttribute = true });
            }
            else
            {
                ltWriter.WriteAttributeString("WKT", wktstr);
            }

            ltWriter.WriteBaseClass(null);
        }

        /// <summary>
        /// Mirrors ReadPolyPolygon, but parses the text with the polyline translation.
        /// </summary>
        public PolyPolylineF ReadPolyPolyline(XmlReader reader)
        {
            var ltReader = new BriveVik.Common.Xml.LTXmlReaderHelper(reader);
            var wktService = ltReader.GetService<IPolygonToWktTranslation>();
            if (wktService == null)
            {
                throw new InvalidOperationException("261015002: No IPolygonToWktTranslation service available");
            }

            BriveVik.Common.Xml.Special.ByteArraySerializer? externalFileSerializer = null;
            string? wktstr = null;
            externalFileSerializer = ltReader.AddCustomHandler<BriveVik.Common.Xml.Special.ByteArraySerializer>("WKTFile"); // forced extrahandling, notwendig um extra element data in temp datei zu schreiben
            wktstr = ltReader.GetAttribute("WKT", string.Empty);
            ltReader.ReadElements(null);

            // The attribute is used first; the external file string applies only when the
            // attribute is empty.
            if (externalFileSerializer != null && string.IsNullOrEmpty(wktstr))
            {
                wktstr = externalFileSerializer.ReadString(wktstr);
            }

            if (string.IsNullOrEmpty(wktstr))
            {
                // Missing WKT in both places gives an empty polyline.
                return new PolyPolylineF();
            }

            var koord = wktService.FromWktStringL(wktstr);
            return koord;
        }
    }
