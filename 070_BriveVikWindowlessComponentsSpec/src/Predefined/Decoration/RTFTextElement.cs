/*
 * Displays RTF markup as a windowless component, keeps its height fitted to the rendered text,
 * serializes it to XML and offers it as read-only clipboard data. Setting RTFText raises a change
 * event, runs AdaptLocation and invalidates. GetCorrectedLocation measures the text at the
 * control's DPI and, in AdaptSize mode, derives a new height from the measured ratio. Drawing
 * scales the graphics by GetRTFToOutputScale and maps a zero-origin device rectangle onto
 * Location. The text is then rendered into a keyed bitmap, directly into WinForms graphics, or
 * into a temporary EMF metafile, depending on the target.
 */
namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows.Forms;
    using System.Xml;
    using BriveVik.Common;
    using BriveVik.Common.ComponentModel;
    using BriveVik.Common.Controls.TypeEditors;
    using BriveVik.Common.Graphics;
    using BriveVik.Common.Interfaces.ControlBehaviour;
    using BriveVik.Common.Logging;
    using BriveVik.Common.PropertyGrid;
    using BriveVik.Common.TypeConverter;
    using BriveVik.Common.Winforms.TypeConverters;
    using BriveVik.Common.Xml;
    using BriveVik.Drawing;
    using BriveVik.Drawing.Design;
    using BriveVik.Drawing.Drawing2D;
    using BriveVik.Drawing.Imaging;
    using BriveVik.Drawing.Winforms;
    using BriveVik.GDI.Rtf;
    using BriveVik.WindowlessComponents.Special.Mouse.Selektion;
    using BriveVik.WindowlessComponents.Special.Properties;
    using BriveVik.WindowlessComponents.Special.Special;
    using SizeMode = BriveVik.Common.Interfaces.ControlBehaviour.SizeMode;
    using SelektionSizeMode = BriveVik.WindowlessComponents.Special.Mouse.Selektion.SizeMode;
    using GraphicsStateHelper = BriveVik.Drawing.GraphicsStateHelper;
    using static System.Drawing.GraphicsExtensions;
    using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;
    using Resources = BriveVik.WindowlessComponents.Special.Properties.Resources;
    using TraceHelper = BriveVik.Common.Logging.TraceHelper;
    using RTFTextReadOnlyConverter = BriveVik.Common.TypeConverter.RTFTextReadOnlyConverter;

    /// <summary>
    ///   Base class for a component that displays a RTF text
    /// </summary>
    [Special.Cursor(typeof(TextElement), "Resources.CText.cur")]
    [DebuggerDisplay("RTFTextElement RTFText=\"{RTFText}\"", Name = "Inhalt")]
    [DefaultResourceClass(typeof(Resources))]
    [DisableSizeModes(SelektionSizeMode.LeftTop | SelektionSizeMode.MiddleTop | SelektionSizeMode.RightTop
                      | SelektionSizeMode.LeftBottom | SelektionSizeMode.MiddleBottom | SelektionSizeMode.RightBottom)]
    public class RTFTextElement :
        WindowlessComponent,
        IDataObject,
        IIconProvider
    {
        /// <summary>
        ///   Default text
        /// </summary>
        public const string DefaultText =
            @"{\rtf1\ansi\ansicpg1252\deff0\deflang1031{\fonttbl{\f0\fswiss\fcharset0 Arial;}}\viewkind4\uc1\pard\f0\fs20 [Text]\par}";

        /// <summary>
        /// Key colour for the alpha-capable bitmap path: the bitmap is cleared to this gray, and
        /// every pixel of exactly this colour is remapped to transparent, including any text pixels
        /// that happen to match it.
        /// </summary>
        private static Color ColorTransparentBkg = Color.FromArgb(212, 211, 211);

        static RTFTextElement()
        {
            // A static constructor runs once per type, so the descriptor provider is registered a
            // single time before the first instance or static member is used.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(RTFTextElement));
        }

        #region Ctor

        public RTFTextElement()
        {
            // The caption field is set directly, but RTFText goes through its setter, so the
            // change event, AdaptLocation and invalidation already run during construction.
            m_caption = Resources.Rtftext_Objekt_Typbezeichnung;
            RTFText = DefaultText;
            UpdateLocationTolerance = 0.005f;
        }

        #endregion

        /// <summary>
        /// Left empty and does not call base, so no custom signature scaling controller is created
        /// for this element.
        /// </summary>
        protected override void CreateCustomSignatureScalingController()
        {
        }

        protected override string GetObjectDescription()
        {
            return Resources.Rtftext_Objekt_Typbezeichnung;
        }

        protected override string GetObjectEditHints()
        {
            return Resources.Rtftext_Objekt_Hint;
        }

        /// <summary>
        ///   Gets the size mode.
        /// </summary>
        /// <value>The RTF size modes - not rotatable.</value>
        public override SizeMode SizeMode
        {
            // Fixed regardless of state; together with the class attribute that disables the top
            // and bottom handles, this limits how the element can be resized.
            get { return SizeMode.RTFSizeModes; }
        }

        /// <summary>
        /// AdaptSize lets GetCorrectedLocation recompute the height from the text; Cut returns the
        /// location unchanged, so text may overflow or leave empty space.
        /// </summary>
        public enum ResizeBehaviours
        {
            AdaptSize,
            Cut
        }

        /// <summary>
        /// Pairs each enum value with a localized display string by position, so both arrays must
        /// stay in the same order.
        /// </summary>
        public class ResizeBehaviourTypeConverter
            : KlartextTypeConverter
        {
            public ResizeBehaviourTypeConverter()
                : base(
                    new object[] { ResizeBehaviours.AdaptSize, ResizeBehaviours.Cut },
                    new[] { Resources.HoeheAnpassen, Resources.GroesseFreiAenderbar })
            {
            }
        }

        /// <summary>
        ///   Gets or sets behaviour when resizing.
        /// </summary>
        /// <value>The RTF resize behaviour.</value>
        [TypeConverter(typeof(ResizeBehaviourTypeConverter))]
        public ResizeBehaviours ResizeBehaviour
        {
            get { return m_resizeBehaviour; }
            set { m_resizeBehaviour = value; }
        }

        private ResizeBehaviours m_resizeBehaviour = ResizeBehaviours.AdaptSize;

        /// <summary>
        /// Reentrancy guard for OnResize: a resize triggered from inside AdaptLocation sees the
        /// flag set and skips AdaptLocation, so the adjustment cannot recurse.
        /// </summary>
        protected bool m_bInResize = false;

        protected override void OnResize(ParallelogramF sizeOld, ParallelogramF sizeNew)
        {
            base.OnResize(sizeOld, sizeNew);

            if (m_bInResize == false)
            {
                m_bInResize = true;

                try
                {
                    AdaptLocation();
                }
                finally
                {
                    // Reset in finally so that an exception in AdaptLocation does not leave later
                    // resizes permanently blocked.
                    m_bInResize = false;
                }
            }
        }

        /// <summary>
        ///   Gets the corrected location.
        /// </summary>
        /// <param name="par">The par.</param>
        /// <returns>The corrected location.</returns>
        public override ParallelogramF GetCorrectedLocation(ParallelogramF par)
        {
            // Uses GetDisplayRTFText rather than RTFText, so subclasses that substitute the
            // displayed text are measured with what they actually draw.
            return GetCorrectedLocation(par, GetDisplayRTFText());
        }

        /// <summary>
        /// Returns par unchanged when there is no control, no measurement target, or the behaviour
        /// is Cut; otherwise only the height of a clone changes. Example: at 96 dpi, a width of 5
        /// cm gives 5 / 2.54 * 96 = 188 px. If MeasureHeight returns 376, the height becomes Width
        /// * 376 / 188, which is twice the width in coordinate units. A non-positive measured
        /// height leaves the clone as it was.
        /// </summary>
        public ParallelogramF GetCorrectedLocation(ParallelogramF par, string rtfText)
        {
            if ((Control == null) || (Control.MeasurementTarget == null))
            {
                return par;
            }
            else
            {
                if (ResizeBehaviour == ResizeBehaviours.Cut)
                {
                    return par;
                }
                else
                {
                    // Graphics are created only for their DpiX/DpiY and are disposed in finally,
                    // even if measurement throws.
                    var g = Control.CreateGraphics();
                    ParallelogramF corrected = (ParallelogramF)par.Clone();
                    try
                    {
                        //calc scale for measurement - RTF is always output at WYSIWYG scale
                        ParallelogramF measure_par = par.Scale(this.GetCmPerCoord());
                        Rectangle measure_rect = new Rectangle(
                            0, 0,
                            (int)(measure_par.Width / 2.54 * g.DpiX),
                            (int)(measure_par.Height / 2.54 * g.DpiY));

                        int min_height = RTFRenderer.MeasureHeight(g.ToGDI(), rtfText, measure_rect.Width);
                        if ((min_height > 0))
                        {
                            corrected.Height = (float)(corrected.Width * min_height / (double)measure_rect.Width);
                        }
                    }
                    finally
                    {
                        g.Dispose();
                    }
                    return corrected;
                }
            }
        }

        [LTPropertyRes("Wortlaut")]
        [Editor(
            typeof(RTFTextEditor),
            typeof(LTTypeEditor))]
        [TypeConverter(typeof(RTFTextReadOnlyConverter))]
        public virtual string RTFText
        {
            get
            {
                return m_text;
            }

            set
            {
                if (Equals(m_text, value))
                {
                    return;
                }

                // The event is raised before the assignment, so the RTFText getter still yields
                // the old value; object.Equals above returns early on identical strings or two
                // nulls, so no event fires then.
                RaisePropertyChanged("RTFText", RTFText, value);
                m_text = value;
                Invalidate();
                AdaptLocation();
                Invalidate();
            }
        }

        /// <summary>
        /// Protected and written directly by ReadXml, which therefore bypasses the change event and
        /// AdaptLocation.
        /// </summary>
        protected string m_text;

        /// <summary>
        ///   Gets the RTF text that is displayed.
        /// </summary>
        /// <returns>The RTF text to display.</returns>
        protected virtual string GetDisplayRTFText()
        {
            // Default display text is the stored markup; both measurement and drawing read it
            // through this hook.
            return RTFText;
        }

        /// <summary>
        ///   Gets the transform form measuerment target(including through measurement
        ///   target).
        /// </summary>
        /// <param name="g">The Graphics object for measurement.</param>
        /// <returns>The new transform.</returns>
        private Matrix GetMeasurementTargetTransform(IGraphics g)
        {
            // Composes three matrices: the measurement target's CompositeTransform is applied
            // first (prepended), then the current graphics transform, then this element's inverse
            // composite (appended). The cast requires MeasurementTarget to be a
            // WindowlessComponent.
            Matrix measurement_target_transform = g.Transform;
            measurement_target_transform.Multiply(
                InverseCompositeTransform,
                MatrixOrder.Append);
            measurement_target_transform.Multiply(
                ((WindowlessComponent)Control.MeasurementTarget).CompositeTransform,
                MatrixOrder.Prepend);
            return measurement_target_transform;
        }

        private float GetVirtualMeasurementUnitsToDeviceMeasurementUnits(IGraphics g)
        {
            // 2.54 / DpiX is centimetres per device pixel, multiplied by Elements[0] (the X scale;
            // rotation and shear are ignored). Example: at 96 dpi, 0.02646 * 37.8 is about 1,
            // meaning no extra scaling.
            float best_scale = 2.54f / g.DpiX;
            best_scale *= GetMeasurementTargetTransform(g).Elements[0];
            return best_scale;
        }

        /// <summary>
        /// Both axes get the value derived from the X scale, so the RTF is scaled uniformly; the
        /// helper is evaluated twice.
        /// </summary>
        public ScaleXY GetRTFToOutputScale(IGraphics g)
        {
            return new ScaleXY()
            {
                ScaleY = GetVirtualMeasurementUnitsToDeviceMeasurementUnits(g),

                //sample :	RTFTextElement with rtfText() e.g. 3x3cm
                //   transform: Location.Upper.Length = 1 = 3cm => 1 returned here -> no scaling for 3x3cm element
                ScaleX = GetVirtualMeasurementUnitsToDeviceMeasurementUnits(g)
            };
        }
        /// <summary>
        /// An empty hook: the ScaleXY passed by ref comes back unchanged. Both callers invoke it
        /// right after GetRTFToOutputScale.
        /// </summary>
        public void CorrectScaleForNonregularDrawCall(IGraphics g, ref ScaleXY s)
        {
        }

        /// <summary>
        /// Measures in scaled device units, then maps the height back through the inverse of the
        /// original transform. Example: a device width of 400 with scale 2 is measured at 200; a
        /// measured height of 150 becomes 300 device units before the inverse mapping. The
        /// transform is restored in finally.
        /// </summary>
        private float GetHeight(IGraphics g)
        {
            // Save transform
            IGraphicsStateEx g_state = GraphicsStateHelper.SaveTransform(g);
            float height = 0;
            try
            {
                Matrix original_to_device_transform = g.Transform.Inverted();

                //  calc scale for final draw call - returns here device units!
                var  par = Location.Transform(g.Transform);
                Rectangle rect = par.Bounds.Ceiling();
                rect.X = rect.Y = 0;


                ScaleXY scale = GetRTFToOutputScale(g);
                CorrectScaleForNonregularDrawCall(g, ref scale);
                g.ScaleTransform(scale.ScaleX, scale.ScaleY);

                string tx = GetDisplayRTFText();
                int min_height = (int)(RTFRenderer.MeasureHeight(g.ToGDI(), tx, (int)(rect.Width / scale.ScaleX)) * scale.ScaleY);

                height = original_to_device_transform.TransformSize(min_height);
            }
            finally
            {
                GraphicsStateHelper.RestoreTransform(g, g_state);
            }

            return height;
        }

        /// <summary>
        /// Reported as false; the metafile branch below sets its own clip rectangle instead.
        /// </summary>
        protected override bool ClipAtLocation
        {
            get { return false; }
        }

        protected override void internalDrawContent(PaintArgs e)
        {
            // The base content is drawn first, so the RTF text is painted over it.
            base.internalDrawContent(e);
            // The transform is saved here and restored in finally, which runs after the early
            // return and after a caught exception alike.
            IGraphicsStateEx g_state = GraphicsStateHelper.SaveTransform(e.Graphics);
            try
            {
                // Bounds of Location in device space, rounded up and moved to the origin, so rect
                // carries only the output size in pixels.
                ParallelogramF par = Location.Transform(e.Graphics.Transform);
                Rectangle rect = par.Bounds.Ceiling();
                rect.X = rect.Y = 0;

                ScaleXY scale = GetRTFToOutputScale(e.Graphics);
                CorrectScaleForNonregularDrawCall(e.Graphics, ref scale);

                // Wegen Scale: erst noch transformation aufbauen, damit Skalierung nicht für
                //              Transformationen herangezogen wird
                Matrix new_transform = new ParallelogramF(rect).GetTransformation(Location);
                // Both operations are prepended, so points are first scaled, then mapped from the
                // zero-origin rect onto Location. The rect is divided by the scale so the scaled
                // drawing still fills the same device area. Example: 300x100 at scale 1.5 becomes
                // 200x66.
                e.Graphics.MultiplyTransform(new_transform, MatrixOrder.Prepend);
                e.Graphics.ScaleTransform(scale.ScaleX, scale.ScaleY, MatrixOrder.Prepend);
                rect.Width = (int)(rect.Width / scale.ScaleX);
                rect.Height = (int)(rect.Height / scale.ScaleY);

                string tx = GetDisplayRTFText();

                var wf = e.Graphics as WFGraphics;
                // Alpha-capable GDI+ targets take a bitmap path, because Format32bppRgb has no
                // alpha: an opaque solid fill is used as the background, and any other fill gets
                // the key gray plus a remap to transparent.
                if (wf != null && wf.GdiplusGraphics.HasAlphaChannel())
                {
                    // Nötige Bilddurchsichtigkeit extrahieren
                    BitmapDrawing bd = new BitmapDrawing();
                    bd.BitmapFormat = PixelFormat.Format32bppRgb;
                    Color trans_color = Color.Transparent;
                    SolidBrush random_sb = Fill as SolidBrush;

                    IGraphics g = bd.Begin(e.Graphics, rect);
                    {

                        if ((random_sb != null) && (random_sb.Color.A == 255))
                        {
                            g.Clear(random_sb.Color);
                        }
                        else
                        {
                            g.Clear(ColorTransparentBkg);
                            bd.BitmapPaintAttributes = GetTransparentColorAttributes(ColorTransparentBkg);
                        }
                    }
                    // Rendering goes into the bitmap's graphics; bd.End completes the bitmap
                    // drawing begun on e.Graphics.
                    RTFRenderer.Render(g.ToGDI(), tx, rect.ToGDI());

                    bd.End();
                }
                else if (wf != null)
                {
                    // A WinForms target without an alpha channel is rendered straight into its
                    // GDI+ graphics.
                    RTFRenderer.Render(wf.GdiplusGraphics, tx, rect.ToGDI());
                }
                else
                {
                    // Other graphics implementations receive an EMF metafile. The 10x10 bitmap
                    // only provides the reference graphics needed to create it and is disposed
                    // right after.
                    IMetafile mf = null;

                    using (IBitmap bmp = WinformsFactory.Default.CreateBitmap(10, 10))
                    {
                        // Erzeuge temporäres Metafile
                        using (IGraphics tmp_g = bmp.CreateGraphics())
                        {
                            mf = WinformsFactory.Default.CreateMetafile(
                                tmp_g,
                                EmfType.EmfOnly,
                                "Temporäres Metafile für RTF-Rendering");
                        }
                    }

                    using (IGraphics tmp_g = mf.CreateGraphics())
                    {
                        Rectangle b = new Rectangle(Point.Empty, rect.Size);
                        // The clip keeps the recorded output inside the zero-origin output
                        // rectangle.
                        tmp_g.IntersectClip(b);
                        RTFRenderer.Render(tmp_g.ToGDI(), tx, b.ToGDI());
                    }

                    e.Graphics.DrawImage(mf, rect.Location);
                    IDisposable mf_disposable = mf as IDisposable;
                    // The metafile is disposed only if it implements IDisposable, after it has
                    // been drawn.
                    if (mf_disposable != null) mf_disposable.Dispose();
                }

                return;
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so one failing element does not abort painting
                // of the others; the transform is still restored.
                TraceHelper.TraceError(ex, true);
            }
            finally
            {
                GraphicsStateHelper.RestoreTransform(e.Graphics, g_state);
            }
        }

        /// <summary>
        /// Returns attributes with a single remap entry that turns the given colour into
        /// Color.Transparent when the bitmap is painted.
        /// </summary>
        private static ImageAttributes GetTransparentColorAttributes(Color cChangeToTransparent)
        {
            ImageAttributes new_attr = new ImageAttributes();
            ColorMap color_map = new ColorMap();
            color_map.OldColor = cChangeToTransparent;
            color_map.NewColor = Color.Transparent;
            ColorMap[] remap = { color_map };
            new_attr.SetRemapTable(remap);
            return new_attr;
        }

        /// <summary>Writes the element's xml.</summary>
        /// <param name="writer">The target to be written to.</param>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper xml = new LTXmlWriterHelper(writer);

            // The raw RTF markup and the resize behaviour are written as attributes before the
            // base class content; ReadXml reads them in the same order.
            xml.WriteAttributeString("Text", this.m_text);
            xml.WriteEnumValue("ResizeBehaviour", this.ResizeBehaviour);

            xml.WriteBaseClass(base.WriteXml);
        }

        /// <summary>
        ///   Reads the element's xml and initializes this instance.
        /// </summary>
        /// <param name="reader">An XmlReader instance used to parse the xml.</param>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper xml = new LTXmlReaderHelper(reader);

            // Fields are assigned directly, so loading raises no change event and does not adapt
            // the location.
            this.m_text = xml.GetAttribute("Text");
            this.m_resizeBehaviour = xml.GetEnumValue<ResizeBehaviours>("ResizeBehaviour");

            xml.ReadElements(base.ReadXml);
        }

        /// <summary>
        ///   Gibt die Beschriftung dieser Instanz zurück.
        /// </summary>
        /// <returns>Stringrep für Debug- und Logzwecke.</returns>
        public override string ToString()
        {
            // Caption is the value set from the type-name resource in the constructor, unless it
            // is changed elsewhere.
            return Caption;
        }

        #region IDataObject Members
        object IDataObject.GetData(Type format)
        {
            // A request for string data returns the RTF markup itself; all other types go to
            // DataObjectHelper.
            if (format == typeof(string))
                return m_text;
            return DataObjectHelper.GetData(this, format);
        }

        object IDataObject.GetData(string format)
        {
            // Both Text and Rtf return the same RTF markup, so plain-text consumers receive the
            // markup with its control words.
            if (format == DataFormats.Text)
                return m_text;
            if (format == DataFormats.Rtf)
                return m_text;
            return DataObjectHelper.GetData(this, format);
        }

        object IDataObject.GetData(string format, bool autoConvert)
        {
            // autoConvert is ignored; the request is forwarded to the single-argument overload.
            return ((IDataObject)this).GetData(format);
        }

        bool IDataObject.GetDataPresent(Type format)
        {
            // String data is always reported as present, matching GetData(Type), which always
            // returns m_text for it.
            if (format == typeof(string))
                return true;
            return DataObjectHelper.GetDataPresent(this, format);
        }

        bool IDataObject.GetDataPresent(string format)
        {
            if (format == DataFormats.Text)
                return true;
            if (format == DataFormats.Rtf)
                return true;
            return DataObjectHelper.GetDataPresent(this, format);
        }

        bool IDataObject.GetDataPresent(string format, bool autoConvert)
        {
            return ((IDataObject)this).GetDataPresent(format);
        }

        string[] IDataObject.GetFormats()
        {
            List<string> fmts = new List<string>();
            // Text is listed first, followed by whatever formats DataObjectHelper reports.
            fmts.Add(DataFormats.Text);
            fmts.AddRange(DataObjectHelper.GetFormats(this));
            return fmts.ToArray();
        }

        string[] IDataObject.GetFormats(bool autoConvert)
        {
            // autoConvert is ignored here as well.
            return ((IDataObject)this).GetFormats();
        }

        void IDataObject.SetData(object data)
        {
            // The element is a read-only data source: every SetData overload throws.
            throw new Exception("The method or operation is not implemented.");
        }

        void IDataObject.SetData(Type format, object data)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        void IDataObject.SetData(string format, object data)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        void IDataObject.SetData(string format, bool autoConvert, object data)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion

        #region IIconProvider Members
        IImage IIconProvider.GetIcon(IconProviderArgs args)
        {
            // Delegates to the static method, so an icon can also be obtained without an instance.
            return GetStaticIcon(args);
        }

        public static IImage GetStaticIcon(IconProviderArgs args)
        {
            // The icon is built from the XAML resource, keyed by the full type name, at the
            // requested size and background colour.
            return IconHelper.GeticonFromXamlDef(typeof(RTFTextElement).FullName, Resources.RTFTextXaml, args.Size, args.BackColor);
        }
        #endregion

        /// <summary>
        /// DefaultValue is only metadata: default(ScaleXY) still holds 0 for both fields, which is
        /// why GetRTFToOutputScale sets both explicitly.
        /// </summary>
        public struct ScaleXY
        {
            [DefaultValue(1f)]
            public float ScaleX;
            [DefaultValue(1f)]
            public float ScaleY;
        }
    }
}
