/*
 * Adds legend sample painters for line styles, sizeless fonts and SampleText objects to the shared
 * SamplePainter registry. Each painter reports its preferred proportions and draws its sample into
 * the bounds and brush it is given. The font and SampleText painters share sizing and drawing and
 * differ only in where they get the text and font.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.Controls;

using LTImage = BriveVik.Common.Graphics.TransparentImage.TransparentImage;

namespace BriveVik.Maps.Analysis.LegendComponents.Internal {
    public static class SamplePainterImplementations {
        public static void Register() {
            // Image and RectElementAppearance painters are expected to be registered already, so
            // Register must run after that registration. Each add is guarded because
            // Dictionary.Add throws on a duplicate key; repeated calls therefore neither fail nor
            // replace existing painters.
            Dictionary<Type, ISamplePainterImplementation> Items = SamplePainter.Registry;
            TraceHelper.Assert(Items.ContainsKey(typeof(LTImage)));
            TraceHelper.Assert(Items.ContainsKey(typeof(RectElementAppearance)));
            if (!Items.ContainsKey(typeof(Common.EditableLineStyle)))
                Items.Add(typeof(Common.EditableLineStyle), new EditableLineStyleSamplePainterImplementation());
            if (!Items.ContainsKey(typeof(Common.SizelessFont)))
                Items.Add(typeof(Common.SizelessFont), new SizelessFontSamplePainterImplementation());
            if (!Items.ContainsKey(typeof(SampleText)))
                Items.Add(typeof(SampleText), new SampleTextSamplePainterImplementation());
        }
    }

    class EditableLineStyleSamplePainterImplementation : ISamplePainterImplementation {
        public float? GetPreferredWidthPerHeight(PreferredWidthPerHeightArgs e) {
            return RectElementAppearanceExtensions.HorzLineRatio;
        }

        public float? GetPreferredHeightPerFontHeight(PreferredWidthPerHeightArgs e) {
            return 0.25f;
        }

        /// <summary>
        /// The cast uses as, so a value that is not an EditableLineStyle leads to a null reference
        /// at CombinedPenStyle. The pen is as thick as the sample is high and runs left to right
        /// through the vertical centre of the bounds.
        /// </summary>
        public void Draw(DrawSampleArgs e) {
            Common.EditableLineStyle sizelessPen = e.Value as Common.EditableLineStyle;
            Drawing.Pen pen = new Drawing.Pen(e.Brush, e.Size.Height);
            float middle = e.Bounds.GetCenter().Y;
            GeographicCombinedPenStyleAdapter.DrawLine(e.Graphics, pen, sizelessPen.CombinedPenStyle, e.Bounds.Left, middle, e.Bounds.Right, middle);
        }
    }

    class SizelessFontSamplePainterImplementation : ISamplePainterImplementation {
        /// <summary>
        /// Used when there is no font name or the value has the wrong type.
        /// </summary>
        protected const String SampleTextDefault = "ABC";
        protected const float FontWidthPerHeightRatio = 0.7f;

        #region Virtual Protected Methods
        protected virtual String GetSampleText(Object value) {
            Common.SizelessFont sizelessFont = GetSizelessFont(value);
            return sizelessFont?.FontName ?? SampleTextDefault;
        }

        protected virtual Common.SizelessFont GetSizelessFont(Object value) {
            return value as Common.SizelessFont;
        } 
        #endregion Virtual Protected Methods

        #region Implementation of ISamplePainterImplementation
        public float? GetPreferredWidthPerHeight(PreferredWidthPerHeightArgs e) {
            // Width is 0.7 per character, at least one character: a font name of "Arial" gives 5 ×
            // 0.7 = 3.5, the default "ABC" gives 2.1, and an empty name gives 0.7.
            return Math.Max(GetSampleText(e.Value)?.Length ?? 1, 1) * FontWidthPerHeightRatio;
        }

        public float? GetPreferredHeightPerFontHeight(PreferredWidthPerHeightArgs e) {
            return 1.0f;
        }

        public void Draw(DrawSampleArgs e) {
            Common.SizelessFont sizelessFont = GetSizelessFont(e.Value);
            // GetSizelessFont must return a font here, otherwise this call fails; the font is
            // sized to the sample height in world units and disposed in finally even if drawing
            // throws.
            var font = sizelessFont.CreateFont(e.Size.Height, BriveVik.Drawing.GraphicsUnit.World);
            try {
                e.Graphics.DrawString(GetSampleText(e.Value), font, e.Brush, e.Bounds, SamplePainter.StringFormatSampleText);
            }
            finally {
                font?.Dispose();
            }
        }
        #endregion Implementation of ISamplePainterImplementation
    }

    /// <summary>
    /// Holds the text and font that SampleTextSamplePainterImplementation draws; the constructor
    /// asserts that the text is non-empty and the font is non-null, but later property sets are not
    /// checked.
    /// </summary>
    public class SampleText {
        public SampleText(String text, Common.SizelessFont sizelessFont) {
            Text = text;
            SizelessFont = sizelessFont;
            TraceHelper.Assert(!String.IsNullOrEmpty(Text) && SizelessFont != null);
        }
        public string Text { get; set; }
        public Common.SizelessFont SizelessFont { get; set; }
    }

    /// <summary>
    /// Keeps the base sizing and drawing and takes text and font from a SampleText: a SampleText
    /// with "12,5" gives a width ratio of 4 × 0.7 = 2.8.
    /// </summary>
    class SampleTextSamplePainterImplementation : SizelessFontSamplePainterImplementation {
        #region Overrides of SizelessFontSamplePainterImplementation
        protected override String GetSampleText(Object value) {
            SampleText sampleText = value as SampleText;
            return sampleText?.Text ?? SampleTextDefault;
        }

        protected override Common.SizelessFont GetSizelessFont(Object value) {
            SampleText sampleText = value as SampleText;
            return sampleText?.SizelessFont;
        } 
        #endregion Overrides of SizelessFontSamplePainterImplementation
    }
}
