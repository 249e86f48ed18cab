/*
 * Registers eight serializer types with the shared XmlDataTypeRegistry under fixed type names:
 * brush, image, font, pen, color, rectangle, matrix and parallelogram. WinformsCommonConfig
 * creates this object as its XmlSerializerRegistration.
 */
using BriveVik.Common.Xml.Special;
using BriveVik.Common.Xml;
using BriveVik.Common;

namespace BriveVik.Common.Winforms.Xml
{
    class XmlSerializerRegistration : IXmlSerializerRegistry
    {
        public void RegisterXmlSerializer()
        {
            // The string is the name the registry pairs with the serializer type. Renaming it
            // changes the name under which that serializer is registered.
            XmlDataTypeRegistry.RegisterType("Brush", typeof(BrushSerializer));
            XmlDataTypeRegistry.RegisterType("Image", typeof(ImageSerializer));
            XmlDataTypeRegistry.RegisterType("Font", typeof(FontSerializer));
            XmlDataTypeRegistry.RegisterType("Pen", typeof(PenSerializer));
            XmlDataTypeRegistry.RegisterType("Color", typeof(ColorSerializer));
            XmlDataTypeRegistry.RegisterType("RectangleF", typeof(RectangleFSerializer));
            XmlDataTypeRegistry.RegisterType("Matrix", typeof(MatrixSerializer));
            XmlDataTypeRegistry.RegisterType("ParallelogramF", typeof(ParallelogramFSerializer));
        }
    }
}
