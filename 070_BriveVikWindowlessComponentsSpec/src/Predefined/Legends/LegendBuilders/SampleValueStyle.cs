/*
 * Describes how a legend sample is drawn: either a rectangle appearance or a transparent image,
 * with the image taking precedence in GetDrawableObject. Values compare by both fields and
 * serialize as an enum attribute followed by an image element. A property grid shows them through
 * a read-only converter that turns the image or the appearance into text.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.Xml;
using BriveVik.Drawing.Design;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.Converter;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.UI;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendBuilders;

/// <summary>
///     Gibt an, welche Zeichnung für eine ListEntry gezeichnet werden soll.
/// </summary>
[DebuggerDisplay("RectElementAppearance={" + nameof(RectElementAppearance) + "}, TransparentImage={" + nameof(TransparentImage) + "}, Type={GetType()}")]
[TypeConverter(typeof(SampleValueReadOnlyStyleConverter))]
[Editor(typeof(SampleValueStyleTypeEditor), typeof(LTTypeEditor))]
public class SampleValueStyle : IXmlSerializable
{
    /// <summary>
    /// Leaves the appearance at the enum's default value and sets no image; ReadXml can fill both.
    /// </summary>
    public SampleValueStyle()
    {
    }

    public SampleValueStyle(RectElementAppearance ra)
    {
        RectElementAppearance = ra;
    }

    /// <summary>
    /// The appearance keeps its default value, but GetDrawableObject ignores it while the image is
    /// set.
    /// </summary>
    public SampleValueStyle(TransparentImage ti)
    {
        TransparentImage = ti;
    }

    public RectElementAppearance RectElementAppearance
    {
        get; private set;
    }

    public TransparentImage TransparentImage
    {
        get; private set;
    }

    /// <summary>
    ///     Das Objekt, das zum Zeichnen vorgesehen ist
    /// </summary>
    public object GetDrawableObject() => TransparentImage == null ? RectElementAppearance : TransparentImage;

    public XmlSchema GetSchema() => null;

    /// <summary>
    /// The properties have private setters, so besides construction only ReadXml changes an
    /// instance. Missing data keeps the current values.
    /// </summary>
    public void ReadXml(XmlReader reader)
    {
        var xrh = new LTXmlReaderHelper(reader);
        RectElementAppearance = xrh.GetEnumValue("RectElementAppearance", RectElementAppearance);
        xrh.ReadElements();
        TransparentImage = xrh.Read("TransparentImage", TransparentImage) as TransparentImage;
    }

    public void WriteXml(XmlWriter writer)
    {
        var xrh = new LTXmlWriterHelper(writer);
        // Mirrors ReadXml: the enum attribute comes before the element section, then the image
        // element, which may be null.
        xrh.WriteEnumValue<RectElementAppearance>("RectElementAppearance", RectElementAppearance);
        xrh.WriteBaseClass(null);
        xrh.Write("TransparentImage", TransparentImage);
    }

    public override bool Equals(object obj)
    {
        var r2 = obj as SampleValueStyle;
        if (r2 == null)
        {
            return false;
        }

        // The static object.Equals treats two null images as equal, matching the hash below, where
        // a null image contributes 0.
        return Equals(RectElementAppearance, r2.RectElementAppearance) && Equals(TransparentImage, r2.TransparentImage);
    }

    public override int GetHashCode()
    {
        // Both fields are XOR-ed into a fixed seed value.
        var hashcode = 0x0309B5E2;
        hashcode ^= RectElementAppearance.GetHashCode();
        hashcode ^= TransparentImage?.GetHashCode() ?? 0;
        return hashcode;
    }
}

/// <summary>
/// Read-only display converter: it offers only conversion to string, and a null or
/// non-SampleValueStyle value converts to null.
/// </summary>
public class SampleValueReadOnlyStyleConverter : System.ComponentModel.TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => false;

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) => destinationType == typeof(string);

    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
        var ssv = value as SampleValueStyle;
        if (ssv == null)
        {
            return null;
        }

        // An image is shown through the converter registered for TransparentImage. If that
        // converter cannot produce the type, null is returned without falling back to the
        // appearance.
        if (ssv.TransparentImage != null)
        {
            var c = TypeDescriptor.GetConverter(typeof(TransparentImage));
            if (c != null && c.CanConvertTo(destinationType))
            {
                return c.ConvertTo(ssv.TransparentImage, destinationType);
            }

            return null;
        }

        // Without an image, the appearance is named by the legend builder's appearance converter.
        var conv = new LegendBuilderRectElementAppearanceTypeConverter();
        if (conv != null && conv.CanConvertTo(destinationType))
        {
            return conv.ConvertTo(ssv.RectElementAppearance, destinationType);
        }

        return null;
    }
}
