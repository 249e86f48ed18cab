/*
 * Round-trips drawing values through XML with the program's serializers. Each test either writes a
 * value with an XmlWriter into a StringWriter or builds the XML by hand, then reads it back with a
 * fresh XmlReader and compares the result. The rectangle, brush and polygon serializers read from
 * the element the reader stands on, so each of those tests first moves the reader onto that
 * element. The colour collection test instead clones its object through the shared XML helper,
 * which writes it and reads it back in one call.
 */
using System.IO;
using System.Linq;
using System.Xml;
using BriveVik.Common.Xml.Special;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.Geometry;
using Xunit;

namespace Easymap.Tests.Common
{
    public class XmlReaderHelperTests
    {
        [Fact]
        public void RectangleIsReadFromItsEdgesAndChildElementsAreConsumed()
        {
            // Rect carries an Extra child and is followed by a sibling Next. ReadXml has to skip
            // Extra and leave the reader on Next, and the second assertion checks that.
            const string xml = "<Rect Left=\"10\" Top=\"20\" Right=\"30\" Bottom=\"60\"><Extra>x</Extra></Rect><Next />";
            using (var reader = XmlReader.Create(new StringReader("<Root>" + xml + "</Root>")))
            {
                // ReadStartElement steps past Root, so the reader stands on Rect, the element
                // ReadXml expects.
                reader.ReadStartElement("Root");
                var serializer = new RectangleFSerializer();
                serializer.ReadXml(reader);

                // The XML gives the edges as Left, Top, Right and Bottom, but the expected
                // rectangle is given as X, Y, width and height: 30 − 10 = 20 wide and 60 − 20 = 40
                // high.
                Assert.Equal(new RectangleF(10, 20, 20, 40), serializer.Rect);
                Assert.Equal("Next", reader.LocalName);
            }
        }

        [Fact]
        public void WrittenRectangleReadsBack()
        {
            var writerOutput = new StringWriter();
            using (var writer = XmlWriter.Create(writerOutput))
            {
                writer.WriteStartElement("Rect");
                // The caller opens and closes the Rect element around WriteXml, so the serializer
                // writes into an element that already exists, the same one ReadXml later reads
                // from.
                new RectangleFSerializer { Rect = new RectangleF(1.5f, 2, 3, 4) }.WriteXml(writer);
                writer.WriteEndElement();
            }
            using (var reader = XmlReader.Create(new StringReader(writerOutput.ToString())))
            {
                // MoveToContent skips any XML declaration the writer emitted and leaves the reader
                // on Rect.
                reader.MoveToContent();
                var read = new RectangleFSerializer();
                read.ReadXml(reader);
                Assert.Equal(new RectangleF(1.5f, 2, 3, 4), read.Rect);
            }
        }

        [Fact]
        public void WrittenGradientBrushReadsBackWithItsWrapMode()
        {
            // The wrap mode is set apart from the constructor. The assertion checks only the wrap
            // mode, after casting back to LinearGradientBrush, so the reader must also recreate
            // the brush's type.
            var brush = new LinearGradientBrush(new RectangleF(0, 0, 10, 20), Color.Red, Color.Blue, 0f) { WrapMode = WrapMode.TileFlipX };
            var writerOutput = new StringWriter();
            using (var writer = XmlWriter.Create(writerOutput))
            {
                writer.WriteStartElement("Brush");
                new BrushSerializer { Brush = brush }.WriteXml(writer);
                writer.WriteEndElement();
            }
            using (var reader = XmlReader.Create(new StringReader(writerOutput.ToString())))
            {
                reader.MoveToContent();
                var read = new BrushSerializer();
                read.ReadXml(reader);
                Assert.Equal(WrapMode.TileFlipX, ((LinearGradientBrush)read.Brush).WrapMode);
            }
        }

        [Fact]
        public void AWrittenColourCollectionReadsBackWithItsAlpha()
        {
            var colours = new BriveVik.Common.Graphics.Collections.NotifyingColorCollection();
            // Alpha 128 means half transparent. ToArgb includes the alpha byte, so a colour read
            // back opaque would not compare equal.
            colours.Add(Color.FromArgb(128, 255, 0, 0));

            var read = (BriveVik.Common.Graphics.Collections.NotifyingColorCollection)BriveVik.Common.Xml.LTXmlReaderHelper.CloneSerializableObject(colours);

            Assert.Equal(new[] { Color.FromArgb(128, 255, 0, 0).ToArgb() }, read.ToArray().Select(c => c.ToArgb()));
        }

        [Fact]
        public void PolygonWrittenInTheLegacyFormatReadsBack()
        {
            // One serializer in Legacy mode writes the same shape twice, once as a poly-polygon
            // and once as a single polygon, each into its own Shape element. Each is then read
            // back with the matching reader.
            var serializer = new PolygonSerializer { PolygonSerializerMode = PolygonSerializerModes.Legacy };
            // The rectangle 1, 2, 3, 4 gives a polygon 3 wide and 4 high, so the poly-polygon read
            // back must have area 3 × 4 = 12, checked to three decimals.
            var polygon = new PolygonF(new RectangleF(1, 2, 3, 4));
            var polyOutput = new StringWriter();
            var singleOutput = new StringWriter();
            using (var writer = XmlWriter.Create(polyOutput))
            {
                writer.WriteStartElement("Shape");
                // The cast turns the single polygon into a poly-polygon, so the same outline goes
                // through the poly-polygon writing path.
                serializer.Write((PolyPolygonF)polygon, writer);
                writer.WriteEndElement();
            }
            using (var writer = XmlWriter.Create(singleOutput))
            {
                writer.WriteStartElement("Shape");
                serializer.Write(polygon, writer);
                writer.WriteEndElement();
            }
            using (var reader = XmlReader.Create(new StringReader(polyOutput.ToString())))
            {
                reader.MoveToContent();
                Assert.Equal(12, serializer.ReadPolyPolygon(reader).Area, 3);
            }
            using (var reader = XmlReader.Create(new StringReader(singleOutput.ToString())))
            {
                reader.MoveToContent();
                // The points are compared element by element, so the legacy single-polygon format
                // must keep both their count and their order.
                Assert.Equal(polygon.Points, serializer.ReadPolygon(reader).Points);
            }
        }
    }
}
