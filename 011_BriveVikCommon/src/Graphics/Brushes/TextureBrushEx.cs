/*
 * Wraps a texture brush whose tile comes from an image, with metafiles rasterised at 96 DPI first,
 * and applies a wrap mode, a transform and an overall transparency. Changing the wrap mode, image
 * or transparency calls CreateBrush, which disposes the previous inner brush and its image and
 * builds a new one. A transform change is applied to the existing brush in place. A representative
 * color and a byte hash of the image are computed on first use and cached behind validity flags.
 * The settings round-trip through XML, and ToGDI converts the inner brush for drawing.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using BriveVik.Common.Collections;
using BriveVik.Common.Graphics.BitmapHelper;
using BriveVik.Common.Utilities;
using BriveVik.Common.Xml;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.Winforms;
using Extensions = BriveVik.Drawing.Winforms.Extensions;

namespace BriveVik.Common.Graphics.Brushes
{
    public class TextureBrushEx : Brush, IXmlSerializable,IRegisteredBrush
    {
        private TextureBrush m_tb;
        private IImage m_img;
        private WrapMode m_wrapMode;
        private Matrix m_transform = new Matrix();
        /// <summary>
        /// 255 means fully opaque; any other value makes CreateBrush draw from a faded copy of the
        /// image.
        /// </summary>
        private byte m_btTransparency = 255;
        private string m_tag ;
        private Color m_representativeColor = Color.White;
        /// <summary>
        /// CreateBrush clears this flag, so every rebuild forces the representative color to be
        /// recomputed on the next access.
        /// </summary>
        private bool m_bRepresentativeColorValid = false;
        // Hash über die tatsächlichen Bildinformationen, damit mehrere Instanzen mit gleicher Identität erkannt werden.
        private int m_nImageHash = 0;
        /// <summary>
        /// Only the Image setter clears this flag; ImageHash recomputes the hash when it is next
        /// read.
        /// </summary>
        private bool m_nImageHashValid = false;

        public TextureBrushEx()
            : base(false)
        {
            m_img = null;
            CreateBrush();
        }

        public TextureBrushEx(IImage img, WrapMode wrapMode)
            : base(false)
        {
            m_wrapMode = wrapMode;
            m_img = img;
            CreateBrush();
        }

        public TextureBrushEx(IImage img, WrapMode wrapMode, Matrix transform, byte transparency)
            : base(false)
        {
            m_wrapMode = wrapMode;
            m_img = img;
            // The matrix is cloned, so later changes to the caller's instance do not affect this
            // brush.
            if (transform == null)
                m_transform = new Matrix();
            else
                m_transform = transform.Clone();
            m_btTransparency = transparency;
            CreateBrush();
        }

        public WrapMode WrapMode
        {
            get { return m_wrapMode; }
            set
            {
                if (value == this.WrapMode)
                    return;
                m_wrapMode = value;
                CreateBrush();
            }
        }

        public IImage Image
        {
            get { return m_img; }
            set
            {
                // The comparison is by reference, so assigning the same image object again neither
                // rebuilds the brush nor invalidates the hash.
                if (object.ReferenceEquals(value, m_img))
                    return;
                m_img = value;
                m_nImageHashValid = false;
                CreateBrush();
            }
        }

        public string Tag
        {
            get { return m_tag; }
            set { m_tag = value; }
        }


        public byte Transparency
        {
            get { return m_btTransparency; }
            set
            {
                if (value == m_btTransparency)
                    return;
                m_btTransparency = value;
                CreateBrush();
            }
        }

        public Matrix Transform
        {
            get { return m_transform; }
            set
            {
                // value must not be null, because it is cloned. When an inner brush exists, only
                // its transform and offset correction are updated and no new texture is built.
                if (object.ReferenceEquals(value, m_transform))
                    return;
                m_transform = value.Clone();
                if (m_tb != null)
                {
                    m_tb.Transform = m_transform;
                    CommonBrush.CorrectTextureBrushOffset(m_tb, m_transform);
                }
                else
                    CreateBrush();
            }
        }

        public override void Dispose()
        {
            if (m_tb != null)
            {
                // The image is taken from the inner brush, and that image is the one disposed;
                // m_img itself is not disposed here.
                IImage _img = m_tb.Image;
                m_tb.Dispose();
                m_tb = null;
                if (_img != null)
                    _img.Dispose();
            }
            base.Dispose();
        }

        public TextureBrush InnerBrush
        {
            get { return m_tb; }
        }

        public Color RepresentativeColor
        {
            get
            {
                // Computed once and kept until CreateBrush runs again.
                if (m_bRepresentativeColorValid)
                    return m_representativeColor;

                m_representativeColor = CalcRepresentativeColor();
                m_bRepresentativeColorValid = true;
                return m_representativeColor;
            }
        }

        private Nullable<Color> GetHeuristicBkColor()
        {
            // Only bitmaps are considered; metafiles and other images fall through to the
            // thumbnail method.
            IBitmap bmp = m_img as IBitmap;
            if (bmp == null)
                return null;

            int nPixels = bmp.Width * bmp.Height;
            // 1048576 pixels is 1024×1024.
            if (nPixels > 1048576)
                return null; // Heuristik nur für kleine Bilder.

            // Histogramm des Bildes aufbauen
            if (!bmp.IsCombinedHistogramSupported())
                return null;

            var histo = bmp.GetCombinedHistogram();
            if (histo == null)
                return null;
            // Picks the most frequent color among entries with alpha above 32, so nearly
            // transparent pixels are ignored. The color is accepted only if it covers at least 1%
            // of the pixels, using integer division: a 200×100 image has 20000 pixels, so the
            // count must be at least 200.
            CombinedHistogramEntry cheMax = histo.Where(_e1 => _e1.Farbe.A > 32).WhereMax(_e => _e.Count);
            if (cheMax == null || cheMax.Count < (m_img.Width * m_img.Height) / 100)
                return null;

            return cheMax.Farbe;
        }

        private Color CalcRepresentativeColor()
        {
            if (m_img == null)
                return Color.Transparent;
            Nullable<Color> clrHeuBk = GetHeuristicBkColor();
            if (clrHeuBk != null)
                return (Color)clrHeuBk;
            return calcRepresentativeColorActual();
        }

        private Color calcRepresentativeColorActual()
        {
            Color representativeColor = Color.Transparent;
            // The three points mark the upper-left, upper-right and lower-left corners of the
            // destination, so the whole image is scaled into the 3×3 bitmap.
            using (IBitmap thumbnail = m_img.DrawingFactory.CreateBitmap(3, 3))
            {
                using (IGraphics g = m_img.DrawingFactory.CreateGraphics(thumbnail))
                {
                    g.InterpolationMode = InterpolationMode.Bicubic;
                    g.CompositingQuality = CompositingQuality.HighQuality;
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.DrawImage(m_img, new PointF[] { new PointF(0, 0), new PointF(3, 0), new PointF(0, 3) });
                }
                // Mittelwert ist bei bikubischer Interpolation in der Mitte.
                representativeColor = thumbnail.GetPixel(1, 1);
            }
            return representativeColor;
        }

        public int ImageHash
        {
            get
            {
                // Kept until the Image setter invalidates it. A null image, or one that is neither
                // a bitmap nor a metafile, hashes to 0.
                if (m_nImageHashValid)
                    return m_nImageHash;

                m_nImageHash = CalcImageHash();
                m_nImageHashValid = true;
                return m_nImageHash;
            }
        }

        private int CalcImageHash()
        {
            if (m_img == null)
                return 0;
            // For a bitmap this is m_img itself; a metafile yields a new bitmap, which the finally
            // block disposes.
            IBitmap bmp = ToBitmap(m_img);
            if (bmp == null)
                return 0;

            int nResult = 0; // XOR über alle Bytes.
            BitmapData bd = bmp.LockBits(new Rectangle(Point.Empty, bmp.Size), ImageLockMode.ReadOnly, bmp.PixelFormat);
            try
            {
                // Stride covers whole rows including any padding, so padding bytes are part of the
                // hash too.
                int nArraySize = (bd.Stride * bd.Height);
                Byte[] abImageBytes = new Byte[nArraySize];
                System.Runtime.InteropServices.Marshal.Copy(bd.Scan0, abImageBytes, 0, abImageBytes.Length);
                for (int i = 0; i < abImageBytes.Length; i++)
                {
                    // Each byte is shifted right by its position modulo 8 before the XOR, so the
                    // same value at different offsets contributes differently; for example, 0xFF
                    // at index 3 adds 0x1F. Every term is below 256, so the result always lies
                    // between 0 and 255.
                    int t = abImageBytes[i];
                    t = t >> (i % 8); // Dies kostet wenig, erhöht aber die Zuverlässigkeit.
                    nResult ^= t;
                }
            }
            finally
            {
                bmp.UnlockBits(bd);
                if (!ReferenceEquals(bmp, m_img))
                    bmp.Dispose();
            }
            return nResult;
        }

        public bool CreateBrush()
        {
            IBitmap bmp = ToBitmap(m_img);
            // ownsBmp is true only when ToBitmap converted a metafile into a new bitmap. A bitmap
            // passed in as m_img belongs to the caller and is not disposed here.
            bool ownsBmp = bmp != null && !ReferenceEquals(bmp, m_img);
            if (bmp == null)
            {
                // Without a usable image, a placeholder bitmap is loaded from resources, using the
                // image's factory when there is an image. Transparency is not applied to this
                // placeholder.
                bmp = ResourceLoader.LoadBitmap("Resources/missing.png", this.GetType(), m_img != null ? m_img.DrawingFactory : Factories.Instance);
            }
            else if (m_btTransparency != 255)
            {
                var bmpOpaque = bmp;
                // The byte becomes a 0–1 opacity; for example, 128 gives about 0.5. The opaque
                // source is disposed only if this method created it, and the faded copy is always
                // owned.
                bmp = bmp.GetTransparentBitmap(m_btTransparency / 255f, WinformsFactory.Default);
                if (ownsBmp)
                    bmpOpaque.Dispose();
                ownsBmp = true;
            }
            // The previous brush and the image it holds are released before the new brush replaces
            // them.
            if (m_tb != null)
            {
                IImage oldImg = m_tb.Image;
                m_tb.Dispose();
                if (oldImg != null)
                    oldImg.Dispose();
            }
            m_tb = new TextureBrush(bmp, m_wrapMode);
            // The texture brush keeps its own clone, so a bitmap made here is released.
            if (ownsBmp)
                bmp.Dispose();
            // The transform is assigned only when it is not the identity, but the offset
            // correction runs in every case.
            if (!m_transform.IsIdentity)
                m_tb.Transform = m_transform;
            CommonBrush.CorrectTextureBrushOffset(m_tb, m_transform);
            m_bRepresentativeColorValid = false;

            // Always returns true.
            return true;
        }

        public override object Clone()
        {
            // The default constructor builds a placeholder texture, and the fields are then
            // overwritten. The inner brush is replaced only if this instance still has one.
            TextureBrushEx tb = new TextureBrushEx();
            if (m_img != null)
                tb.m_img = (IImage)m_img.Clone();
            tb.m_wrapMode = m_wrapMode;
            if (m_transform != null)
                tb.m_transform = m_transform.Clone();
            tb.m_btTransparency = this.m_btTransparency;
            if (m_tb != null)
                tb.m_tb = (TextureBrush)m_tb.Clone();
            // The cached hash and representative color are copied, so the clone does not recompute
            // them.
            tb.m_nImageHash = m_nImageHash;
            tb.m_nImageHashValid = m_nImageHashValid;
            tb.m_representativeColor = m_representativeColor;
            tb.m_bRepresentativeColorValid = this.m_bRepresentativeColorValid;
            tb.Tag = this.Tag;

            return tb;
        }

        private static IBitmap ToBitmap(IImage img)
        {
            // Returns the same instance for a bitmap, a new bitmap for a metafile and null for
            // anything else.
            IBitmap bmp = img as IBitmap;
            if (bmp != null)
                return bmp;
            var mf = img as IMetafile;
            if (mf != null)
                return GetAsBitmap(mf);
            return null;
        }

        private static IBitmap GetAsBitmap(IMetafile mf)
        {
            // For example, a metafile 1000 units wide at 300 DPI gives (1000/300)×96 = 320 output
            // pixels.
            float loResDPI = 96.0f;
            // Determine output image's canvas size in "output device pixels".
            int ppWidth = (int)(((double)mf.Width / (double)mf.HorizontalResolution) * loResDPI);
            int ppHeight = (int)(((double)mf.Height / (double)mf.VerticalResolution) * loResDPI);
            // Acquire (by reference) the source canvas's size & unit of measure.
            GraphicsUnit units = GraphicsUnit.Pixel;
            RectangleF mfBounds = mf.GetBounds(ref units);
            IBitmap resized = mf.DrawingFactory.CreateBitmap(ppWidth, ppHeight);
            resized.SetResolution(loResDPI, loResDPI);
            // Acquire (by value) the source canvas's drawing bounds.
            GraphicsUnit imgUnits = units;
            RectangleF imgBounds = mf.GetBounds(ref imgUnits);
            // Both bounds must come back in the same unit, because DrawImage takes the source
            // rectangle in that unit.
            if (units != imgUnits)
                throw new InvalidOperationException("2638548654 GraphicsUnit können nicht abgerufen werden.");
            using (IGraphics g = resized.CreateGraphics())
            {
                g.CompositingQuality = BriveVik.Drawing.Drawing2D.CompositingQuality.HighQuality;
                g.DrawImage(mf, new RectangleF(0, 0, ppWidth, ppHeight), mfBounds, units);
            }
            return resized;
        }

        #region IXmlSerializable Member

        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);
            // Missing attributes fall back to Clamp and to 255.
            m_wrapMode = rh.GetEnumValue<WrapMode>("WrapMode", WrapMode.Clamp);
            m_btTransparency = (byte)rh.GetAttribute("TextureTransparency", 255);
            m_tag = rh.GetAttribute("Tag", m_tag);
            // The matrix callback runs while ReadElements walks the child elements. The null check
            // afterwards makes sure a matrix exists before the brush is built.
            rh.ReadDelayed("Matrix", delegate(Matrix am) { m_transform = am; });

            rh.ReadElements(null);
            if (m_transform == null)
                m_transform = new Matrix();
            // The brush is rebuilt from the loaded image so that all the read settings take
            // effect.
            m_img = rh.Read("Image", (IImage)null, null);
            CreateBrush();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper wh = new LTXmlWriterHelper(writer);
            wh.WriteEnumValue<WrapMode>("WrapMode", this.m_wrapMode);
            wh.WriteAttributeString("TextureTransparency", m_btTransparency);
            // Tag is written only when set; when reading, an absent attribute keeps the current
            // tag.
            if (m_tag != null)
                wh.WriteAttributeString("Tag", m_tag);
            wh.Write("Matrix", m_transform);
            wh.Write("Image", m_img, true);
        }
        #endregion

        public BriveVik.Drawing.Brush FromGDI()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Relies on InnerBrush being non-null, which is no longer the case after Dispose.
        /// </summary>
        public System.Drawing.Brush ToGDI()
        {
            base.Changed();
            this.InnerBrush.Changed();
            return Extensions.ToGDI(this.InnerBrush, true);
        }
    }
}
