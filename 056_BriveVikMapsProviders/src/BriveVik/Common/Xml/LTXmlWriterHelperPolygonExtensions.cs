using System;
using System.Xml;
using BriveVik.Common.Logging;
using BriveVik.Common;
using BriveVik.Drawing;
using BriveVik.Geometry;
using System.Xml.Serialization;
using BriveVik.Maps.Providers.Geometry;

namespace BriveVik.Common.Xml
{
    /// <summary>
    /// Ergänzt <see cref="LTXmlWriterHelper"/> im Hinblick auf die Serialisierung von Polygonen bzw. Polypolygonen.
    /// </summary>
    public static class LTXmlWriterHelperPolygonExtensions
    {
        /// <summary>
        /// Serialisiert <paramref name="polyPolygon"/> in <paramref name="writer"/>.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="name"></param>
        /// <param name="polyPolygon"></param>
        /// <param name="options"></param>
        public static void WritePolygon(this LTXmlWriterHelper writer,
            string name, PolyPolygonF polyPolygon, LTXmlWriterHelper.WriteOptions options = null)
        {

            // By default the type attribute is left out. The matching read handler always builds a
            // SerializablePolyPolygonF itself, so it does not need the attribute.
            if (options == null)
                options = new LTXmlWriterHelper.WriteOptions { OmitTypeAttribute = true };
                
            writer.Write(name, new SerializablePolyPolygonF(polyPolygon), options);
            
        }

        /// <summary>
        /// Fügt diesem reader einen (diesmal von LLP vorgefertigten) Handler hinzu, der mittels SerializablePolyPolygonF die verschlüsselte
        /// Darstellung der betreffenden IPolygonBound liest.<br />
        /// Diese Extension aus LLP schliesst einen Lücke in der LTXml-Serialisierung von ILayerElement.<br />
        /// HINWEIS: Dem recht grossmächtigen IGeographicArea.Shape hat man ein (nicht sehr hübsches) Hook gebastelt,
        /// LLP-Code prüft, ob das Objekt, dass dieses Shape bereithält denselben von Anfang an einlesen und halten kann,
        /// ohne künstliche Aufblähungen, sondern eben Lazyload.
        /// </summary>
        public static void AddReadPolygonHandler(this LTXmlReaderHelper readerHelper,
            string name, Action<PolyPolygonF> polyPolygonSetter)
        {
            if (polyPolygonSetter == null)
                throw new ArgumentNullException("polyPolygonSetter");

            // A single instance is created per registration and reused for every matching element
            // this handler reads.
            var begrenzungSer = new SerializablePolyPolygonF();

            readerHelper.AddCustomHandler(name, _xmlReader =>
            {
                // ReadXml refills the shared instance on each call. The setter receives
                // InnerPolyPolygon right away, before a later element overwrites it.
                begrenzungSer.ReadXml(_xmlReader);

                // Egal was wegen Laziness das Ergebnis von Setter sein mag, den Setter wirklich auch aufrufen:
                polyPolygonSetter.Invoke(begrenzungSer.InnerPolyPolygon);
                return;


            });

        }


    }
}
