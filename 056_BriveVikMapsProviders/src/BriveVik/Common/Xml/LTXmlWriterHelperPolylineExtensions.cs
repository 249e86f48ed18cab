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
    /// Ergänzt <see cref="LTXmlWriterHelper"/> im Hinblick auf die Serialisierung von Polylinien bzw. Polypolylinien.
    /// </summary>
    public static class LTXmlWriterHelperPolylineExtensions
    {
        /// <summary>
        /// Serialisiert <paramref name="polyPolyline"/> in <paramref name="writer"/>.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="name"></param>
        /// <param name="polyPolyline"></param>
        /// <param name="options"></param>
        public static void WritePolyline(this LTXmlWriterHelper writer,
            string name, PolyPolylineF polyPolyline, LTXmlWriterHelper.WriteOptions options = null)
        {

            // By default the type attribute is left out. The matching read handler always builds a
            // SerializablePolyPolylineF itself, so it does not need the attribute.
            if (options == null)
                options = new LTXmlWriterHelper.WriteOptions { OmitTypeAttribute = true };
                
            writer.Write(name, new SerializablePolyPolylineF(polyPolyline), options);
            
        }

        /// <summary>
        /// Fügt diesem reader einen (diesmal von LLP vorgefertigten) Handler hinzu, der mittels SerializablePolyPolylineF die verschlüsselte
        /// Darstellung der betreffenden IElementBorder liest.<br />
        /// Diese Extension aus LLP schliesst einen Lücke in der LTXml-Serialisierung von ILayerElement.<br />
        /// HINWEIS: Dem recht grossmächtigen IGeographicArea.Shape hat man ein (nicht sehr hübsches) Hook gebastelt,
        /// LLP-Code prüft, ob das Objekt, dass dieses Shape bereithält denselben von Anfang an einlesen und halten kann,
        /// ohne künstliche Aufblähungen, sondern eben Lazyload.
        /// </summary>
        public static void AddReadPolylineHandler(this LTXmlReaderHelper readerHelper,
            string name, Action<PolyPolylineF> polyPolylineSetter)
        {
            if (polyPolylineSetter == null)
                throw new ArgumentNullException("polyPolylineSetter");

            // A single instance is created per registration and reused for every matching element
            // this handler reads.
            var begrenzungSer = new SerializablePolyPolylineF();

            readerHelper.AddCustomHandler(name, _xmlReader =>
            {
                // ReadXml refills the shared instance on each call. The setter receives
                // InnerPolyPolyline right away, before a later element overwrites it.
                begrenzungSer.ReadXml(_xmlReader);

                // Egal was wegen Laziness das Ergebnis von Setter sein mag, den Setter wirklich auch aufrufen:
                polyPolylineSetter.Invoke(begrenzungSer.InnerPolyPolyline);
                return;


            });

        }



    }


        



}
