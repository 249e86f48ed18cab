/*
 * Paints a sample of a drawable object into a rectangle by one of three routes: a registered
 * ISamplePainterImplementation for the object's type, the object's type editor, or a plain fill
 * with the brush. The static registry maps types to implementations, is seeded in the static
 * constructor, and matches any registered base type or interface. PreferredWidthPerHeightArgs and
 * DrawSampleArgs wrap a painter. Implementations read its DrawableObject, Brush, Pen and WorldSize
 * through them, and the static ratio queries used for layout also go through them.
 */
using System;
using System.Collections.Generic;
using BriveVik.Drawing.Design;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.TransparentImage;
using Drawing = BriveVik.Drawing;
using BriveVik.Drawing;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.Controls
{
    public class SamplePainter
    {
        /// <summary>
        /// Read through Registry, which creates the dictionary on first use.
        /// </summary>
        private static Dictionary<Type, ISamplePainterImplementation> _implementations;

        static SamplePainter()
        {
            Registry.Add(typeof(TransparentImage), new TransparentImageSamplePainterImplementation());
            Registry.Add(typeof(Decoration.RectElementAppearance), new RectElementAppearanceSamplePainterImplementation());

            // The shared sample-text format is a modified copy of the generic typographic format:
            // near-aligned, vertically centred, kept on one line and not clipped.
            StringFormatSampleText = (Drawing.StringFormat)Drawing.StringFormat.GenericTypographic.Clone();
            StringFormatSampleText.Alignment = Drawing.StringAlignment.Near;
            StringFormatSampleText.LineAlignment = Drawing.StringAlignment.Center;
            StringFormatSampleText.FormatFlags |= Drawing.StringFormatFlags.FitBlackBox | Drawing.StringFormatFlags.NoWrap | Drawing.StringFormatFlags.NoClip;

        }



        public Drawing.Brush Brush { get; set; } = PredefinedBrushes.Transparent;
        public Drawing.Pen Pen { get; set; } = PredefinedPens.Transparent;

        /// <summary>
        /// DrawableObject can be null, then the sample is filled with Brush.
        /// </summary>
        public object DrawableObject { get; set; }

        /// <summary>
        /// The optional size in world coordinates of the sampled object. Some samples can ignore this.
        /// </summary>
        public Drawing.SizeF? WorldSize { get; set; }

        public LTTypeEditor LTTypeEditor { get; set; }

        /// <summary>
        /// If DrawableObject is set and LTTypeEditor is not set, it will be retrieved automatically.
        /// The default value of this property is false.
        /// </summary>
        public bool AutoRetrieveTypeEditor { get; set; }

        public static Drawing.StringFormat StringFormatSampleText { get; set; }

        public void Draw(Drawing.IGraphics g, Drawing.RectangleF frtBounds)
        {
            Drawing.Brush brush = this.Brush;
            // Brush can be set to null, and drawing then uses a transparent brush.
            if (brush == null)
                brush = PredefinedBrushes.Transparent;

            Drawing.SizeF worldSize = this.WorldSize ?? frtBounds.Size;

            if (DrawableObject == null)
            {
                // With no object, a rectangle is filled only when no WorldSize is set and Brush is
                // not null. For example, a null Brush or any WorldSize gives an ellipse filled
                // with the resolved brush.
                if (WorldSize == null && Brush != null)
                    g.FillRectangle(brush, frtBounds);
                else
                    g.FillEllipse(brush, frtBounds);
                return;
            }

            // A registered implementation takes precedence over any type editor.
            ISamplePainterImplementation drawingImplementation = GetImplementationFor(DrawableObject);
            if (drawingImplementation != null)
            {
                DrawSampleArgs drawSampleArgs = new DrawSampleArgs(this, g, frtBounds);
                drawingImplementation.Draw(drawSampleArgs);

                return;
            }

            LTTypeEditor tEditor = this.LTTypeEditor;
            // The type editor is looked up by the object's type only when none was supplied and
            // AutoRetrieveTypeEditor is true.
            if (tEditor == null && AutoRetrieveTypeEditor)
                tEditor = DrawableObject != null ? TypeEditorHelper.GetTypeEditor(DrawableObject.GetType()) : null;

            if (tEditor != null && tEditor.GetPaintValueSupported())
            {
                // The bounds are mapped to device coordinates and the transform is cleared, so the
                // editor paints in pixels into an integer Rectangle; the saved transform is
                // restored even if painting throws.
                Drawing.RectangleF frtBoundsTransformed = frtBounds.TransformRect(g.Transform);

                Drawing.IGraphicsStateEx state = Drawing.GraphicsStateHelper.SaveTransform(g);
                try
                {
                    g.ResetTransform();
                    tEditor.PaintValue(this.DrawableObject, g, new Drawing.Rectangle(frtBoundsTransformed));
                }
                finally
                {
                    Drawing.GraphicsStateHelper.RestoreTransform(g, state);

                }
            }
            else
            {
                // An object with neither an implementation nor a painting type editor is shown as
                // an ellipse filled with the brush.
                g.FillEllipse(brush, frtBounds);
            }

        }

        public float? GetPreferredWidthPerHeight()
        {
            // Without a registered implementation, including when DrawableObject is null, the
            // ratio is 1, which gives a square sample; an implementation may return null to signal
            // no preference.
            ISamplePainterImplementation drawingImplementation = GetImplementationFor(DrawableObject);
            if (drawingImplementation == null)
                return 1.0f;
            PreferredWidthPerHeightArgs drawPrefWhArgs = new PreferredWidthPerHeightArgs(this);
            return drawingImplementation.GetPreferredWidthPerHeight(drawPrefWhArgs);
        }

        public static float? GetPreferredHeightPerFontHeight(object drawableObject)
        {
            ISamplePainterImplementation drawingImplementation = GetImplementationFor(drawableObject);
            // The args wrap a painter rather than the bare object, so a temporary painter carries
            // it.
            SamplePainter dis = new SamplePainter { DrawableObject = drawableObject };

            // Unlike the width ratio, an unregistered type yields null here instead of a default.
            if (drawingImplementation == null)
                return null;
            return drawingImplementation.GetPreferredHeightPerFontHeight(new PreferredWidthPerHeightArgs(dis));
        }

        public static Dictionary<Type, ISamplePainterImplementation> Registry
        {
            get
            {
                if (_implementations == null)
                    _implementations = new Dictionary<Type, ISamplePainterImplementation>();
                return _implementations;
            }
        }

        public static ISamplePainterImplementation GetImplementationFor(Type drawableObjectType)
        {
            if (drawableObjectType == null)
                return null;

            // Keys are tried in dictionary enumeration order and the first assignable type wins,
            // so when registered types overlap, the result depends on that order.
            foreach (Type t in Registry.Keys)
            {
                if (t.IsAssignableFrom(drawableObjectType))
                    return Registry[t];
            }

            return null;
        }

        private static ISamplePainterImplementation GetImplementationFor(object drawableObject)
        {
            if (drawableObject == null)
                return null;
            return GetImplementationFor(drawableObject.GetType());
        }
    }

    public class PreferredWidthPerHeightArgs
    {
        public PreferredWidthPerHeightArgs(SamplePainter samplePainter)
        {
            // Both args types reject a null painter because all their values are read through it.
            if (samplePainter == null)
                throw new ArgumentNullException();

            this.SamplePainter = samplePainter;
        }

        public object Value => SamplePainter.DrawableObject;
        public SamplePainter SamplePainter { get; private set; }
    }

    public class DrawSampleArgs
    {
        public DrawSampleArgs(SamplePainter samplePainter, Drawing.IGraphics graphics, Drawing.RectangleF bounds)
        {
            if (samplePainter == null)
                throw new ArgumentNullException();

            if (graphics == null)
                throw new ArgumentNullException();

            this.SamplePainter = samplePainter;
            Graphics = graphics;
            Bounds = bounds;
        }

        public SamplePainter SamplePainter { get; private set; }
        public Drawing.IGraphics Graphics { get; private set; }
        public Drawing.RectangleF Bounds { get; private set; }

        public object Value => SamplePainter.DrawableObject;
        /// <summary>
        /// Size is the painter's WorldSize or, when that is null, the size of the drawing bounds.
        /// </summary>
        public Drawing.SizeF Size => SamplePainter.WorldSize ?? Bounds.Size;

        public Drawing.Brush Brush => SamplePainter.Brush;
        public Drawing.Pen Pen => SamplePainter.Pen;
    }

}
