/*
 * Lets a designer paint and edit a SampleValueStyle, which holds either a TransparentImage or a
 * RectElementAppearance shape, by delegating to the TransparentImage editor registered with
 * TypeDescriptor. For painting, an image goes to that editor and a shape is drawn with
 * RectElementAppearanceTypeEditor. For editing, the style is converted to a TransparentImage and
 * passed to the image editor, and the result is converted back. A shape is turned into an image
 * whose file name is a fixed prefix plus the enum name, with a drawn metafile stored in
 * GlobalImageCache under that name. DefaultToSampleValueStyle recognises this prefix, so shapes
 * survive the round trip. An equality comparer built on the same conversion is installed on the
 * image editor so that it compares values as styles.
 */
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendBuilders;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Graphics.TransparentImage;
using TransparentImage = BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.Graphics.TransparentImage.HardcodedImages;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.UI
{
    public class SampleValueStyleTypeEditor : LTTypeEditor
    {
        /// <summary>
        /// Created on first use by GetTransparentImageEditor and reused afterwards; it stays null
        /// if no suitable editor is registered.
        /// </summary>
        private LTTypeEditor _transparentImageEditor = null;

        /// <summary>
        /// Reports false when no image editor is available, instead of throwing.
        /// </summary>
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return GetTransparentImageEditor()?.GetPaintValueSupported(context) ?? false;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            // Values of any other type are silently not painted.
            SampleValueStyle svs = e.Value as SampleValueStyle;
            if (svs == null)
            {
                return;
            }

            // An image takes precedence over the shape. When it is set, the shape path is never
            // used, even if the image editor cannot paint.
            if (svs.TransparentImage != null)
            {
                LTTypeEditor imageEditor = GetTransparentImageEditor();
                if (imageEditor != null)
                {
                    if (imageEditor.GetPaintValueSupported(e.Context))
                    {
                        imageEditor.PaintValue(new PaintValueEventArgs(e.Context, svs.TransparentImage, e.Graphics, e.Bounds));
                    }
                }
                return;
            }

            // Shapes are drawn with a zero-width pen in the context's fore colour and filled with
            // the form fill colour. Both are disposed once painting ends.
            var rectTypeEditor = new RectElementAppearanceTypeEditor();
            using (var pen = new BriveVik.Drawing.Pen(e.Context.ForeColor(), 0f))
            using (var fill = new SolidBrush(e.Context.FormFillColor()))
            {
                rectTypeEditor.Pen = pen;
                rectTypeEditor.Fill = fill;
                rectTypeEditor.PaintValue(new PaintValueEventArgs(e.Context, svs.RectElementAppearance, e.Graphics, e.Bounds));
            }
        }

        /// <summary>
        /// The editor is created only once, but the comparer is reassigned on every call. It is set
        /// only when the editor is one of the two types below; any other editor is returned
        /// unchanged.
        /// </summary>
        public LTTypeEditor GetTransparentImageEditor()
        {
            if (_transparentImageEditor == null)
            {
                _transparentImageEditor = CreateTransparentImageEditor();
            }

            TransparentImageEditor tie = _transparentImageEditor as TransparentImageEditor;
            if (tie != null)
            {
                // The comparer calls the virtual ToSampleValueStyle, so overrides in derived
                // editors also change how the image editor judges equality.
                tie.TransparentImageEqualityComparer = new TransparentImageEqualityComparer(ToSampleValueStyle);
            }

            TransparentImageFlexiEditor tfie = _transparentImageEditor as TransparentImageFlexiEditor;
            if (tfie != null)
            {
                tfie.TransparentImageEqualityComparer = new TransparentImageEqualityComparer(ToSampleValueStyle);
            }

            return _transparentImageEditor;
        }

        protected virtual LTTypeEditor CreateTransparentImageEditor()
        {
            // Yields null when no editor is registered for TransparentImage or when the registered
            // one is not an LTTypeEditor.
            return TypeDescriptor.GetEditor(typeof(TransparentImage.TransparentImage), typeof(LTTypeEditor)) as LTTypeEditor;
        }

        /// <summary>
        /// Returns null for values that are not SampleValueStyle or when no image editor exists. If
        /// the editor returns null or a different type, the default conversion turns that into a
        /// Rect style.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (!(value is SampleValueStyle))
            {
                return null;
            }

            TransparentImage.TransparentImage tiValue = ToTransparentImage((SampleValueStyle)value);

            LTTypeEditor timEditor = GetTransparentImageEditor();
            if (timEditor == null)
            {
                return null;
            }

            TransparentImage.TransparentImage res = timEditor.EditValue(context, provider, tiValue) as TransparentImage.TransparentImage;
            SampleValueStyle resSvs = ToSampleValueStyle(res);

            return resSvs;
        }

        public override bool IsDropDownResizable => GetTransparentImageEditor().IsDropDownResizable;

        public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            LTTypeEditor timEditor = GetTransparentImageEditor();
            // None means the designer offers no editing UI when no image editor is available.
            return timEditor?.GetEditStyle() ?? LTTypeEditorEditStyle.None;
        }

        protected virtual TransparentImage.TransparentImage ToTransparentImage(SampleValueStyle svs)
        {
            return DefaultToTransparentImage(svs);
        }

        /// <summary>This method is used to create dynamically TransparentImage instances from SampleValueStyle instances,
        /// if they are not provided.</summary>
        public static TransparentImage.TransparentImage DefaultToTransparentImage(SampleValueStyle svs)
        {
            // An explicit image is returned as is; only shape styles get a generated image.
            if (svs.TransparentImage != null)
            {
                return svs.TransparentImage;
            }

            var ti = new TransparentImage.TransparentImage();
            // Encodes the shape in the name. For example, Ellipse becomes
            // "RectElementAppearance_Ellipse", and DefaultToSampleValueStyle later parses that
            // name back to Ellipse.
            ti.FileName = "RectElementAppearance_" + svs.RectElementAppearance.ToString();
            ti.ColorizeMode = BriveVik.Common.Graphics.TransparentImage.ColorizeMode.PlainReplace;
            ti.EmbedPicture = true;

            // The metafile is drawn only when the cache has nothing under this name, so each shape
            // is rendered once and reused by later calls.
            var graphicsOutput = GlobalImageCache.GetImage(ti.FileName);
            if (graphicsOutput == null)
            {
                IMetafile mf = CreateMetafile(svs.RectElementAppearance, ti.TransparencyColor);
                GlobalImageCache.PutImage(ti.FileName, mf);
            }

            return ti;
        }

        /// <summary>
        /// Draws the shape into a 10 by 10 area of a new metafile, filled with the given
        /// transparency colour. A null context is passed because no designer context exists here.
        /// </summary>
        private static IMetafile CreateMetafile(RectElementAppearance ra, Color transparencyColor)
        {
            IMetafile res = BriveVik.Drawing.Factories.Instance.CreateMetafile();
            using (var g = res.CreateGraphics())
            {
                Rectangle bounds = new Rectangle(0, 0, 10, 10);
                var fi = new RectElementAppearanceTypeEditor();
                using (Brush b = fi.Fill = new SolidBrush(transparencyColor))
                {
                    fi.PaintValue(new PaintValueEventArgs(null, ra, g, bounds));
                }
            }

            return res;
        }

        protected virtual SampleValueStyle ToSampleValueStyle(TransparentImage.TransparentImage ti)
        {
            return DefaultToSampleValueStyle(ti);
        }

        /// <summary>
        /// This is the default method to convert a TransparentImage into a SampleValueStyle. Make sure
        /// to call this, if you have overridden the call in deriving classes (or use an own static method).
        /// </summary>
        public static SampleValueStyle DefaultToSampleValueStyle(TransparentImage.TransparentImage ti)
        {
            // A missing image falls back to the Rect shape.
            if (ti == null)
            {
                return new SampleValueStyle(RectElementAppearance.Rect);
            }

            string radialPrefix = "RectElementAppearance_";
            // Names produced by DefaultToTransparentImage are decoded back to their shape. If the
            // suffix is not a valid enum name, the method continues with the checks below.
            if (ti.FileName.StartsWith(radialPrefix))
            {
                string s = ti.FileName.Substring(radialPrefix.Length);
                RectElementAppearance ra;
                if (Enum.TryParse<RectElementAppearance>(s, out ra))
                {
                    return new SampleValueStyle(ra);
                }
            }

            // Known hardcoded outputs map to the matching shape, and the first type check that
            // matches wins. An image without a hardcoded output, or with an unrecognised one, is
            // kept as an image style.
            IHardcodedGraphicsOutput gnews = ti.GetAsHardcodedGraphicsOutput();
            if (gnews == null)
            {
                return new SampleValueStyle(ti);
            }

            if (gnews is BorderedEllipticalGraphicOutputs)
            {
                return new SampleValueStyle(RectElementAppearance.Ellipse);
            }
            if (gnews is BorderedCircularGraphicOutputs)
            {
                return new SampleValueStyle(RectElementAppearance.Circle);
            }
            if (gnews is BorderedRectangularGraphicOutputs)
            {
                return new SampleValueStyle(RectElementAppearance.Rect);
            }
            if (gnews is BorderedQuadraticGraphicOutputs)
            {
                return new SampleValueStyle(RectElementAppearance.Quadrat);
            }
            if (gnews is BorderedRoundedRectGraphicOutputs)
            {
                return new SampleValueStyle(RectElementAppearance.RoundedRect);
            }

            return new SampleValueStyle(ti);
        }

        /// <summary>
        /// Compares images by the styles they convert to. Two image styles compare their images, an
        /// image style never equals a shape style, and two shape styles compare their enum values.
        /// For example, a hardcoded circle image and one named "RectElementAppearance_Circle" both
        /// become Circle and so are equal.
        /// </summary>
        class TransparentImageEqualityComparer : IEqualityComparer<TransparentImage.TransparentImage>
        {
            public TransparentImageEqualityComparer(Func<TransparentImage.TransparentImage,SampleValueStyle> toSampleValueStyleFunc)
            {
                if(toSampleValueStyleFunc == null)
                {
                    throw new ArgumentNullException();
                }
                ToSampleValueStyleFunc = toSampleValueStyleFunc;
            }

            public Func<TransparentImage.TransparentImage,SampleValueStyle> ToSampleValueStyleFunc { get; private set; }

            public bool Equals(TransparentImage.TransparentImage x, TransparentImage.TransparentImage y)
            {
                var ti1 = ToSampleValueStyleFunc(x);
                var ti2 = ToSampleValueStyleFunc(y);

                if(ti1.TransparentImage != null && ti2.TransparentImage != null)
                {
                    return object.Equals(ti1.TransparentImage, ti2.TransparentImage);
                }
                else if((ti1.TransparentImage != null) ^ (ti2.TransparentImage != null))
                {
                    return false;
                }
                return ti1.RectElementAppearance == ti2.RectElementAppearance;
            }

            /// <summary>
            /// Hashes the same converted style as Equals, so values judged equal produce equal
            /// hashes.
            /// </summary>
            public int GetHashCode(TransparentImage.TransparentImage obj)
            {
                var ti = ToSampleValueStyleFunc(obj);

                if(ti.TransparentImage != null)
                {
                    return (ti.TransparentImage).GetHashCode();
                }

                return ti.RectElementAppearance.GetHashCode();
            }
        }
    }
}
