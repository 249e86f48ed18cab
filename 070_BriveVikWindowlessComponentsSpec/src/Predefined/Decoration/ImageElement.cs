/*
 * Shows one image inside the component's location: the image is loaded from a file path
 * (ImageSource) or read from XML, and drawn fitted to the location. Assigning Img stores it,
 * adapts the location, repaints and drops the cached hardcoded output. Painting uses that
 * hardcoded output when the target is an axis-aligned rectangle. Otherwise it draws the image
 * colorized with ColorFrom and ColorTo. WriteXml writes attributes first, then the base, then the
 * image if embedded. ReadXml mirrors that order and, for non-embedded images, reloads through
 * ImageSource. LocationFixed pins both size and movement.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.TransparentImage.HardcodedImages;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.IO;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.UIElements;
using BriveVik.Common.Xml;
using BriveVik.Common.Xml.Special;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Providers.OgcApi.Properties;
using BriveVik.WindowlessComponents.Special.Special;
using LocalRes = BriveVik.WindowlessComponents.Special.Properties.Resources;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration
{
    [CursorAttribute (typeof (ImageElement), "Resources.CLogo.cur")]
    [DefaultResourceClass (typeof (BriveVik.WindowlessComponents.Special.Properties.Resources))]
    public class ImageElement : WindowlessComponent, IIconProvider
    {
        /// <summary>
        /// The two colour defaults seed m_colorFrom and m_colorTo when each element is built, so
        /// changing them affects only elements created afterwards.
        /// </summary>
        public static Color DefaultColorFrom { get;  set; } =Color.Magenta;
        public static Color DefaultColorTo { get;  set; } =Color.Red;
        /// <summary>
        /// The constructor copies this into Caption, so each new element starts with the caption
        /// this field holds at that moment.
        /// </summary>
        public static string DefaultCaption=LocalRes.Grafik_Objekt_Defname;

        /// <summary>
        /// Runs once per type before first use, so the type is registered with the descriptor
        /// provider before any instance exists.
        /// </summary>
        static ImageElement()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof (ImageElement));
        }

        public ImageElement()
        {
            Caption=DefaultCaption;
        }
        protected override bool ClipAtLocation
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Backing field for Img. SetImageCore writes it without notification, layout or repaint.
        /// </summary>
        private IImage m_img;

        [CategoryRes("Quelle")]
        [LTPropertyRes("Grafik")]
        public IImage Img
        {
            get
            {
                return m_img;
            }
            set
            {
                // Interface equality is reference equality, so assigning the same image object
                // again does nothing.
                if (m_img==value)
                    return;
                // The change is raised with the old value before the field changes. The steps that
                // follow must all run on a real change.
                RaisePropertyChanged("Img",m_img,value);
                SetImageCore(value);
                AdaptLocation();
                Invalidate();
                // Clearing the cache makes the next paint ask the factory again for the new image.
                InvalidateHardcodedGraphicsOutput();
            }
        }

        protected void SetImageCore(IImage value)
        {
            m_img = value;
        }

        /// <summary>
        /// Sets the size to the image's physical size, treating the resolution as dots per inch.
        /// For example, 300 px at 150 dpi gives 150 / 2.54 ≈ 59.06 px per cm, and 300 / 59.06 ≈
        /// 5.08 cm, which is then multiplied by the layout's coordinates per cm. The origin of the
        /// cloned location is kept. Nothing happens without an image or when LocationFixed is set.
        /// </summary>
        public void ResetImageSize()
        {
            var img = Img; if (img == null)
                return;
            if (LocationFixed)
                return;
            double w = img.Width / (img.HorizontalResolution / 2.54);
            double h = img.Height / (img.VerticalResolution / 2.54);

            float cm = LayoutMetricHelper.GetCoordsPerCm(this);

            var par =Location.CloneTyped();
            par.Width = (float)(w*cm);
            par.Height = (float)(h*cm);
            Location=par;
        }

        /// <summary>
        /// Writing this field directly skips the file loading that the ImageSource setter performs.
        /// ReadXml relies on this.
        /// </summary>
        public string m_imageSrc;

        protected virtual void OnBeforeSetImageSource()
        {}
        protected virtual void OnAfterSetImageSource()
        {}
        public string ImageSource
        {
            get { return m_imageSrc; }
            set
            {
                if (m_imageSrc == value)
                    return;
                // ImageSource still returns the old string here, so the event gets old and new
                // values.
                RaisePropertyChanged("ImageSource", ImageSource,value);

                // Derived classes see the hook before the field takes the new string.
                OnBeforeSetImageSource();
                m_imageSrc = value;

                var imageSrc = m_imageSrc;
                // Only the returned local path is opened. The field keeps the string as given, and
                // a null or empty result means no image.
                imageSrc = FileManager.Instance.EnsureLocalFile(imageSrc,this.GetService<IWindow>(),this.GetService<IProgress>());

                if (!String.IsNullOrEmpty(imageSrc))
                {
                    try
                    {
                        Stream stream = new FileStream(imageSrc,FileMode.Open,FileAccess.Read);
                        try
                        {
                            // The stream is passed by ref because the serializer may replace it.
                            // The finally block closes whatever the variable holds afterwards.
                            Img = ImageSerializer.ImageFromStream(ref stream);
                        }
                        finally
                        {
                            if (stream != null)
                                stream.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        TraceHelper.TraceError(ex);
                        Img = null;
                    }
                }
                else
                {
                    Img = null;
                }
                OnAfterSetImageSource();
            }
        }

        /// <summary>
        /// Defaults to embedding. WriteXml forces this to true whenever the writer embeds files,
        /// and it stays true afterwards.
        /// </summary>
        protected bool m_bSerializeImage=true;
        public bool EmbedImage
        {
            get { return m_bSerializeImage; }
            set { m_bSerializeImage=value; }
        }
        public override SizeMode SizeMode
        {
            // LocationFixed wins over the scaling flag. Isotropic is returned unless anisotropic
            // scaling is allowed.
            get
            {
                if (m_LocationFixed)
                {
                    return SizeMode.Fixed;
                }
                if (!m_bAllowAnisotropicScaling)
                {
                    return SizeMode.Isotropic;
                }
                return SizeMode.Anisotropic;
            }
        }

        public override MoveMode MoveMode
        {
            get
            {
                if (m_LocationFixed)
                {
                    return MoveMode.Fixed;
                }
                return base.MoveMode;
            }
        }

        private bool m_bAllowAnisotropicScaling;
        [TypeConverter (typeof(BoolDefaultTypeConverter))]
        [CategoryRes("Skalierung")]
        [LTPropertyRes("VerzerrungenErlauben")]
        public bool AllowAnisotropicScaling
        {
            get
            {
                return m_bAllowAnisotropicScaling;
            }
            set
            {
                // Without an image there is no aspect ratio to fit, so only the flag and the event
                // change.
                if (m_bAllowAnisotropicScaling == value)
                    return;
                RaisePropertyChanged("AllowAnisotropicScaling", m_bAllowAnisotropicScaling, value);
                m_bAllowAnisotropicScaling = value;
                if (m_img==null)
                    return;
                AdaptLocation();
                Invalidate();
            }
        }

        private bool m_LocationFixed;
        /// <summary>
        /// Read-only in the property grid. It is changed by code, or by ReadXml writing the field
        /// directly without an event.
        /// </summary>
        [ReadOnly (true)]
        [DefaultValue(false)]
        [TypeConverter (typeof(BoolDefaultTypeConverter))]
        [CategoryRes("Skalierung")]
        [LTPropertyRes("LocationFixed")]
        public bool LocationFixed
        {
            get
            {
                return m_LocationFixed;
            }
            set
            {
                if (m_LocationFixed == value)
                    return;
                RaisePropertyChanged("LocationFixed", m_LocationFixed, value);
                m_LocationFixed = value;
            }
        }

        /// <summary>
        /// With an image and isotropic scaling, returns a rectangle of the image's size fitted into
        /// the bounding box of par. Any rotation or shear of par is lost because only its Bounds
        /// are used.
        /// </summary>
        public override ParallelogramF GetCorrectedLocation(ParallelogramF par)
        {
            if (m_img == null || m_bAllowAnisotropicScaling || Location == null)
                return par;
            RectangleF r = new RectangleF(0, 0, m_img.Width, m_img.Height);
            return new ParallelogramF(r.IsotropicFit(par.Bounds));
        }
        /// <summary>
        /// Grows the base clip area by the larger of the transform's first and fourth matrix
        /// elements, which are the x and y scales when the transform does not rotate. For example,
        /// scales 2 and 3 inflate the area by 3.
        /// </summary>
        protected override ParallelogramF GetClipArea(PaintArgs e)
        {
            var res = base.GetClipArea(e);
            var xf = e.Graphics.Transform;
            float d = xf.Elements[0];
            float f = xf.Elements[3];
            res = res.Inflate(Math.Max(d, f));
            return res;
        }

        protected override bool SignatureScaleAdaptionAffectsLocation()
        {
            return true;
        }

        protected virtual void DrawImageUnavailable(PaintArgs e)
        {
            e.Graphics.Fill(Location, Brushes.LightGray);
            e.Graphics.DrawImage(BriveVik.Maps.Providers.OgcApi.Properties.MetafileResources.ImageNotFound, Location.Bounds);
        }

        /// <summary>
        /// Reports a change if either the base layout or AdaptLocation moved the location. Changed
        /// events are suspended during the adaptation and resumed in finally, even if it throws.
        /// </summary>
        protected override bool OnPerformLayout()
        {
            var anyChange = base.OnPerformLayout();
            SuspendChangedEvent();
            try
            {
                ParallelogramF par = Location.CloneTyped();

                AdaptLocation();
                var changed = !par.Equals(Location);
                anyChange |= changed;
            }
            finally
            {
                ResumeChangedEvent();
            }
            return anyChange;
        }

        protected override void internalDrawContent(PaintArgs e)
        {
            if (m_img == null)
            {
                DrawImageUnavailable(e);
                return;
            }

            // A clone is taken so that fitting the aspect ratio leaves ScaledLocation untouched.
            ParallelogramF xLocation = (ParallelogramF)ScaledLocation.Clone();

            if (!AllowAnisotropicScaling)
            {
                // Fits the image ratio into the box and centres the spare space. For example, a
                // 400×200 image (d = 2) in 300×100 gives 100·2 = 200 < 300, so the width becomes
                // 200 and the origin shifts 50 right. In 100×300 it gives 600 ≥ 100, so the height
                // becomes 50 and the origin shifts 125 down.
                float d = (float)m_img.Width / m_img.Height;
                if (xLocation.Height * d < xLocation.Width)
                {
                    float w = xLocation.Height * d;
                    float offset = xLocation.Width - w;
                    xLocation.Width = w;
                    xLocation.Origin = new PointF(xLocation.Origin.X + offset / 2, xLocation.Origin.Y);
                }
                else
                {
                    float h = xLocation.Width / d;
                    float offset =  xLocation.Height - h;
                    xLocation.Height = h;
                    xLocation.Origin = new PointF(xLocation.Origin.X, xLocation.Origin.Y + offset / 2);
                }
            }

            // The box is mapped into device space and the graphics transform is reset, so the
            // corners are not transformed twice. The finally block restores the transform,
            // including after the hardcoded early return.
            var ts = xLocation.Transform(e.Graphics.Transform);
            var pts = ts.Corners3;
            var saveResult = GraphicsStateHelper.SaveTransform(e.Graphics);
            try
            {
                e.Graphics.ResetTransform();
                
                var i = m_img;
                // The hardcoded path needs both a hardcoded output for this image and an
                // axis-aligned target rectangle.
                if (CanDrawHardcoded(ts))
                {
                    DrawImageHardcoded(e.Graphics, ts);
                    return;
                }
                // Corners3 supplies the three points that define the parallelogram the image is
                // mapped onto.
                e.Graphics.DrawImageColorized(i, pts, ColorFrom, ColorTo);
            }
            finally
            {
                GraphicsStateHelper.RestoreTransform(e.Graphics, saveResult);
            }
        }

        private Color m_colorFrom = DefaultColorFrom;
        private Color m_colorTo = DefaultColorTo;
        [CategoryRes("Farbersetzung")]
        [LTPropertyRes("Originalfarbe")]
        [Editor(typeof(ColorDropDownNoTransparencyEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(ColorRGBTypeConverter))]
        public Color ColorFrom
        {
            get { return m_colorFrom; }
            // Colour changes only repaint. Unlike Img, they do not touch the location or the
            // hardcoded cache.
            set
            {
                if (m_colorFrom == value)
                    return;
                RaisePropertyChanged("ColorFrom", m_colorFrom, value);
                m_colorFrom = value;
                Invalidate();
            }
        }

        [CategoryRes("Farbersetzung")]
        [LTPropertyRes("Ersetzungsfarbe")]
        [Editor(typeof(ColorDropDownNoTransparencyEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(ColorRGBTypeConverter))]
        public Color ColorTo
        {
            get { return m_colorTo; }
            set
            {
                if (m_colorTo == value)
                    return;
                RaisePropertyChanged("ColorTo", m_colorTo, value);
                m_colorTo = value;
                Invalidate();
            }
        }

        public override void WriteXml(XmlWriter writer)
        {
            // Attributes are written before any child element, because XML needs them first.
            // ReadXml reads them in the same order.
            var h = new LTXmlWriterHelper(writer);

            h.WriteAttributeString("AllowAnisotropicScaling", AllowAnisotropicScaling);
            h.WriteAttributeString("ImageSrc", m_imageSrc);
            m_bSerializeImage = m_bSerializeImage || h.EmbedFiles;
            h.WriteAttributeString("EmbedImage", m_bSerializeImage);
            h.WriteAttributeString("LocationFixed", m_LocationFixed);
            h.WriteBaseClass(base.WriteXml);
            if (m_bSerializeImage)
            {
                h.Write("Img", m_img, true);
            }
            h.Write("ColorFrom",m_colorFrom);
            h.Write("ColorTo",m_colorTo);
        }

        public override void ReadXml(XmlReader reader)
        {
            var h = new LTXmlReaderHelper(reader);
            AllowAnisotropicScaling = h.GetAttribute("AllowAnisotropicScaling", AllowAnisotropicScaling);
            // These fields are set directly, so the file is not loaded yet and no events fire.
            // Missing attributes give EmbedImage true and LocationFixed false.
            m_imageSrc = h.GetAttribute("ImageSrc",m_imageSrc);
            m_bSerializeImage = h.GetAttribute("EmbedImage", true);
            m_LocationFixed = h.GetAttribute("LocationFixed",false);

            // A relative path throws in the Uri constructor and ends up with uri null, so it is
            // resolved like a file. An absolute non-file URI such as http is left as it is.
            var rp = (RelativePath)h.GetService(typeof (RelativePath));
            if (rp != null)
            {
                Uri uri = null;
                if (!String.IsNullOrEmpty(m_imageSrc))
                {
                    try
                    {
                        uri = new Uri(m_imageSrc);
                    }
                    catch
                    {}
                }
                if (uri == null || uri.IsFile)
                {
                    m_imageSrc = rp.ResolveFilename(m_imageSrc);
                }
            }
            // The colour callbacks write the fields directly, bypassing change events and repaint.
            h.ReadDelayed("ColorFrom", (Color c) => m_colorFrom = c);
            h.ReadDelayed("ColorTo", (Color c) => m_colorTo = c);

            h.ReadElements(base.ReadXml);

            if (m_bSerializeImage)
            {
                // The image currently held is passed as the default value for the read.
                Img = h.Read("Img",Img);
            }
            else
            {
                // The field is cleared first because the ImageSource setter returns early when the
                // value is unchanged. This forces the load from the source. A source that gives no
                // image adds a status warning under the caption.
                var src = m_imageSrc;
                m_imageSrc = null;
                ImageSource = src;
                if (!String.IsNullOrEmpty(ImageSource) && Img == null)
                {
                    h.AddStatusInfo(XmlStatusInfoType.Warning, Caption, String.Format(LocalRes.ErrImageNotFound, ImageSource));
                }
            }
        }

        /// <summary>
        /// Without an image the static icon is returned. Otherwise the whole image is stretched
        /// into a bitmap of the requested size with a gray frame. The frame is drawn one pixel
        /// short on each side so it stays inside the bitmap. The graphics object is disposed here
        /// and the bitmap is returned. On any failure both are disposed and null is returned.
        /// </summary>
        public IImage GetIcon(IconProviderArgs args)
        {
            if (m_img == null)
                return GetStaticIcon(args);
            IBitmap bmp = null;
            IGraphics gr = null;
            try
            {
                bmp = Control.DrawingFactory.CreateBitmap(args.Size.Width, args.Size.Height);
                gr = Control.DrawingFactory.CreateGraphics(bmp);
                var unit = GraphicsUnit.Pixel;
                var srcBounds = m_img.GetBounds(ref unit);
                gr.DrawImage(m_img, new RectangleF(0, 0, args.Size.Width, args.Size.Height), srcBounds, GraphicsUnit.Pixel);
                gr.DrawRectangle(Pens.Gray, new Rectangle(0, 0, args.Size.Width - 1, args.Size.Height - 1));
                gr.Dispose();
                return bmp;
            }
            catch
            {
                gr?.Dispose();
                (bmp as IDisposable)?.Dispose();
                return null;
            }
        }
        public static IImage GetStaticIcon(IconProviderArgs args)
        {
            return IconHelper.GeticonFromXamlDef(typeof (ImageElement).FullName, LocalRes.GrafikXaml, args.Size, args.BackColor);
        }

        /// <summary>
        /// The warning for a missing image comes before the base errors. Items are produced lazily
        /// as the caller enumerates.
        /// </summary>
        protected override IEnumerable<ErrorStateItem> InternalGetErrors()
        {
            if (m_img == null)
            {
                yield return new ErrorStateItem(this, ErrorSeverity.Warning, LocalRes.ErrImageNotAvailableTitle, LocalRes.ErrImageNotAvailable);
            }
            foreach (var item in base.InternalGetErrors())
            {
                yield return item;
            }
        }

        /// <summary>
        /// Only the reference is dropped. The image itself is not disposed here.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            m_img = null;
        }

        IHardcodedGraphicsOutput m_hcOutput;
        /// <summary>
        /// A separate valid flag lets a null factory result be cached as well, so images with no
        /// hardcoded form do not query the factory on every paint.
        /// </summary>
        bool m_bHcOutputValid;

        private IHardcodedGraphicsOutput GetHardcodedGraphicsOutput()
        {
            if (m_bHcOutputValid)
            {
                return m_hcOutput;
            }
            m_bHcOutputValid = true;
            m_hcOutput = HardcodedGraphicsOutputFactory.GetHardcodedGraphicsOutput(Img);
            return m_hcOutput;
        }
        private void InvalidateHardcodedGraphicsOutput()
        {
            m_hcOutput = null;
            m_bHcOutputValid = false;
        }
        private bool CanDrawHardcoded(ParallelogramF parOutput)
        {
            if (GetHardcodedGraphicsOutput() == null)
                return false;
            return parOutput.IsRectangle();
        }
        /// <summary>
        /// Draws at the size and centre of the target bounds with a ColorTo brush, which is
        /// disposed afterwards. ColorFrom plays no part on this path.
        /// </summary>
        private void DrawImageHardcoded(IGraphics g, ParallelogramF parOutput)
        {
            var hcOutput = GetHardcodedGraphicsOutput();
            if (hcOutput == null)
                return;
            var bounds = parOutput.Bounds;
            using (SolidBrush brush = new SolidBrush(ColorTo))
            {
                hcOutput.Draw(g, bounds.Size, bounds.GetCenter(), brush, null);
            }
        }
    }
}
