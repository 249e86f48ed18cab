/*
 * Draws a legend sample swatch as a windowless component that cannot be moved and sizes itself
 * automatically. Its DrawableObject, Brush, Border and Extent are handed to a new SamplePainter
 * for each draw and each size measurement. In GetCorrectedLocation, the painter's preferred
 * width-to-height ratio and the Extent decide the box size. Resizes and layout passes call
 * AdaptLocation to re-apply that size, and the extent and UseParentFontSize are stored as XML
 * attributes.
 */
using System;
using BriveVik.Drawing.Design;
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using Drawing = BriveVik.Drawing;
using LtDrawControls = BriveVik.Common.Controls.PropertyEditors;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.Controls
{
    public class LegendSampleElement : WindowlessComponent, ISubordinateComponent
    {
        private object m_drawableObject;
        private LTTypeEditor m_tDrawableObjectEditor;
        private Drawing.SizeF m_extent;
        private Drawing.SizeF m_preferredSize;
        private bool m_bInResize;

        /// <summary>
        /// Sets the minimum drawable size and registers the type with the property-spec description
        /// provider once, before first use.
        /// </summary>
        static LegendSampleElement()
        {
            s_minDrawPixSize = 0.001f;
            LtPropertySpecTypeDescriptionProvider.Register(typeof(LegendSampleElement));
        }

        private Drawing.Brush m_farbe = PredefinedBrushes.Transparent;

        public LegendSampleElement()
        {
            Caption = "Farbmusterfeld";
        }
        protected override bool ClipAtLocation
        {
            get { return false; }
        }

        public override SizeMode SizeMode
        {
            get { return SizeMode.AutoSizeMinimum; }
        }

        public bool UseParentFontSize { get; set; }

        public object DrawableObject
        {
            get { return m_drawableObject; }
            set
            {
                m_drawableObject = value;
                // The type editor is looked up once here and cached, because CreateSamplePainter
                // turns off the painter's own automatic lookup.
                m_tDrawableObjectEditor = value != null ? TypeEditorHelper.GetTypeEditor(value.GetType()) : null;
            }
        }

        public Drawing.Brush Brush
        {
            get { return m_farbe; }
            set
            {
                // A null brush is rejected, and the field starts as a transparent brush, so Brush
                // is never null.
                if (value == null)
                    throw new ArgumentNullException();
                m_farbe = value;
            }
        }

        public override MoveMode MoveMode
        {
            get { return MoveMode.Disabled; }
        }

        public Drawing.SizeF Extent
        {
            get { return m_extent; }
            set
            {
                m_extent = value;
                Invalidate();
            }
        }

        public Drawing.SizeF PreferredSize
        {
            get { return m_preferredSize; }
            set
            {
                m_preferredSize = value;
                Invalidate();
            }
        }


        protected override void OnResize(Drawing.Drawing2D.ParallelogramF sizeOld, Drawing.Drawing2D.ParallelogramF sizeNew)
        {
            base.OnResize(sizeOld, sizeNew);

            // If AdaptLocation resizes the element, OnResize is re-entered; the flag makes that
            // nested call return right after the base handling.
            if (m_bInResize)
                return;
            m_bInResize = true;
            AdaptLocation();
            m_bInResize = false;
        }

        public override Drawing.Drawing2D.ParallelogramF GetCorrectedLocation(Drawing.Drawing2D.ParallelogramF par)
        {
            if (Control == null || Control.MeasurementTarget == null)
                return base.GetCorrectedLocation(par);

            Drawing.Drawing2D.ParallelogramF newPar = (Drawing.Drawing2D.ParallelogramF)par.Clone();
            Drawing.PointF pivot = newPar.Pivot;

            // Example: an Extent of 10 x 20 is above the 0.01 floor and is enlarged by 5 percent
            // to 10.5 x 21.
            Drawing.SizeF boxSize = m_extent;
            boxSize.Width = Math.Max(boxSize.Width, 0.01f);
            boxSize.Height = Math.Max(boxSize.Height, 0.01f);
            boxSize.Width *= 1.05f;
            boxSize.Height *= 1.05f;

            // Continuing the example, a ratio of 2 gives a width of 42. Without a registered
            // implementation the painter returns 1, which gives 21. Only a null ratio falls back
            // to PreferredSize.Width.
            float? preferredWidthPerHeight = CreateSamplePainter().GetPreferredWidthPerHeight();
            if (preferredWidthPerHeight != null)
                boxSize.Width = boxSize.Height * preferredWidthPerHeight.Value;
            else
                boxSize.Width = PreferredSize.Width;


            newPar.Width = boxSize.Width;
            newPar.Height = boxSize.Height;
            // Width and height change around the original pivot, which is set back explicitly.
            newPar.Pivot = pivot;
            return newPar;
        }

        protected override bool OnPerformLayout()
        {
            bool performLayoutBase = base.OnPerformLayout();

            SuspendChangedEvent();
            try
            {
                // The location is copied first so that layout reports a change whenever
                // AdaptLocation moved or resized the element, even if the base pass reported none;
                // changed events are held until the finally block.
                Drawing.Drawing2D.ParallelogramF loc = this.Location.CloneTyped();
                AdaptLocation();

                bool b = !loc.Equals(this.Location);
                performLayoutBase = performLayoutBase || b;
            }
            finally
            {
                ResumeChangedEvent();
            }
            return performLayoutBase;
        }

        /// <summary>
        /// A new painter is built on each call. AutoRetrieveTypeEditor is false because the editor
        /// cached by DrawableObject is passed in, so a type without an editor stays without one.
        /// </summary>
        private SamplePainter CreateSamplePainter()
        {
            SamplePainter drawImplementations = new SamplePainter();
            drawImplementations.DrawableObject = m_drawableObject;
            drawImplementations.Brush = this.Brush;
            drawImplementations.Pen = this.Border;
            drawImplementations.WorldSize = new Drawing.SizeF?(Extent);
            drawImplementations.LTTypeEditor = m_tDrawableObjectEditor;
            drawImplementations.AutoRetrieveTypeEditor = false;
            return drawImplementations;
        }

        protected override void internalDrawBorder(PaintArgs e)
        {
            // No separate border is drawn; Border reaches the sample as the painter's Pen instead.
            return;
        }

        static float s_minDrawPixSize;

        protected override void internalDrawContent(PaintArgs e)
        {
            Drawing.SizeF displaySize = this.m_extent;

            // Example: an extent that maps to 0.0005 device units in either direction is below the
            // 0.001 threshold, and nothing is drawn.
            Drawing.SizeF displaySizeTransformed = Drawing.SizeFExtensions.TransformSize(displaySize, e.Graphics.Transform);
            // Width and height are both tested after the graphics transform.
            if (displaySizeTransformed.Width < s_minDrawPixSize || displaySizeTransformed.Height < s_minDrawPixSize)
                return;

            Drawing.Drawing2D.ParallelogramF pr = (Drawing.Drawing2D.ParallelogramF)this.Location.Clone();
            pr.Width = displaySize.Width;
            pr.Height = displaySize.Height;

            Drawing.Drawing2D.ParallelogramF prCur = pr.Transform(this.CompositeTransform);
            // The sample is painted into the element's location bounds, and Extent goes to the
            // painter as its WorldSize.
            CreateSamplePainter().Draw(e.Graphics, Location.Bounds);
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper xml = new LTXmlWriterHelper(writer);
            xml.WriteAttributeString("cx", m_extent.Width);
            xml.WriteAttributeString("cy", m_extent.Height);
            xml.WriteAttributeString("UseParentFontSize", UseParentFontSize);
            xml.WriteBaseClass(base.WriteXml);
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper xml = new LTXmlReaderHelper(reader);
            // A missing cx or cy attribute keeps the current extent, while a missing
            // UseParentFontSize becomes false. These attributes are read before base.ReadXml
            // processes the child elements.
            this.m_extent.Width = xml.GetAttribute("cx", m_extent.Width);
            this.m_extent.Height = xml.GetAttribute("cy", m_extent.Height);
            UseParentFontSize = xml.GetAttribute("UseParentFontSize", false);
            xml.ReadElements(base.ReadXml);
        }
    }
}
