/*
 * Converts brushes to and from XML by reducing each brush to a kind tag plus the few fields that
 * kind needs. Setting Brush picks the tag and copies those fields. WriteXml writes the tag as the
 * BrushType attribute, then kind-specific attributes and child elements. ReadXml reads the tag, or
 * a brush class name in Br_Type, and dispatches to the matching Read method, which refills the
 * same fields; getting Brush then builds a new brush from them. These fields are shared by every
 * member, so a set or a ReadXml must come first, or the getter returns null and WriteXml writes
 * only the tag.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.Graphics.Brushes;
using BriveVik.Common.Graphics;
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Diagnostics;
using System.Xml.Serialization;

namespace BriveVik.Common.Xml.Special
{
    public class BrushSerializer : MarshalByRefObject, IXmlSerializable
    {
        /// <summary>
        /// Starts as an empty brush: with kind None the getter returns null. TextureTransparency
        /// begins at 255, the same value ReadTextureBrushEx falls back to when its attribute is
        /// missing.
        /// </summary>
        public BrushSerializer()
        {
            this.BrushType = CommonBrush.SerializeBrushType.None;
            this.TextureTransparency = 0xff;
        }

        // Properties
        protected CommonBrush.SerializeBrushType BrushType { get; set; }

        /// <summary>
        /// Background color used only by the Hatch and WideHatch kinds.
        /// </summary>
        protected Color BackColor { get; set; }

        protected Color ForeColor { get; set; }

        protected HatchStyle HatchStyle { get; set; }

        /// <summary>
        /// Hatch width, used only by the WideHatch kind; ReadWideHatchBrush defaults it to 0.
        /// </summary>
        protected float Width { get; set; }

        protected WrapMode WrapMode { get; set; }

        /// <summary>
        /// Color list for both gradient kinds: LinearGradient rebuilds from its first and last
        /// entries only, while RadialGradient passes the whole array on.
        /// </summary>
        protected Color[] LinearColors { get; set; }

        protected RectangleF Rectangle { get; set; }

        /// <summary>
        /// Transform for LinearGradient, Texture and TextureEx; the RadialGradient kind neither
        /// captures nor writes it.
        /// </summary>
        protected Matrix Matrix { get; set; }

        protected RadialGradientBrush.FlowDirections FlowDirections { get; set; }

        protected IImage TextureImage { get; set; }

        /// <summary>
        /// Used only by the TextureEx kind; it is written as an int and narrowed back to a byte on
        /// read.
        /// </summary>
        protected Byte TextureTransparency { get; set; }

        /// <summary>
        /// Holds a brush that serializes itself, kept as the object rather than split into fields.
        /// </summary>
        protected System.Xml.Serialization.IXmlSerializable XmlSerializableBrush { get; set; }

        public Brush Brush
        {
            // Each get builds a new brush from the stored fields, so two gets return distinct
            // objects; only the Xml kind hands back the stored instance.
            get
            {
                switch (BrushType)
                {
                    case CommonBrush.SerializeBrushType.Solid:
                        return new SolidBrush(ForeColor);
                    case CommonBrush.SerializeBrushType.Hatch:
                        return new HatchBrush(HatchStyle, ForeColor, BackColor);
                    case CommonBrush.SerializeBrushType.WideHatch:
                        return new WideHatchBrush(ForeColor, BackColor, Width, HatchStyle);
                    case CommonBrush.SerializeBrushType.LinearGradient:
                        // Only the first and last colors and an angle of 0 are used before the
                        // stored transform is applied, e.g. LinearColors {Red, Green, Blue} gives
                        // a Red-to-Blue gradient; LinearColors must hold at least one entry.
                        LinearGradientBrush LBr = new LinearGradientBrush(Rectangle, LinearColors[0], LinearColors[LinearColors.Length - 1], 0.0F);
                        LBr.Transform = Matrix;
                        // Clamp is not assigned, so in that case the brush keeps the wrap mode its
                        // constructor gave it.
                        if (WrapMode != WrapMode.Clamp)
                        {
                            LBr.WrapMode = WrapMode;
                        }
                        return LBr;
                    case CommonBrush.SerializeBrushType.RadialGradient:
                        // Debug builds check for at least two colors; release builds pass the
                        // array on without a check.
                        Debug.Assert(LinearColors.Length >= 2);
                        return new RadialGradientBrush(Rectangle, LinearColors, WrapMode, FlowDirections);
                    case CommonBrush.SerializeBrushType.TextureEx:
                        var TBrx = new TextureBrushEx(TextureImage, WrapMode, Matrix, TextureTransparency);
                        return TBrx;
                    case CommonBrush.SerializeBrushType.Texture:
                        TextureBrush TBr = new TextureBrush(TextureImage, WrapMode);
                        TBr.Transform = Matrix;
                        return TBr;
                    case CommonBrush.SerializeBrushType.Xml:
                        // The as-cast yields null if the stored object is not a Brush.
                        return (XmlSerializableBrush as Brush);
                    default:
                        // None, and any tag without a case, yields null.
                        return null;
                }
            }
            set
            {
                // Clearing sets only the tag; the other fields keep their old values, but nothing
                // reads them while the tag is None.
                if (value == null)
                {
                    BrushType = CommonBrush.SerializeBrushType.None;
                    return;
                }
                else if (value as System.Xml.Serialization.IXmlSerializable != null)
                {
                    // The first matching test wins, so a brush that serializes itself takes the
                    // Xml path even if it is also one of the concrete brush types tested below.
                    BrushType = CommonBrush.SerializeBrushType.Xml;
                    XmlSerializableBrush = value as System.Xml.Serialization.IXmlSerializable;
                    return;
                }
                else if (value as SolidBrush != null)
                {
                    BrushType = CommonBrush.SerializeBrushType.Solid;
                    ForeColor = (value as SolidBrush).Color;
                    return;
                }
                else if (value as HatchBrush != null)
                {
                    BrushType = CommonBrush.SerializeBrushType.Hatch;
                    HatchStyle = (value as HatchBrush).HatchStyle;
                    ForeColor = (value as HatchBrush).ForegroundColor;
                    BackColor = (value as HatchBrush).BackgroundColor;
                    return;
                }
                else if (value as WideHatchBrush != null)
                {
                    BrushType = CommonBrush.SerializeBrushType.WideHatch;
                    HatchStyle = (value as WideHatchBrush).Style;
                    Width = (value as WideHatchBrush).HatchWidth;
                    ForeColor = (value as WideHatchBrush).ForegroundColor;
                    BackColor = (value as WideHatchBrush).BackgroundColor;
                    return;
                }
                else if (value as LinearGradientBrush != null)
                {
                    BrushType = CommonBrush.SerializeBrushType.LinearGradient;
                    WrapMode = (value as LinearGradientBrush).WrapMode;
                    LinearColors = (value as LinearGradientBrush).LinearColors;
                    Rectangle = (value as LinearGradientBrush).Rectangle;
                    Matrix = (value as LinearGradientBrush).Transform;
                    return;
                }
                else if (value as RadialGradientBrush != null)
                {
                    // Only wrap mode, flow direction, colors and rectangle are captured for this
                    // kind; the brush's transform is not stored.
                    BrushType = CommonBrush.SerializeBrushType.RadialGradient;
                    WrapMode = (value as RadialGradientBrush).WrapMode;
                    FlowDirections = (value as RadialGradientBrush).FlowDirection;
                    LinearColors = (value as RadialGradientBrush).Colors;
                    Rectangle = (value as RadialGradientBrush).Rectangle;
                    return;
                }
                else if (value as TextureBrushEx != null)
                {
                    // TextureEx is tested before Texture, so for a brush that passes both tests
                    // this branch decides the kind.
                    BrushType = CommonBrush.SerializeBrushType.TextureEx;
                    WrapMode = (value as TextureBrushEx).WrapMode;
                    Matrix = (value as TextureBrushEx).Transform;
                    TextureTransparency = (value as TextureBrushEx).Transparency;
                    TextureImage = (value as TextureBrushEx).Image;
                    return;
                }
                else if (value as TextureBrush != null)
                {
                    BrushType = CommonBrush.SerializeBrushType.Texture;
                    WrapMode = (value as TextureBrush).WrapMode;
                    Matrix = (value as TextureBrush).Transform;
                    TextureImage = (value as TextureBrush).Image;
                    return;
                }
                // Any other non-null brush is rejected here, and the earlier tag and fields are
                // left unchanged.
                throw new NotImplementedException("201410291247: Dieser Brushtyp wird nicht unterstützt");
            }
        }

        #region IXmlSerializable members

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Dispatches on the BrushType attribute, which defaults to None. When BrushType is None, a
        /// brush class name in Br_Type selects the branch instead, and the matching tag is set
        /// after the Read method runs. Each Read method fills only the fields its kind uses.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper LTReader = new LTXmlReaderHelper(reader);

            // Br_Type carries a brush class name instead of the enum tag; WriteXml never writes
            // it, so files written by this class carry only BrushType.
            string classType = LTReader.GetAttribute("Br_Type");
            BrushType = (CommonBrush.SerializeBrushType)LTReader.GetAttribute("BrushType", (Enum)CommonBrush.SerializeBrushType.None);

            // An empty brush is recognized only when both attributes say so: BrushType is missing
            // or None, and Br_Type is missing or "__null".
            if (BrushType == CommonBrush.SerializeBrushType.None)
            {
                if ((classType == "__null") || (classType == null))
                {
                    this.ReadBrushNone(LTReader);
                    return;
                }
            }

            Type t = null;
            // Type.GetType runs without throwing and ignores case, so a name it cannot resolve
            // leaves t null. An empty Br_Type with no BrushType skips every branch and ends in the
            // exception at the bottom.
            if (!(string.IsNullOrEmpty(classType)) && (classType != "__null"))
            {
                //we're reading an older format xml file that specified an explicit brush type
                t = Type.GetType(classType, false, true);
            }

            // Each branch matches either the enum tag or the resolved class. The Read methods here
            // leave BrushType alone, so for a class-name match the tag is set afterwards, e.g.
            // Br_Type="System.Drawing.SolidBrush" with no BrushType resolves t, runs
            // ReadSolidBrush, and BrushType becomes Solid.
            if ((BrushType == CommonBrush.SerializeBrushType.Solid) || (t == typeof(System.Drawing.SolidBrush)))
            {
                this.ReadSolidBrush(LTReader);
                if (BrushType == CommonBrush.SerializeBrushType.None)
                {
                    BrushType = CommonBrush.SerializeBrushType.Solid;
                }
                return;
            }

            if ((BrushType == CommonBrush.SerializeBrushType.Hatch) || (t == typeof(System.Drawing.Drawing2D.HatchBrush)))
            {
                this.ReadHatchBrush(LTReader);
                if (BrushType == CommonBrush.SerializeBrushType.None)
                {
                    BrushType = CommonBrush.SerializeBrushType.Hatch;
                }
                return;
            }

            if ((BrushType == CommonBrush.SerializeBrushType.WideHatch) || (t == typeof(BriveVik.Common.Graphics.Brushes.WideHatchBrush)))
            {
                this.ReadWideHatchBrush(LTReader);
                if (BrushType == CommonBrush.SerializeBrushType.None)
                {
                    BrushType = CommonBrush.SerializeBrushType.WideHatch;
                }
                return;
            }

            if ((BrushType == CommonBrush.SerializeBrushType.LinearGradient) || (t == typeof(System.Drawing.Drawing2D.LinearGradientBrush)))
            {
                this.ReadLinearGradientBrush(LTReader);
                if (BrushType == CommonBrush.SerializeBrushType.None)
                {
                    BrushType = CommonBrush.SerializeBrushType.LinearGradient;
                }
                return;
            }

            if ((BrushType == CommonBrush.SerializeBrushType.RadialGradient) || (t == typeof(BriveVik.Common.Graphics.Brushes.RadialGradientBrush)))
            {
                this.ReadRadialGradientBrush(LTReader);
                if (BrushType == CommonBrush.SerializeBrushType.None)
                {
                    BrushType = CommonBrush.SerializeBrushType.RadialGradient;
                }
                return;
            }

            if ((BrushType == CommonBrush.SerializeBrushType.TextureEx) || (t == typeof(BriveVik.Common.Graphics.Brushes.TextureBrushEx)))
            {
                this.ReadTextureBrushEx(LTReader);
                if (BrushType == CommonBrush.SerializeBrushType.None)
                {
                    BrushType = CommonBrush.SerializeBrushType.TextureEx;
                }
                return;
            }

            if ((BrushType == CommonBrush.SerializeBrushType.Texture) || (t == typeof(System.Drawing.TextureBrush)))
            {
                this.ReadTextureBrush(LTReader);
                if (BrushType == CommonBrush.SerializeBrushType.None)
                {
                    BrushType = CommonBrush.SerializeBrushType.Texture;
                }
                return;
            }

            // The Xml kind has no class-name form and is matched only by the enum tag.
            if (BrushType == CommonBrush.SerializeBrushType.Xml)
            {
                ReadXmlSerializableBrush(LTReader);
                return;
            }

            // Reached when the tag has no branch, or when it is None and Br_Type is empty,
            // unresolved or none of the seven listed types; the message then shows None.
            throw new NotImplementedException(string.Format("201410291116: Unknown Brush Type: {0}", this.BrushType));
        }

        /// <summary>
        /// Reads no attributes but still calls ReadElements, as every other Read method does.
        /// </summary>
        protected void ReadBrushNone(LTXmlReaderHelper LTReader)
        {
            BrushType = CommonBrush.SerializeBrushType.None;

            LTReader.ReadElements();
        }

        /// <summary>
        /// Unlike the attribute-based kinds, the brush comes from the SerializableBrush child, read
        /// after ReadElements.
        /// </summary>
        protected void ReadXmlSerializableBrush(LTXmlReaderHelper LTReader)
        {
            BrushType = CommonBrush.SerializeBrushType.Xml;

            LTReader.ReadElements();

            XmlSerializableBrush = LTReader.Read<IXmlSerializable>("SerializableBrush");
        }

        protected void ReadSolidBrush(LTXmlReaderHelper LTReader)
        {
            // A missing Color falls back to black.
            ForeColor = LTReader.GetAttribute("Color", Color.Black, false);

            LTReader.ReadElements();
        }

        protected void ReadHatchBrush(LTXmlReaderHelper LTReader)
        {
            // A missing HatchStyle defaults to BackwardDiagonal; a name Enum.Parse does not know
            // throws ArgumentException.
            string tmpHatchStyle = LTReader.GetAttribute("HatchStyle", HatchStyle.BackwardDiagonal.ToString());
            HatchStyle = (HatchStyle)Enum.Parse(typeof(HatchStyle), tmpHatchStyle);

            ForeColor = LTReader.GetAttribute("ForegroundColor", Color.Black, false);
            BackColor = LTReader.GetAttribute("BackgroundColor", Color.Black, false);

            LTReader.ReadElements();
        }

        protected void ReadWideHatchBrush(LTXmlReaderHelper LTReader)
        {
            string tmpHatchStyle = LTReader.GetAttribute("HatchStyle", HatchStyle.BackwardDiagonal.ToString());
            this.HatchStyle = (HatchStyle)Enum.Parse(typeof(HatchStyle), tmpHatchStyle);

            Width = LTReader.GetAttribute("Width", (float)0);

            ForeColor = LTReader.GetAttribute("ForegroundColor", Color.Black, false);
            BackColor = LTReader.GetAttribute("BackgroundColor", Color.Black, false);

            LTReader.ReadElements();
        }

        protected void ReadLinearGradientBrush(LTXmlReaderHelper LTReader)
        {
            // A missing WrapMode parses as Clamp, which the getter then leaves unassigned on the
            // new brush.
            string tmpWrapMode = LTReader.GetAttribute("WrapMode", WrapMode.Clamp.ToString());
            WrapMode = (WrapMode)Enum.Parse(typeof(WrapMode), tmpWrapMode);

            // The count decides how many LinearColorN attributes are read: a count of 3 reads
            // LinearColor0 to LinearColor2, each black if missing, and a missing count gives an
            // empty array.
            int linearColorsCount = LTReader.GetAttribute("LinearColorsCount", 0);
            LinearColors = new Color[linearColorsCount];

            for (int i = 0; i < linearColorsCount; i++)
            {
                LinearColors[i] = LTReader.GetAttribute("LinearColor" + i, Color.Black, false);
            }
            
            // Rectangle and Matrix come from child elements. These callbacks assign them, and the
            // checks below rely on the callbacks having run during ReadElements.
            LTReader.ReadDelayed<RectangleF>(
                "Rectangle", p => Rectangle = p
            );
            LTReader.ReadDelayed<Matrix>(
                "Matrix", am => Matrix = am
            );

            LTReader.ReadElements();

            // A missing Matrix or an empty Rectangle ends the load with FileLoadException instead
            // of producing a brush that could not be built.
            if (Matrix == null)
            {
                throw new FileLoadException("Fehler beim Laden der Matrix für einen LinearGradientBrush");
            }

            if (Rectangle.IsEmpty)
            {
                throw new FileLoadException("Fehler beim Laden des Rechtecks für einen LinearGradientBrush");
            }
        }

        protected void ReadRadialGradientBrush(LTXmlReaderHelper LTReader)
        {
            string tmpWrapMode = LTReader.GetAttribute("WrapMode", WrapMode.Clamp.ToString());
            WrapMode = (WrapMode)Enum.Parse(typeof(WrapMode), tmpWrapMode);

            FlowDirections = LTReader.GetEnumValue<RadialGradientBrush.FlowDirections>("FlowDirection");

            // ColorsCount and Color0, Color1 and so on mirror WriteRadialGradientBrush; the getter
            // expects at least two colors.
            int colorsCount = LTReader.GetAttribute("ColorsCount", 0);
            LinearColors = new Color[colorsCount];

            for (int i = 0; i < colorsCount; i++)
            {
                LinearColors[i] = LTReader.GetAttribute("Color" + i, Color.Black, false);
            }

            LTReader.ReadDelayed<RectangleF>(
                "Rectangle", p => Rectangle = p
            );

            LTReader.ReadElements();

            // Only the rectangle is checked, since this kind stores no matrix.
            if (Rectangle.IsEmpty)
            {
                throw new FileLoadException("Fehler beim Laden des Rechtecks für einen LinearGradientBrush");
            }
        }

        protected void ReadTextureBrush(LTXmlReaderHelper LTReader)
        {
            string tmpWrapMode = LTReader.GetAttribute("WrapMode", WrapMode.Clamp.ToString());
            WrapMode = (WrapMode)Enum.Parse(typeof(WrapMode), tmpWrapMode);

            LTReader.ReadDelayed<Matrix>(
                "Matrix", am => Matrix = am
            );

            LTReader.ReadElements();

            // Texture fails the load without a Matrix, whereas ReadTextureBrushEx substitutes a
            // new default Matrix.
            if (Matrix == null)
            {
                throw new FileLoadException("Fehler beim Laden der Matrix für einen TextureBrush");
            }

            // The image comes from the Image child written by WriteTextureBrush and is read after
            // ReadElements.
            TextureImage = LTReader.Read<IImage>("Image");
        }

        protected void ReadTextureBrushEx(LTXmlReaderHelper LTReader)
        {
            string tmpWrapMode = LTReader.GetAttribute("WrapMode", WrapMode.Clamp.ToString());
            WrapMode = (WrapMode)Enum.Parse(typeof(WrapMode), tmpWrapMode);

            // Read as an int and narrowed to a byte; in an unchecked context 300 becomes 44.
            TextureTransparency = (byte)LTReader.GetAttribute("TextureTransparency", 255);

            LTReader.ReadDelayed<Matrix>(
                "Matrix", am => Matrix = am
            );

            LTReader.ReadElements();

            if (Matrix == null)
            {
                Matrix = new Matrix();
            }

            TextureImage = LTReader.Read<IImage>("Image");
        }

        public void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper LTWriter = new LTXmlWriterHelper(writer);
            // BrushType is written first for every kind, None included, so ReadXml can always
            // dispatch on it; None writes nothing else.
            LTWriter.WriteAttributeString("BrushType", BrushType);

            // Each Write method puts its attributes before any child element, since XmlWriter
            // accepts no attributes once element content has begun; the names match those the Read
            // methods look up.
            switch (BrushType)
            {
                case CommonBrush.SerializeBrushType.Solid:
                    WriteSolidBrush(LTWriter);
                    break;
                case CommonBrush.SerializeBrushType.Hatch:
                    WriteHatchBrush(LTWriter);
                    break;
                case CommonBrush.SerializeBrushType.WideHatch:
                    WriteWideHatchBrush(LTWriter);
                    break;
                case CommonBrush.SerializeBrushType.LinearGradient:
                    WriteLinearGradientBrush(LTWriter);
                    break;
                case CommonBrush.SerializeBrushType.RadialGradient:
                    WriteRadialGradientBrush(LTWriter);
                    break;
                case CommonBrush.SerializeBrushType.TextureEx:
                    WriteTextureBrushEx(LTWriter);
                    break;
                case CommonBrush.SerializeBrushType.Texture:
                    WriteTextureBrush(LTWriter);
                    break;
                case CommonBrush.SerializeBrushType.Xml:
                    WriteSerializableBrush(LTWriter);
                    break;
                case CommonBrush.SerializeBrushType.None:
                    break;
                default:
                    break;
            }
        }

        public void WriteSolidBrush(LTXmlWriterHelper LTWriter)
        {
            LTWriter.WriteAttributeString("Color", ForeColor);
        }

        public void WriteSerializableBrush(LTXmlWriterHelper LTWriter)
        {
            LTWriter.Write("SerializableBrush", XmlSerializableBrush);
        }

        public void WriteHatchBrush(LTXmlWriterHelper LTWriter)
        {
            LTWriter.WriteAttributeString("HatchStyle", HatchStyle);
            LTWriter.WriteAttributeString("BackgroundColor", BackColor);
            LTWriter.WriteAttributeString("ForegroundColor", ForeColor);
        }

        public void WriteWideHatchBrush(LTXmlWriterHelper LTWriter)
        {
            LTWriter.WriteAttributeString("HatchStyle", HatchStyle.ToString());
            LTWriter.WriteAttributeString("Width", Width);
            LTWriter.WriteAttributeString("BackgroundColor", BackColor);
            LTWriter.WriteAttributeString("ForegroundColor", ForeColor);
        }

        public void WriteLinearGradientBrush(LTXmlWriterHelper writer)
        {
            writer.WriteAttributeString("WrapMode", WrapMode.ToString());

            // The count comes first so the reader knows how many LinearColorN attributes to fetch.
            writer.WriteAttributeString("LinearColorsCount", LinearColors.Length);

            for (int i = 0; i < LinearColors.Length; i++)
            {
                writer.WriteAttributeString("LinearColor" + i, LinearColors[i]);
            }

            writer.Write("Rectangle", Rectangle);
            writer.Write("Matrix", Matrix);
        }

        public void WriteRadialGradientBrush(LTXmlWriterHelper writer)
        {
            writer.WriteAttributeString("WrapMode", WrapMode.ToString());

            writer.WriteEnumValue<RadialGradientBrush.FlowDirections>("FlowDirection", FlowDirections);

            writer.WriteAttributeString("ColorsCount", LinearColors.Length);

            for (int i = 0; i < LinearColors.Length; i++)
            {
                writer.WriteAttributeString("Color" + i, LinearColors[i]);
            }

            writer.Write("Rectangle", Rectangle);
        }

        public void WriteTextureBrushEx(LTXmlWriterHelper writer)
        {
            writer.WriteAttributeString("WrapMode", WrapMode.ToString());

            // Widened to int here; ReadTextureBrushEx narrows it back to a byte.
            writer.WriteAttributeString("TextureTransparency", (int)TextureTransparency);

            writer.Write("Matrix", Matrix);
            writer.Write("Image", TextureImage, true);
        }

        public void WriteTextureBrush(LTXmlWriterHelper writer)
        {
            writer.WriteAttributeString("WrapMode", WrapMode.ToString());

            writer.Write("Matrix", Matrix);
            writer.Write("Image", TextureImage, true);
        }

        #endregion
    }
}
