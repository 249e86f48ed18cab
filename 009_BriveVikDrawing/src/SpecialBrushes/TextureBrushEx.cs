/*
 * Wraps a TextureBrush made from an image, a wrap mode, a transform and a transparency byte. A
 * metafile image is first rendered to a bitmap at 96 dpi. Changing the image, wrap mode or
 * transparency rebuilds the inner brush through CreateBrush. CreateBrush disposes the previous
 * inner brush and every temporary bitmap, but leaves the caller's image alone. Changing the
 * transform updates the existing inner brush in place. An image hash is computed lazily and cached
 * until the image changes. A representative colour is stored until the next successful rebuild.
 */
namespace BriveVik.Drawing.SpecialBrushes
{
    using System;
    using Drawing2D;
    using Imaging;

    /// <summary>
    /// Beschreibt ein Rechteck und eine Grafik für einen Pinsel
    /// </summary>
    public class TextureBrushEx : Brush
    {
        /// <summary>
        /// This stays null until a build succeeds; when the image can't be turned into a bitmap,
        /// CreateBrush leaves the previous value in place.
        /// </summary>
        private TextureBrush m_tb;
        private IImage m_img;
        private WrapMode m_wrapMode;
        private Matrix m_transform = new Matrix();
        /// <summary>
        /// At 255 the bitmap is used as is; any other value makes CreateBrush build a faded copy
        /// first.
        /// </summary>
        private byte m_btTransparency = 255;
        private string m_tag;
        private Color m_representativeColor = Color.White;
        /// <summary>
        /// False until RepresentativeColor is set; each successful CreateBrush clears it again.
        /// </summary>
        private bool m_bRepresentativeColorValid;
        private int m_nImageHash;
        /// <summary>
        /// Only the Image setter clears this, because the hash covers m_img alone, not the
        /// transparency or the transform.
        /// </summary>
        private bool m_nImageHashValid;

        #region Constructor/ Disposer
        /// <summary>
        /// Erzeugt eine leere Instanz von TextureBrushEx
        /// </summary>
        public TextureBrushEx()
          : base(false)
        {
            // With no image, CreateBrush returns false at once, so InnerBrush stays null for an
            // empty instance.
            m_img = null;
            CreateBrush();
        }
        /// <summary>
        /// Erzeugt eine neue Instanz von TextureBrushEx
        /// </summary>
        /// <param name="img">Das Bild für den Pinsel</param>
        /// <param name="wrapMode">Der Wrap-Mode für den Pinsel</param>
        public TextureBrushEx(IImage img, WrapMode wrapMode) : base(false)
        {
            m_wrapMode = wrapMode;
            m_img = img;
            CreateBrush();
        }
        /// <summary>
        /// Erzeugt eine neue Instanz von TextureBrushEx
        /// </summary>
        /// <param name="img">Das Bild für den Pinsel</param> 
        /// <param name="wrapMode">Der Wrap-Mode für den Pinsel</param>
        /// <param name="transform">Das Transform für die Grafik</param>
        /// <param name="transparency">Die Transparenz der Textur (255 = undurchsichtig)</param>
        public TextureBrushEx(IImage img, WrapMode wrapMode, Matrix transform, byte transparency) : base(false)
        {
            m_wrapMode = wrapMode;
            m_img = img;
            // A clone is stored so that later changes to the caller's matrix don't reach this
            // brush; null becomes the identity.
            if (transform == null)
                m_transform = new Matrix();
            else
                m_transform = transform.Clone();
            m_btTransparency = transparency;
            CreateBrush();
        }
        /// <summary>
        /// Dispose
        /// </summary>
        public override void Dispose()
        {
            if (m_tb != null)
            {
                // The image is read before the brush is disposed so it can be released afterwards;
                // nulling m_tb makes a second Dispose skip this block.
                IImage img = m_tb.Image;
                m_tb.Dispose();
                m_tb = null;
                if (img != null)
                    img.Dispose();
            }
            base.Dispose();
        }
        #endregion

        /// <summary>
        /// Der Wrap-Mode der Textur
        /// </summary>
        public WrapMode WrapMode
        {
            get
            {
                return m_wrapMode;
            }
            set
            {

                // An unchanged value returns early, so no bitmap is rebuilt.
                if (value == this.WrapMode)
                {
                    return;
                }

                m_wrapMode = value;
                CreateBrush();
            }
        }
        /// <summary>
        /// Das Bild des Pinsels
        /// </summary>
        public IImage Image
        {

            get
            {
                return m_img;
            }
            set
            {
                // This compares references; assigning the same object again after editing its
                // pixels neither rebuilds the brush nor clears the cached hash.
                if (value == m_img)
                {
                    return;
                }

                m_img = value;
                m_nImageHashValid = false;
                CreateBrush();
            }

        }

        /// <summary>
        /// Frei verwendbare Zusatzinformation
        /// </summary>
        public string Tag
        {
            get
            {
                return m_tag;
            }
            set
            {
                // The tag is stored only and plays no part in the brush.
                m_tag = value;
            }
        }

        /// <summary>
        /// Transparenz der Textur (255 = undurchsichtig)
        /// </summary>
        public byte Transparency
        {
            get
            {
                return m_btTransparency;
            }
            set
            {
                if (value == m_btTransparency)
                {
                    return;
                }

                m_btTransparency = value;
                CreateBrush();
            }
        }

        /// <summary>
        /// Ruft TextureBrush ab
        /// </summary>
        public TextureBrush InnerBrush => m_tb;

        /// <summary>
        /// Bereite HatchBrush auf (siehe auch GetInnerBrush()), nach einem Aufruf von <see cref="Brush.Changed"/>.
        /// </summary>
        public void PrepareGetInnerBrush()
        {
            // This needs an inner brush; for an instance whose image never produced one,
            // InnerBrush is null.
            this.Changed();
            this.InnerBrush.Changed();
        }
        /// <summary>
        /// Repräsentative Farbe der Textur
        /// </summary>
        public Color RepresentativeColor
        {
            get
            {
                // Until a value has been set, the default Color is returned instead of the stored
                // White.
                return m_bRepresentativeColorValid ? m_representativeColor : default(Color);
            }
            set
            {
                m_representativeColor = value;
                m_bRepresentativeColorValid = true;
            }
        }
        /// <summary>
        /// Repräsentative Farbe der Textur ist gültig
        /// </summary>
        public bool IsRepresentativeColorValid => m_bRepresentativeColorValid;

        /// <summary>
        /// Image Hash, mit dem geprüft werden kann, ob die Textur schon mal verwendet wurde.
        /// </summary>
        public int ImageHash
        {
            get
            {
                // The hash is computed once and cached until the Image setter clears the flag.
                if (m_nImageHashValid)
                {
                    return m_nImageHash;
                }
                else
                {
                    m_nImageHash = CalcImageHash();
                    m_nImageHashValid = true;
                }
                return m_nImageHash;
            }
        }

        /// <summary>
        /// Each raw byte is shifted right by its index modulo 8 and XORed into the hash. For bytes
        /// FF FF: at i=0 the value is 255, so the hash is 255. At i=1 the value is 127, so the hash
        /// is 255 ^ 127 = 128.
        /// </summary>
        int CalcImageHash()
        {
            if (null == m_img)
            {
                // A missing image, and an image that is neither bitmap nor metafile, both give 0,
                // the same value as a bitmap whose bytes cancel out.
                return 0;
            }

            IBitmap bmp = ToBitmap(m_img);
            if (null == bmp)
            {
                return 0;
            }

            int nHash = 0;
            var bmpData = bmp.LockBits(new Rectangle(Point.Empty, bmp.Size), ImageLockMode.ReadOnly, bmp.PixelFormat);
            try
            {
                // Stride times Height covers whole rows, including any padding bytes at the row
                // ends, so those bytes count in the hash too.
                var pixels = new byte[bmpData.Stride * bmpData.Height];
                System.Runtime.InteropServices.Marshal.Copy(bmpData.Scan0, pixels, 0, pixels.Length);
                for (int i = 0; i < pixels.Length; i++)
                {
                    int val = pixels[i];
                    val = val >> (i % 8);
                    nHash = unchecked(nHash ^ val);
                }
            }
            finally
            {
                // The lock is always released; only a bitmap rendered from a metafile is disposed,
                // never the caller's image.
                bmp.UnlockBits(bmpData);
                if (!ReferenceEquals(bmp, m_img))
                    bmp.Dispose();
            }
            return nHash;
        }


        #region Private methods
        /// <summary>
        /// Erzeugt einen neuen TextureBrush
        /// </summary>
        public bool CreateBrush()
        {
            // For a bitmap this returns m_img itself; for a metafile it returns a new bitmap that
            // this method must release.
            var imgStyleGradient = ToBitmap(m_img);

            if (imgStyleGradient == null)
            {
                // This returns before touching m_tb, so the old inner brush and the colour flag
                // stay as they were.
                return false;
            }
            if (m_btTransparency != 255)
            {
                var imgOpaque = imgStyleGradient;
                // The byte is mapped to an alpha factor, so 128 gives 128 / 255.0 ≈ 0.502. The
                // intermediate opaque bitmap is released unless it is the caller's image.
                imgStyleGradient = imgStyleGradient.GetTransparentBitmap(m_btTransparency / 255.0f, Factories.Instance);
                if (!ReferenceEquals(imgOpaque, m_img))
                    imgOpaque.Dispose();
            }

            if (m_tb != null)
            {
                IImage oldImg = m_tb.Image;
                m_tb.Dispose();
                // The old brush's image is released unless it is m_img, which the caller still
                // owns.
                if (oldImg != null && !ReferenceEquals(oldImg, m_img))
                    oldImg.Dispose();
            }

            m_tb = new TextureBrush(imgStyleGradient, m_wrapMode);
            // The texture brush keeps its own clone, so a bitmap made here is released.
            if (!ReferenceEquals(imgStyleGradient, m_img))
                imgStyleGradient.Dispose();
            if (m_transform.IsIdentity == false)
            {
                m_tb.Transform = m_transform;
            }
            // This is called even for the identity matrix; the helper returns at once when both
            // offsets are below 30000.
            TextureBrushHelper.CorrectTextureBrushOffset(m_tb, m_transform);
            // A new pattern makes any stored representative colour stale.
            m_bRepresentativeColorValid = false;
            return true;
        }

        /// <summary>
        /// Create a deep copy of this Brush.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The parameterless constructor leaves m_tb null, so the fields are copied over
            // directly without a rebuild. The image and the inner brush are cloned, and the cached
            // hash and colour state are carried over.
            TextureBrushEx gb = new TextureBrushEx();
            if (m_img != null)
                gb.m_img = (IImage)m_img.Clone();

            gb.m_wrapMode = this.m_wrapMode;

            if (m_transform != null)
                gb.m_transform = m_transform.Clone();
            gb.m_btTransparency = m_btTransparency;

            if (m_tb != null)
                gb.m_tb = (TextureBrush)m_tb.Clone();

            gb.m_nImageHash = this.m_nImageHash;
            gb.m_nImageHashValid = this.m_nImageHashValid;
            gb.m_representativeColor = this.m_representativeColor;
            gb.m_bRepresentativeColorValid = this.m_bRepresentativeColorValid;
            gb.Tag = this.Tag;
            return gb;
        }


        /// <summary>
        /// Das Transform für die Grafik
        /// </summary>
        public Matrix Transform
        {
            get
            {
                return m_transform;
            }
            set
            {
                // The getter returns the stored object itself, so assigning the result of the
                // getter back ends here without change.
                if (value == m_transform)
                {
                    return;
                }
                // A clone is kept so that the caller can go on changing its own matrix.
                m_transform = value.Clone();
                if (m_tb != null)
                {
                    m_tb.Transform = m_transform;

                    TextureBrushHelper.CorrectTextureBrushOffset(m_tb, m_transform);
                }
                else
                {
                    // With no inner brush yet, this tries a full build, which picks up the new
                    // transform.
                    CreateBrush();
                }
            }
        }

        private static IBitmap ToBitmap(IImage img)
        {
            if (img is IBitmap)
                return (IBitmap)img;
            if (img is IMetafile)
                return GetAsBitmap((IMetafile)img);
            return null;
        }
        private static IBitmap GetAsBitmap(IMetafile mf)
        {
            var scale = 96.0f;
            // The size is converted from the metafile's own resolution to 96 dpi; for example, a
            // width of 1000 at 300 dpi gives 1000 / 300 * 96 = 320 pixels.
            var size = new Size((int)((float)mf.Width / (float)mf.HorizontalResolution * scale), (int)((float)mf.Height / (float)mf.VerticalResolution * scale));

            GraphicsUnit unit = GraphicsUnit.Pixel;
            RectangleF bounds = mf.GetBounds(ref unit);

            // The bitmap is made by the metafile's own drawing factory, so both belong to the same
            // backend.
            IBitmap bmp = mf.DrawingFactory.CreateBitmap(size.Width, size.Height);
            bmp.SetResolution(scale, scale);

            GraphicsUnit unitClone = unit;
            var boundsClone = mf.GetBounds(ref unitClone);
            // Both GetBounds calls must report the same unit, because DrawImage takes the source
            // rectangle in that unit.
            if (unit != unitClone) throw new InvalidOperationException("2638548654 GraphicsUnit können nicht abgerufen werden.");

            using (var g = bmp.CreateGraphics())
            {
                g.CompositingQuality = CompositingQuality.HighQuality;
                // The whole bounds rectangle of the metafile is scaled into the bitmap.
                g.DrawImage(mf, new RectangleF(0, 0, size.Width, size.Height), bounds, unit);
            }
            // The caller owns this new bitmap.
            return bmp;
        }
        #endregion

    }
}
