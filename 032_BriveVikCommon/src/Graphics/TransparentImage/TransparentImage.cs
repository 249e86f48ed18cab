using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Comparison;
using BriveVik.Common.Graphics.Properties;
using BriveVik.Common.Graphics.TransparentImage.HardcodedImages;
using BriveVik.Common.Graphics.TransparentImage.Internal;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ExternalResources;
using BriveVik.Common.IO;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Common.Graphics.TransparentImage
{
    /// <summary>
    /// Darstellung eines Symbols mit frei-einstellbarer transparenter Farbe
    /// </summary>
    [Editor(typeof(TransparentImageFlexiEditor), typeof(LTTypeEditor))]
    [TypeConverter(typeof(TransparentImageROConverter))]
    [DebuggerDisplay("FileName = {FileName}, EmbedPicture = {EmbedPicture}, Type = {GetType()}")]
    public class TransparentImage : IXmlSerializable, ICloneable, IExternalResourceDependent, _ITransparentImageLineStyleUpgrade
    {
        private string fileName;

        /// <summary>
        /// Transparency color for draw by TransparencyColor parameter
        /// </summary>
        public Color TransparencyColor;

        /// <summary>
        /// Transparency color of the lines
        /// </summary>
        public Color LineTransparencyColor;

        static TransparentImage()
        {
            // This repeats the field initialiser, which runs first.
            MaxBitmapReplacementImageSize = 40000;
            LtPropertySpecTypeDescriptionProvider.Register(typeof(TransparentImage));
            s_mfDef =
                (IMetafile)Factories.Instance.CreateMetafile(Properties.Resources.SchwarzerKreis);
            // Stift ohne Breite (! daher auch automatische Aliasierung)
            s_hardcodedImgPen = new Pen(Color.Black, 0.0f);
            s_hardcodedImgPen.Alignment = PenAlignment.Inset;
            s_hardcodedImgBrush = new SolidBrush(Color.White);
            DefaultComparer.AddComparer(typeof(TransparentImage), new TransparentImageComparer());
        }

        public TransparentImage()
		{
			// Magenta is the default transparency key.
			TransparencyColor = Color.FromArgb(255, 0, 255);
            LineTransparencyColor = Color.Black;
		}

        private static bool EqualsPen(Pen p1, Pen p2)
        {
            if (p1 == null && p2 == null)
            {
                return true;
            }
            if (p1 == null || p2 == null)
            {
                return false;
            }
            if (p1.Color != p2.Color)
            {
                return false;
            }
            if (p1.Width != p2.Width)
            {
                return false;
            }
            if (p1.DashStyle != p2.DashStyle)
            {
                return false;
            }
            return true;
        }

        private static int GetPenHashCode(Pen p)
        {
            if (p == null)
            {
                return 0;
            }
            return p.Color.GetHashCode() ^ p.Width.GetHashCode() ^ p.DashStyle.GetHashCode();
        }

        /// <summary>
        /// Vergleich zweier <see cref="TransparentImage"/>
        /// </summary>
        /// <param name="obj"><see cref="TransparentImage"/>, mit der verglichen werden soll</param>
        /// <returns><c>true</c>, wenn beide Objekte namensgleich, <see cref="TransparentImage.TransparencyColor"/> und shape-Parameter gleich sind.</returns>
        public override bool Equals(object obj)
        {
            var ti = obj as TransparentImage;
            if (ti == null)
            {
                return false;
            }
            // Equals compares only FileName, EmbedPicture, ColorizeMode and TransparencyColor.
            // GetHashCode must combine the same fields.
            if (!Equals(FileName, ti.FileName))
            {
                return false;
            }
            if (EmbedPicture != ti.EmbedPicture)
            {
                return false;
            }
            if (ColorizeMode != ti.ColorizeMode)
            {
                return false;
            }
            if (TransparencyColor != ti.TransparencyColor)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Berechnet den HashCode anhand der die <see cref="Equals"/>-Methode verwendeten Parameter
        /// </summary>
        public override int GetHashCode()
        {
            int n = 0;
            if (FileName != null)
            {
                n ^= FileName.GetHashCode();
            }
            n ^= EmbedPicture.GetHashCode();
            n ^= ColorizeMode.GetHashCode();
            n ^= TransparencyColor.GetHashCode();
            return n;
        }

        /// <summary>
        /// Dateiname, aus der die Grafik geladen wird. Dateiname zugewiesen bedeutet nicht, dass die Datei vorhanden ist oder in diesem
        /// Moment geladen wird. Erst beim Zugriff aud die Property <see cref="GetImage"/> bzw. beim Zeichnen mit <see cref="TransparentImage.DrawImages(TransparentImageDrawArgs)"/>,
        /// wird die Datei mit Hilfe der <see cref="GlobalImageCache"/> geladen.
        /// </summary>
        public string FileName
        {
            get { return fileName; }
            set
            {
                fileName = value;
                InvalidateImageProperty();
            }
        }

        /// <summary>
        /// Gets the text describing the symbol embedded in this instance of the Smartpaint-Renderer. 
        /// May return null because the symbol isn't embedded to the instance. If there is no symbol embedded,
        /// it is recommended to fill this property in the descendant class constructor (which is executed before deserialization)
        /// with default values (i.e. <code>LocalizedDescription = DefaultLocalizedDescription</code>)
        /// </summary>
        public string LocalizedDescription { get; set; }

        /// <summary>
        /// Liefert das Bild passend zum von <see cref="FileName"/> angegebene Dateinamen.
        /// </summary>
        /// <seealso cref="GlobalImageCache"/>
        public IImage GetImage
        {
            get
            {
                if (m_Image == null)
                {
                    m_Image = GlobalImageCache.GetImage(FileName);
                }
                return m_Image;
            }
        }

        /// <summary>
        /// liefert die Grafik <see cref="GetImage"/> - falls es ein Metafile mit Inhalt .NET1.x ist - als instanzierte EMFPlus Grafik
        /// </summary>
        public IImage GetAsEmfPlus
        {
            get
            {
                if (m_ImageEmfPlus == null)
                {
                    m_ImageEmfPlus = GlobalImageCache.GetAsEmfPlus(FileName);
                }
                return m_ImageEmfPlus;
            }
        }

        /// <summary>
        /// Every cached view of the image depends on FileName, so all of them are dropped together
        /// when it changes.
        /// </summary>
        private void InvalidateImageProperty()
        {
            m_Image = null;
            m_ImageEmfPlus = null;
            m_bEmfInfosValid = false;
            m_bCheckedHardcodedGraphicsOutput = false;
            m_hardcodedGraphicsOutput = null;
        }

        public bool IsMetafile()
        {
            InternalUpdateEmfInfos();
            return m_bIsMetafile;
        }

        public bool IsEmf()
        {
            InternalUpdateEmfInfos();
            return m_bIsEmf;
        }

        public bool IsEmfPlus()
        {
            InternalUpdateEmfInfos();
            return m_bIsEmfPlus;
        }

        /// <summary>
        /// returns true if the image is <see cref="EmptyGraphicOutputs"/>.
        /// *Note: returns true if no image is requestable with the given filename/isn't accessible!*
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            // A missing or unloadable file counts as empty.
            if (GetImage == null)
            {
                return true;
            }
            IHardcodedGraphicsOutput hgo = GetAsHardcodedGraphicsOutput();
            return hgo is EmptyGraphicOutputs;
        }

        private void InternalUpdateEmfInfos()
        {
            if (m_bEmfInfosValid)
            {
                return;
            }
            // This is marked valid before the lookup, so an image that is missing or not a
            // metafile leaves all three flags false and is not checked again.
            m_bEmfInfosValid = true;
            m_bIsMetafile = false;
            m_bIsEmf = false;
            m_bIsEmfPlus = false;
            var mf = GetImage as IMetafile;
            if (mf == null)
            {
                return;
            }
            m_bIsMetafile = true;
            var mh = mf.GetMetafileHeader();
            m_bIsEmf = mh.IsEmf();
            m_bIsEmfPlus = mh.IsEmfPlus();
        }

        public IHardcodedGraphicsOutput GetAsHardcodedGraphicsOutput()
        {
            // The check runs only once per file. The flag keeps a null result from triggering the
            // factory again until FileName changes.
            if (m_hardcodedGraphicsOutput == null && GetImage != null && !m_bCheckedHardcodedGraphicsOutput)
            {
                m_hardcodedGraphicsOutput = HardcodedGraphicsOutputFactory.GetHardcodedGraphicsOutput(GetImage);
            }
            m_bCheckedHardcodedGraphicsOutput = true;
            return m_hardcodedGraphicsOutput;
        }
        #region IXmlSerializable Members
        /// <summary />
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary />
        public void ReadXml(XmlReader reader)
        {
            ReadXml(reader, true);
        }

        /// <summary />
        public void ReadXml(XmlReader reader, bool resolveFilename)
        {
            var helper = new LTXmlReaderHelper(reader);
            FileName = helper.GetAttribute("FileName", FileName);
            LocalizedDescription = helper.GetAttribute("LocalizedDescription", (string)null);
            string sSymbolPath = helper.GetAttribute("SymbolPath", "");
            // Enum.Parse throws on an unknown mode name. A missing attribute falls back to
            // ColorizeAll.
            ColorizeMode = (ColorizeMode)Enum.Parse(typeof(ColorizeMode), helper.GetAttribute("ColorizeMode", ColorizeMode.ColorizeAll.ToString()));
            EmbedPicture = helper.GetAttribute("Embedded", false);
            // 96 is the default DPI for files without the attribute.
            _lineStyleForUpgradeDpI = helper.GetAttribute("LineStyleDpI", 96f);

            helper.ReadDelayed("Color", (Color ac) => TransparencyColor = ac);
            helper.ReadDelayed("LineTransparencyColor", (Color ac) => LineTransparencyColor = ac);
            helper.ReadDelayed("LineStyle", (Pen lineStyle) => _lineStyleForUpgrade = lineStyle);
            // Delayed element readers must be registered before ReadElements, or the colours and
            // line style are not applied.
            helper.ReadElements(null);

            // First the filename is resolved relative to the document's path service. Only if that
            // did not leave it unresolved is it resolved against the symbol path stored when the
            // file was saved.
            RelativePath relpath = resolveFilename ? helper.GetService<RelativePath>() : null;
            bool bUnresolved = false;
            if (relpath != null)
            {
                FileName = relpath.ResolveFilename(FileName, out bUnresolved);
            }
            if (resolveFilename && !bUnresolved)
            {
                var relpathS = new RelativePath(helper, GarlaRio.CommonPaths.SymbolPath, sSymbolPath);
                FileName = relpathS.ResolveFilename(FileName, out bUnresolved);
            }
            IImage img;
            // The cache is tried first without loading. Only then are embedded "Image" and
            // "Picture" elements read, and whichever is found is stored in the cache under the
            // resolved name.
            img = GlobalImageCache.GetImage(FileName, false);
            if (img == null)
            {
                img = helper.Read("Image", (IImage)null, FileName);
            }
            if (img == null)
            {
                img = helper.Read("Picture", (IImage)null, FileName);
            }
            if (img != null)
            {
                GlobalImageCache.PutImage(FileName, img);
            }
        }

        /// <summary />
        public void WriteXml(XmlWriter writer)
        {
            var helper = new LTXmlWriterHelper(writer);
            helper.WriteAttributeString("FileName", FileName);
            helper.WriteAttributeString("LocalizedDescription", LocalizedDescription);
            helper.WriteAttributeString("SymbolPath", GarlaRio.CommonPaths.SymbolPath);
            helper.WriteAttributeString("ColorizeMode", ColorizeMode.ToString());
            // The file is marked embedded whenever the writer embeds files, even if EmbedPicture
            // is false.
            helper.WriteAttributeString("Embedded", EmbedPicture || helper.EmbedFiles);
            helper.WriteAttributeString("LineStyleDpI", _lineStyleForUpgradeDpI);
            helper.WriteBaseClass(null);
            helper.Write("Color", TransparencyColor);
            helper.Write("LineTransparencyColor", LineTransparencyColor);
            if (_lineStyleForUpgrade != null)
            {
                helper.Write("LineStyle", _lineStyleForUpgrade);
            }
            if (EmbedPicture || helper.EmbedFiles)
            {
                var img = GetImage;
                helper.Write("Picture", img, (EmbedPicture || helper.EmbedFiles), FileName);
            }
        }
        #endregion
        /// <summary>
        /// Bild, wenn keines geladen werden kann
        /// </summary>
        public static IImage DefaultImage
        {
            get { return s_mfDef; }
        }
        /// <summary>
        /// Bild, das während des Nachladens angezeigt wird
        /// </summary>
        public static IImage DownloadingIndicator
        {
            get
            {
                if (s_mDownloadingIndicator == null)
                {
                    s_mDownloadingIndicator =
                        (IMetafile)Factories.Instance.CreateMetafile(Properties.Resources.Sanduhr);
                }
                return s_mDownloadingIndicator;
            }
        }

        /// <summary>
        /// Gibt die Größe in Pixeln zurück
        /// </summary>
        public Size Size
        {
            get
            {
                var img = GetImage;
                if (img != null)
                {
                    return img.Size;
                }
                // A missing image reports a 1000x1000 placeholder size, which keeps aspect
                // calculations away from zero.
                return new Size(1000, 1000);
            }
        }

        /// <summary>
        /// it might be a good idea to always have a quadratic bounding box in the drawing space, otherwise you don't have control about the relative size
        /// of width and height. Use it as: <code>rc = new RectangleF(r.Location, ti.GetAdaptedSize(r.Size))</code> or skip the rectf usage: <code>szPix = ti.GetAdaptedSize(r.Size)</code>
        /// </summary>
        /// <param name="s"></param>
        /// <param name="givenSize"></param>
        /// <returns></returns>
        public static SizeF GetAdaptedSize(SizeF s, Size givenSize)
        {
            // Scales one side down so the result keeps givenSize's aspect ratio and fits inside s.
            // Example: s = 100x100, givenSize = 200x100 gives 100x50; s = 100x100, givenSize =
            // 100x200 gives 50x100. A givenSize with zero width or height divides by zero.
            if (s.Width * givenSize.Height / givenSize.Width < s.Height)
            {
                s.Height = s.Width * givenSize.Height / givenSize.Width;
            }
            else
            {
                s.Width = s.Height * givenSize.Width / givenSize.Height;
            }
            return s;
        }

        /// <summary>
        /// might be a good idea to use this method and to instantiate/calculate RectangleF by its return value as RectangleF width and height, see <see cref="GetAdaptedSize(SizeF, Size)"/>
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public SizeF GetAdaptedSize(SizeF s)
        {
            return GetAdaptedSize(s, Size);
        }

        /// <summary>
        /// liefert die Einstellung <see cref="ColorizeMode"/>, die für diese Bitmap standardmasig erfourderlich ist.
        /// </summary>
        public ColorizeMode DefaultColorizeMode
        {
            get
            {
                if (string.IsNullOrEmpty(FileName))
                {
                    return ColorizeMode.NoColorize;
                }
                ColorizeMode colMode = ColorizeMode.NoColorize;
                // This loads the file each time it is read, without going through the cache.
                using (var img = Factories.Instance.CreateImage(FileName))
                {
                    if (img is IMetafile)
                    {
                        colMode = ColorizeMode.ReplaceOne;
                    }
                    else
                    {
                        colMode = ColorizeMode.ColorizeAll;
                    }
                }
                return colMode;
            }
        }

        /// <summary>
        /// erstellt eine exakte Kopie, die ohne klonen von <see cref="GetImage"/> arbeitet, um den Speicherverbrauch gering zu halten.
        /// </summary>
        public object Clone()
        {
            TransparentImage timg = new TransparentImage();
            // The image and hardcoded output are shared rather than copied, to save memory. The
            // EMF+ image and EMF flags are rebuilt on demand.
            timg.FileName = FileName.CloneTyped();
            timg.LocalizedDescription = LocalizedDescription.CloneTyped();
            timg.TransparencyColor = TransparencyColor;
            timg.LineTransparencyColor = LineTransparencyColor;
            timg.ColorizeMode = ColorizeMode;
            timg.EmbedPicture = EmbedPicture;
            // This must follow the FileName assignment, because setting FileName clears these
            // fields again.
            timg.m_hardcodedGraphicsOutput = m_hardcodedGraphicsOutput;
            timg.m_bCheckedHardcodedGraphicsOutput = m_bCheckedHardcodedGraphicsOutput;
            timg.m_Image = m_Image;
            return timg;
        }

        /// <summary>
        /// Defaultmäßige Einstellung ob Grafik eingebettet wird
        /// </summary>
        public bool EmbedPicture;

        /// <summary>
        /// liefert die Datei <see cref="FileName"/> als externe Ressource, sofern die Grafik nicht eingebettet wird
        /// </summary>
        IEnumerable<IExternalResource> IExternalResourceDependent.GetExternalResources()
        {
            // An embedded picture travels with the document, so it is not reported as an external
            // file.
            if (!EmbedPicture)
            {
                yield return new ExternalFileResource(FileName);
            }
        }

        #region hardcoded graphic output

        /// <summary>
        /// instanz des hardcoded graphic outputs; greife immer über die property </summary>
        [Description("Auf m_hardcodedGraphicsOutput bitte nicht direkt zugreifen, immer GetAsHardcodedGraphicsOutput verwenden!")]
        protected IHardcodedGraphicsOutput m_hardcodedGraphicsOutput;

        /// <summary>
        /// GetAsHardcodedGraphicsOutput wurde mindestens einmal aufgerufen. Check auf nicht-null reicht nicht für obigen Instanzen, da auch die values "nicht geladen" und "wird nachgeladen" vorkommen.
        /// </summary>
        protected bool m_bCheckedHardcodedGraphicsOutput;

        #endregion

        /// <summary>
        /// wird gesetzt, wenn das Zeichnen der Grafik fehlgeschlagen ist
        /// </summary>
        public bool EmfInError;

        /// <summary>
        /// Art, wie die Grafik beim Zeichnen eingefärbt wird
        /// </summary>
        public ColorizeMode ColorizeMode = ColorizeMode.ColorizeAll;

        /// <summary>
        /// Bild, das dargestellt wird. Greift auf <see cref="GlobalImageCache"/> zu, die verhindert, dass Bilder mehrfach geladen werden müssen bzw. Bilder mit gewissen Größen
        /// nicht wein Metafile dargestellt werden 
        /// </summary>
        /// <remarks>
        /// <para>
        /// Wenn es nicht gelingt, das Bild aus dem Dateinamen bzw. aus der Serialisierung fehlerfrei herzustellen, ein Assert wird ausgelöst und es wird
        /// <see cref="DefaultImage"/> zurückgegeben.
        /// </para>
        /// </remarks>
        protected IImage m_Image;

        private IImage m_ImageEmfPlus;

        private bool m_bEmfInfosValid;
        private bool m_bIsMetafile;
        private bool m_bIsEmf;
        private bool m_bIsEmfPlus;
        private static IMetafile s_mfDef;
        private static IMetafile s_mDownloadingIndicator;

        private Pen _lineStyleForUpgrade;
        private float _lineStyleForUpgradeDpI = 96;

        private static Pen s_hardcodedImgPen;
        private static SolidBrush s_hardcodedImgBrush;

        /// <summary>
        /// if a transparentimage shall be drawn to a bitmap, it is converted to a bitmap image as far as the image is size of less or equal this parameter.
        /// This behaviour shall drastically reduce the output transaction until output could be done (i.e. GDI+)
        /// </summary>
        public static int MaxBitmapReplacementImageSize = 40000;

        /// <summary>
        /// zeichnet alle Bilder oder, falls ti == null, <see cref="DefaultTransparentImage"/>[ti..]
        /// </summary>
        public static RectangleF DrawImages(TransparentImage ti, TransparentImageDrawArgs args)
        {
            if (ti == null)
            {
                // A null image falls back to the shared default instance, and draws nothing if
                // that has no hardcoded output.
                if (DefaultTransparentImage.Instance == null || DefaultTransparentImage.Instance.GetAsHardcodedGraphicsOutput() == null)
                {
                    return RectangleF.Empty;
                }
                return DefaultTransparentImage.Instance.DrawImages(args);
            }
            return ti.DrawImages(args);
        }

        /// <summary>
        /// zeichnet ein Symbol mit der zugewiesenen <see cref="ColorizeMode"/> zentriert im Rechteck.
        /// </summary>
        public RectangleF DrawImages(TransparentImageDrawArgs args)
        {
            IImage img = null;
            if (args.Graphics == null)
            {
                return RectangleF.Empty;
            }
            img = GetImage;
            if (img == null)
            {
                return RectangleF.Empty;
            }
            IHardcodedGraphicsOutput hardcodedGraphicsOutput = GetAsHardcodedGraphicsOutput();
            // Hardcoded shapes are drawn as vector paths, unless bitmap conversion is requested.
            // In that case they go through the per-point path, so they can be cached as bitmaps.
            if (hardcodedGraphicsOutput != null && !args.ShouldConvertToBitmaps)
            {
                return DrawImagesHardcoded(args);
            }
            var szPix = img.Size;
            TraceHelper.Assert(szPix == Size);
            SizeF szSize = (args.AdaptOutputRatio) ? GetAdaptedSize(args.OutputSize, szPix) : args.OutputSize;
            GraphicsUnit srcUnit = GraphicsUnit.Pixel;
            RectangleF srcBounds=img.GetBounds(ref srcUnit);
            
            // The cache is disposed at the end only if it was created in this call. A cache the
            // caller passed in survives across calls.
            bool bCreateReplacementCache = (args.BitmapReplacementCache == null);
            if (args.ShouldConvertToBitmaps && args.BitmapReplacementCache == null)
            {
                args.BitmapReplacementCache = new BitmapReplacementCache();
            }
            RectangleF frtRes = RectangleF.Empty;
            foreach (PointF pt in args.OutputMidpoints)
            {
                frtRes = InternalDrawSingleImageAt(args, img, hardcodedGraphicsOutput, szSize, pt, srcBounds, frtRes);
            }
            if (bCreateReplacementCache && args.BitmapReplacementCache != null)
            {
                args.BitmapReplacementCache.ClearAndDisposeBitmaps();
                args.BitmapReplacementCache = null;
            }
            return frtRes;
        }

        private RectangleF InternalDrawSingleImageAt(TransparentImageDrawArgs args, IImage img, IHardcodedGraphicsOutput hardcodedGraphicsOutput, SizeF szSize, PointF pt, RectangleF srcBounds, RectangleF frtRes)
        {
            RectangleF frt = new RectangleF(pt.X - szSize.Width / 2, pt.Y - szSize.Height / 2, szSize.Width, szSize.Height);
            RectangleF frtPix = frt.TransformRect(args.Graphics.Transform);
            // The first rectangle starts the union, because a union with an empty rectangle would
            // include the origin.
            frtRes = frtRes.IsEmpty ? frt : RectangleF.Union(frtRes, frt);
            // Output smaller than one pixel in both directions is drawn as a filled rectangle in
            // the requested colour, not as the image.
            if (frtPix.Width < 1 && frtPix.Height < 1)
            {
                //output one pixel
                s_hardcodedImgBrush.Color = args.Color;
                args.Graphics.FillRectangle(s_hardcodedImgBrush, frt);
            }
            else
            {
                frtRes = InternalDrawSingleImageColorizedAtCheckCnvBitmaps(args, img, hardcodedGraphicsOutput, frt, frtPix, pt, srcBounds, frtRes);
            }
            return frtRes;
        }

        private RectangleF InternalDrawSingleImageColorizedAtCheckCnvBitmaps(TransparentImageDrawArgs args, IImage img, IHardcodedGraphicsOutput hardcodedGraphicsOutput, RectangleF frt, RectangleF frtPix, PointF pt, RectangleF srcBounds, RectangleF frtRes)
        {
            bool bAutoConvertBitmapToMF = args.ShouldConvertToBitmaps;
            if (img is IMetafile)
            {
                // Metafiles are replaced by a cached bitmap only when the output covers fewer
                // pixels than the limit. Example: with 40000, a 150x150 output (22500) qualifies
                // and a 250x250 output (62500) does not.
                bAutoConvertBitmapToMF &= frtPix.Width * frtPix.Height < MaxBitmapReplacementImageSize;
            }
            else if (!(img is IMetafile))
            {
                // Bitmaps are replaced only when the source is larger than the limit and the
                // output is smaller than it, so small source bitmaps are drawn directly.
                bAutoConvertBitmapToMF &= img.Width * img.Height > MaxBitmapReplacementImageSize && frtPix.Width * frtPix.Height < MaxBitmapReplacementImageSize;
            }
            // Without a cache there is nowhere to keep the replacement, so conversion is off.
            bAutoConvertBitmapToMF &= (args.BitmapReplacementCache != null);

            IGraphics g = args.Graphics;

            _ReplacementBitmap repl = null;
            Rectangle replRect = Rectangle.Empty;
            if (bAutoConvertBitmapToMF)
            {
                // The replacement rectangle is the pixel bounds widened outward to whole pixels
                // plus two, so anti-aliased edges are not clipped. Example: X = 10.4, Width = 20.2
                // gives X = 10, Width = 23.
                replRect = new Rectangle((int)Math.Floor(frtPix.X), (int)Math.Floor(frtPix.Y), (int)Math.Ceiling(frtPix.Width) + 2, (int)Math.Ceiling(frtPix.Height) + 2);
                using (var gc = GetAttributes(args.Color, args.LineStyle))
                {
                    repl = args.BitmapReplacementCache.GetReplacementBitmap(FileName, replRect.Size, gc, BitmapReplacementCache.GetLineStyleHash(args.LineStyle));
                }
                // A bitmap already built for the same file, size, attributes and line style is
                // reused, and nothing is drawn into the replacement graphics.
                if (repl.IsCreated)
                {
                    repl.DrawBitmap(g, replRect);
                    return frtRes; //zeichnet immer gleich
                }

                // From here on, drawing goes into the replacement bitmap. The finally block
                // finishes it and draws it to the original graphics, even when drawing throws.
                g = repl.BeginCreateBitmap(g, replRect);
            }
            try
            {
                if (hardcodedGraphicsOutput != null)
                {
                    var args2 = new TransparentImageDrawArgs(g, args.OutputSize, pt, args.Color);
                    args2.AdaptOutputRatio = args.AdaptOutputRatio;
                    args2.LineStyle = args.LineStyle;
                    RectangleF frtHc = DrawImagesHardcoded(args2);
                    frtRes = frtRes.IsEmpty ? frtHc : (frtHc.IsEmpty ? frtRes : RectangleF.Union(frtRes, frtHc));
                }
                else if (ColorizeMode == ColorizeMode.NoColorize)
                {
                    g.DrawImage(img, frt, srcBounds, GraphicsUnit.Pixel);
                }
                else
                {
                    using (var gc = GetAttributes(args.Color, args.LineStyle))
                    {
                        frtRes = InternalDrawSingleImageColorizedAt(g, img, frt, frtPix, pt, srcBounds, gc, frtRes);
                    }
                }
            }
            finally
            {
                if (bAutoConvertBitmapToMF)
                {
                    repl.EndCreateBitmap(args.Graphics, replRect, true);
                    g = null;
                }
            }
            return frtRes;
        }

        private RectangleF InternalDrawSingleImageColorizedAt(IGraphics g, IImage img, RectangleF frt, RectangleF frtPix, PointF pt, RectangleF srcBounds, TransparentImageDrawAttributesSrc tida, RectangleF frtRes)
        {
            bool bNew;
            img = ColorizedImageCache.GetColorizedImage(FileName, tida, out bNew, g.DrawingFactory);
            // A freshly colorized image is drawn plainly, because the colouring is already baked
            // in. The image attributes are applied only to images that were not newly created.
            if (bNew)
            {
                g.DrawImage(img, frt, srcBounds, GraphicsUnit.Pixel);
                return frtRes;
            }
            bool bAlreadyDrawnEmfPlus = false;
            // An EMF drawn with a translucent colour in ReplaceOne or ColorizeArea mode is swapped
            // for its EMF+ version when one exists.
            if (IsEmf() && tida.color.A < 255)
            {
                if (tida.colMode == ColorizeMode.ReplaceOne || tida.colMode == ColorizeMode.ColorizeArea)
                {
                    IImage emfPlusImg = GetAsEmfPlus;
                    bAlreadyDrawnEmfPlus = emfPlusImg != null;
                    if (bAlreadyDrawnEmfPlus)
                    {
                        img = emfPlusImg;
                    }
                }
            }

            // Only if no EMF+ version was available is the EMF drawn through the metafile path
            // with the attributes.
            if (!bAlreadyDrawnEmfPlus && IsEmf() && tida.color.A < 255
                && (tida.colMode == ColorizeMode.ReplaceOne || tida.colMode == ColorizeMode.ColorizeArea))
            {
                //FrameArea wird anders als bei EMFPlus gezeichnet (ist aber auch "falsch" bzw. im konkreten Fall unerwünscht) : Pfeilende  zu groß bei 45°-Schweisspunkt-Symbol, 
                _ColorizedImage.DrawMetafile(g, img as IMetafile, frt, tida.ImageAttributes);
            }
            else
            {
                // After one drawing failure, later metafile output of this instance goes through
                // the metafile path. The flag is never reset here.
                if (EmfInError && IsMetafile())
                {
                    _ColorizedImage.DrawMetafile(g, img as IMetafile, frt, tida.ImageAttributes);
                }
                else
                {
                    try
                    {
                        _ColorizedImage.DrawImage(g, img, frt, tida.ImageAttributes);
                    }
                    catch (Exception ex)
                    {
                        // The exception is logged rather than rethrown, so a failing symbol does
                        // not stop the rest of the drawing.
                        EmfInError = true;
                        TraceHelper.TraceError(ex, true);
                    }
                }
            }
            return frtRes;
        }

        private TransparentImageDrawAttributesSrc GetAttributes(Color c, Pen p)
        {
            TransparentImageDrawAttributesSrc tida;
            if (p != null)
            {
                tida = new TransparentImageDrawAttributesSrc(c, ColorizeMode, TransparencyColor, p.Color, LineTransparencyColor);
            }
            else
            {
                tida = new TransparentImageDrawAttributesSrc(c, ColorizeMode, TransparencyColor);
            }
            return tida;
        }

        private RectangleF DrawImagesHardcoded(TransparentImageDrawArgs args)
        {
            IHardcodedGraphicsOutput hardcodedGraphicsOutput = GetAsHardcodedGraphicsOutput();
            if (hardcodedGraphicsOutput == null)
            {
                // Reaching here without a hardcoded output breaks the caller's precondition.
                throw new Exception("DrawImageHardcoded falsch aufgerufen");
            }
            SizeF szSize = new SizeF(args.OutputSize.Width, args.OutputSize.Height);
            var mtx = args.Graphics.Transform;

            if (args.AdaptOutputRatio)
            {
                // Ratio is width divided by height. Example: Ratio = 2 and size 100x100 gives
                // 100x50.
                if (szSize.Width / hardcodedGraphicsOutput.Ratio < szSize.Height)
                {
                    szSize.Height = szSize.Width / hardcodedGraphicsOutput.Ratio;
                }
                else
                {
                    szSize.Width = szSize.Height * hardcodedGraphicsOutput.Ratio;
                }
                
            }
            RectangleF rcBounds = RectangleF.Empty;
            int iNumOutputs = 0;
            foreach (PointF pt in args.OutputMidpoints)
            {
                RectangleF result = new RectangleF(pt.X - szSize.Width / 2, pt.Y - szSize.Height / 2, szSize.Width, szSize.Height);
                rcBounds = rcBounds.IsEmpty ? result : RectangleF.Union(rcBounds, result);
                iNumOutputs++;
            }
            // Without midpoints nothing is drawn, and an empty rectangle is returned.
            if (iNumOutputs == 0)
            {
                return RectangleF.Empty;
            }
            // The pen and brush are static and shared, so their colour, width and alignment are
            // reset on every call. Calls from several threads at once would interfere.
            s_hardcodedImgPen.Width = 0;
            if (ColorizeMode == ColorizeMode.NoColorize)
            {
                s_hardcodedImgBrush.Color = Color.White;
                s_hardcodedImgPen.Color = Color.Black;
            }
            else if (ColorizeMode == ColorizeMode.ColorizeArea)
            {
                s_hardcodedImgBrush.Color = args.Color;
                s_hardcodedImgPen.Color = args.Color;
            }
            else
            {
                s_hardcodedImgBrush.Color = args.Color;
                s_hardcodedImgPen.Color = Color.Black;
            }
            // A zero-width pen is always centred. Inset alignment is kept only for pens with a
            // width.
            s_hardcodedImgPen.Alignment = s_hardcodedImgPen.Width == 0 ? PenAlignment.Center : PenAlignment.Inset;
            // This holds the same pen object, so the line-style colour and width set below also
            // apply to it.
            var curret_s_hardcodedImgPen = s_hardcodedImgPen;
            if (args.LineStyle != null)
            {
                s_hardcodedImgPen.Color = args.LineStyle.Color;
                s_hardcodedImgPen.Width = args.LineStyle.Width;
            }

            if (iNumOutputs == 1)
            {
                hardcodedGraphicsOutput.Draw(args.Graphics, szSize, args.OutputMidpoints.First(), s_hardcodedImgBrush, curret_s_hardcodedImgPen);
            }
            else
            {
                hardcodedGraphicsOutput.DrawMultiple(args.Graphics, szSize, args.OutputMidpoints, s_hardcodedImgBrush, curret_s_hardcodedImgPen);
            }
            return rcBounds;
        }

        /// <summary>
        /// Line-Style fuer die <see cref="_lineStyleForUpgrade"/>
        /// </summary>
        Pen _ITransparentImageLineStyleUpgrade.LineStyle
        {
            get { return _lineStyleForUpgrade; }
            set { _lineStyleForUpgrade = value; }
        }

        /// <summary>
        /// LineStyleDpI fuer die <see cref="_lineStyleForUpgradeDpI"/>
        /// </summary>
        float _ITransparentImageLineStyleUpgrade.LineStyleDpI
        {
            get { return _lineStyleForUpgradeDpI; }
            set { _lineStyleForUpgradeDpI = value; }
        }


    }
}
