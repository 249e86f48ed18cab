/*
 * Defines a windowless text element that draws a string inside its location parallelogram and, in
 * the default FitRectToText mode, resizes that location to the measured text size. Property
 * setters raise change notifications, invalidate, and call AdaptLocation where size or alignment
 * matters. GetCorrectedLocation uses CalcWidth to grow or shrink the box around the anchor given
 * by the alignments. When the element is resized, OnResize scales the font with the height.
 * internalDrawContent draws in device space with a transformed font. The class also reads and
 * writes its state as XML, serves its display text through IDataObject, and keeps a cached tab
 * count that sizes the tab stops used in both measuring and drawing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Common.Graphics.Text;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Logging;
using BriveVik.Common.Graphics.TypeEditors;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.WindowlessComponents.Special.Special;
using DataFormats = System.Windows.Forms.DataFormats;
using DataObject = System.Windows.Forms.DataObject;
using BriveVik.WindowlessComponents.Special.Properties;
using BriveVik.Common.Graphics;
using BriveVik.Common.Xml;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ExternalResources;
using GraphicsStateHelper = BriveVik.Drawing.GraphicsStateHelper;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration
{
	[Cursor(typeof (TextElement), "Resources.CText.cur")]
	[DebuggerDisplay("TextElement \"{Text}\"", Name = "Inhalt")]
	[DefaultResourceClass(typeof (Resources))]
	public class TextElement : WindowlessComponent, IDataObject, IFixableLocation, ITextualElement, IExternalResourceDependent, IIconProvider
	{
		#region Static

		public const string DefaultText = "[Text]";

		/// <summary>
		/// Shared default font, 8 point, in the system default family; the constructor assigns it
		/// to each new element, so changing it only affects elements created later.
		/// </summary>
		private static Font m_defaultFont = new Font(SystemFonts.DefaultFont.FontFamily, 8, GraphicsUnit.Point);

		public static Font DefaultFont
		{
			get
			{
				return m_defaultFont;
			}
			set
			{
				m_defaultFont = value;
			}
		}

		/// <summary>
		/// Defaults to FitRectToText, which lets GetCorrectedLocation fit the box to the text.
		/// </summary>
		protected TextScaleMode m_textScaleMode = DefaultTextScaleMode;

		private const TextScaleMode DefaultTextScaleMode = TextScaleMode.FitRectToText;

		protected StringAlignment m_hAlign = DefaultHorizontalAlignment;

		private const StringAlignment DefaultHorizontalAlignment = StringAlignment.Center;

		protected StringAlignment m_vAlign = DefaultVerticalAlignment;

		private const StringAlignment DefaultVerticalAlignment = StringAlignment.Near;

		/// <summary>
		/// When set, OnResize leaves the font size unchanged on a resize.
		/// </summary>
		protected bool m_bIgnoreResizeLogic;

		/// <summary>
		/// Guards OnResize against re-entry while it calls AdaptLocation for a fixed location.
		/// </summary>
		protected bool m_bInResize;

		/// <summary>
		/// Registers the type with the property spec description provider once, before any instance
		/// is used.
		/// </summary>
		static TextElement()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof (TextElement));
		}

		#endregion

		#region Construction

		/// <summary>
		/// Sets caption, font, top-left anchor and placeholder text through the property setters,
		/// so each one raises its change notification and adapts the location.
		/// </summary>
		public TextElement()
		{
			m_caption = Resources.Text_Objekt_Defname;

			Font = DefaultFont;
			Anchor = AnchorHelper.TopLeft;
			Text = DefaultText;
			UpdateLocationTolerance = 0.005f; // 5mm
		}

		#endregion

		#region Drawing and Editing Logic

		protected override string GetObjectDescription()
		{
			return Resources.Freihandtext_Objekt_Typbezeichnung;
		}

		protected override string GetObjectEditHints()
		{
			return Resources.Freihandtext_Hints;
		}

		#endregion

		#region Properties

		#region TextScaleMode

		[CategoryRes("Skalierung")]
		[LTPropertyRes("Verzerrung")]
		[DefaultValue(TextScaleMode.FitRectToText)]
		[TypeConverter(typeof (TextScaleModeTypeConverter))]
		public TextScaleMode TextScaleMode
		{
			get
			{
				return m_textScaleMode;
			}
			set
			{
				if (m_textScaleMode == value) return;

				RaisePropertyChanged("TextScaleMode", TextScaleMode, value);
				m_textScaleMode = value;
				Invalidate();
			}
		}

		#endregion

		#region HorizontalAlignment

		[CategoryRes("Ausrichtung")]
		[LTPropertyRes("Ausrichtung")]
		[DefaultValue(StringAlignment.Center)]
		[TypeConverter(typeof (HorizontalStringAlignmentTypeConverter))]
		public StringAlignment HorizontalAlignment
		{
			get
			{
				return m_hAlign;
			}
			set
			{
				if (m_hAlign == value) return;

				RaisePropertyChanged("HorizontalAlignment", HorizontalAlignment, value);
				m_hAlign = value;
				OnHorizontalAlignmentChanged();
				AdaptLocation();
				Invalidate();
			}
		}

		protected virtual void OnHorizontalAlignmentChanged()
		{

		}

		#endregion

		#region VerticalAlignment

		[DefaultValue(StringAlignment.Near)]
		public StringAlignment VerticalAlignment
		{
			get
			{
				return m_vAlign;
			}
			set
			{
				if (m_vAlign == value) return;

				RaisePropertyChanged("VerticalAlignment", VerticalAlignment, value);
				m_vAlign = value;
				OnVerticalAlignmentChanged();
			}
		}

		protected virtual void OnVerticalAlignmentChanged()
		{

		}

		#endregion

		#region SizeMode

		/// <summary>
		/// AllowStretching lets only the width be changed interactively; every other scale mode
		/// allows width and height.
		/// </summary>
		public override SizeMode SizeMode
		{
			get
			{
				if (m_textScaleMode == TextScaleMode.AllowStretching)
					return SizeMode.ChangeWidth;
				return SizeMode.ChangeWidthHeight;
			}
		}

		#endregion

		#region LocationSignatureScaleAdaption

		//signature scale change affects location, when text changes, height changes, text centered against bottom line
		protected override bool SignatureScaleAdaptionAffectsLocation()
		{
			return true;
		}

		#endregion

		#region OnResize

		/// <summary>
		/// Scales the font size by the ratio of new to old height before the base resize. Example:
		/// size 10, height 20 to 30, factor 1.5, new size 15. The font is rebuilt in World units.
		/// </summary>
		protected override void OnResize(ParallelogramF sizeOld, ParallelogramF sizeNew)
		{
			const float c_fMinFontSize = 0.00001f;

			// Skipped when resize logic is ignored, when the old height is 0 or NaN (which would
			// give an infinite or NaN factor), when the location is fixed, or when
			// AutomaticResizing is not zero.
			if (!m_bIgnoreResizeLogic && sizeOld.Height != 0
			    && !float.IsNaN(sizeOld.Height) //damned! possible...
			    && !m_bFixedLoactaion
			    && AutomaticResizing == 0)
			{
				float fNewFontSize = m_font.Size;

				float fResizeFactor = sizeNew.Height/sizeOld.Height;

				fNewFontSize *= fResizeFactor;

				if (fNewFontSize < c_fMinFontSize) //GDI crashes at about 4E-6. but set limit higher
					fNewFontSize = c_fMinFontSize;

				m_font = new Font(m_font.FontFamily, fNewFontSize, m_font.Style, GraphicsUnit.World);
			}
			base.OnResize(sizeOld, sizeNew);

			// For a fixed location the box is refitted to the text after the base resize;
			// m_bInResize stops AdaptLocation from re-entering this block.
			if (m_bFixedLoactaion && !m_bInResize)
			{
				m_bInResize = true;
				AdaptLocation();
				m_bInResize = false;
			}
		}

		#endregion

		public enum EmptyStringSizingModes
		{
			TreatAsCharacter,
			TreatAsMinimalBox,
			// Other names the callers use for the values above.
			GiveHint = TreatAsCharacter,
			Twips = TreatAsMinimalBox
		}

		/// <summary>
		/// Defaults to TreatAsCharacter, the enum's zero value.
		/// </summary>
		public EmptyStringSizingModes EmptyStringSizing { get; set; }

		#region CalcWidth

		/// <summary>
		/// Measures the size text needs with font f, in the element's units, using the current
		/// horizontal alignment and the tab stops derived from Text.
		/// </summary>
		public SizeF CalcWidth(Font f, string text)
		{
			float fSize = f.Size;
			// Empty or null text is measured as a single character, or returned as a square of a
			// tenth of the font size. Example: size 8 gives 0.8 by 0.8.
			if (string.IsNullOrEmpty(text))
			{
				if (EmptyStringSizing == EmptyStringSizingModes.TreatAsCharacter)
				{
					text = "a"; // avoid crash
				}
				else
				{
					return new SizeF(fSize/10, fSize/10);
				}
			}

			// The shared GenericTypographic format is cloned so that adding NoClip and tab stops
			// does not change the shared instance.
			StringFormat sf = (StringFormat) StringFormat.GenericTypographic.Clone();
			sf.FormatFlags |= (StringFormatFlags.NoClip);
			sf.Alignment = m_hAlign;

			SizeF sizeNeeded = SizeF.Empty;
			try
			{
				using (IGraphics g = CreateGraphics())
				{
					// Measured in device pixels with the font taken through the transform, as
					// internalDrawContent draws it (libgdiplus measures without the world
					// transform); the size is then taken back into the element's units.
					float scale = g.Transform.TransformSize(f.Size) / f.Size;
					// Tab stops are set as internalDrawContent sets them, at the font size in device
					// pixels, so the measured width matches the drawn text.
					InitTabs(sf, f.Size * scale * RelativeTabWidth);
					// After the transform is reset, measurement happens in plain device pixels,
					// matching how internalDrawContent draws.
					g.ResetTransform();
					g.PageUnit = GraphicsUnit.Pixel;
					sizeNeeded = g.MeasureString(text, new Font(f.FontFamily, f.Size * scale, f.Style, GraphicsUnit.World), new PointF(0, 0), sf);
					// Example: a transform that doubles sizes gives scale 2, so a size 8 font is
					// measured at 16 pixels, and a 100 by 20 result becomes 50 by 10.
					sizeNeeded = new SizeF(sizeNeeded.Width / scale, sizeNeeded.Height / scale);
				}
			}
			catch (Exception ex)
			{
				// On a measuring failure an estimate is returned instead. Example: 5 characters at
				// size 8 give 28 by 6.4.
				sizeNeeded = new SizeF(text.Length*f.Size*0.7f, f.Size*0.8f);
				TraceHelper.TraceAndReportError(ex, true, true);
			}

			return sizeNeeded;
		}

		protected SizeF CalcWidth(Font f)
		{
			return CalcWidth(f, GetDisplayText());
		}

		#endregion

		#region Location

		public override ParallelogramF Location
		{
			get
			{
				return base.Location;
			}
			set
			{
				base.Location = value;
			}
		}

		#endregion

		#region GetCorrectedLocation

		/// <summary>
		/// Returns par unchanged outside a grid or outside FitRectToText. Otherwise it returns a
		/// copy sized to the measured text, shifted so the edge given by the alignment stays put.
		/// </summary>
		public override ParallelogramF GetCorrectedLocation(ParallelogramF par)
		{
			if (Control == null || Control.MeasurementTarget == null) //nicht im Grid
				return par;

			if (TextScaleMode != TextScaleMode.FitRectToText)
				//Diese Anpassung macht nur Sinn, wenn die das Rechteck nicht für die Schrift verzerrt bekommt
				return par;

			Font f = GetFont(false);
			float fSize = f.Size;
			SizeF sizeNeeded = CalcWidth(f);

			ParallelogramF ret = (ParallelogramF) par.Clone();

			TraceHelper.Assert(ret.IsNormalized);

			// Example: needed width 50, current 40, delta 10; Far moves the box left by 10 so its
			// right edge stays, Center moves it by 5 so its middle stays, Near keeps the left
			// edge.
			float fDeltaXy = sizeNeeded.Width - ret.Width;

			ret.Width = sizeNeeded.Width;

			if (m_hAlign != StringAlignment.Near)
			{
				if (m_hAlign == StringAlignment.Far)
				{
					ret = ret.Translate(-fDeltaXy, 0);
				}
				else if (m_hAlign == StringAlignment.Center)
				{
					ret = ret.Translate(-fDeltaXy/2, 0);
				}
			}

			// Same rule vertically: Far keeps the bottom edge, Center the middle, Near the top.
			float m_fDeltaHeight = sizeNeeded.Height - ret.Height;

			ret.Height = sizeNeeded.Height;

			if (m_vAlign != StringAlignment.Near)
			{
				if (m_vAlign == StringAlignment.Far)
				{
					ret = ret.Translate(0, -m_fDeltaHeight);
				}
				else if (m_vAlign == StringAlignment.Center)
				{
					ret = ret.Translate(0, -m_fDeltaHeight/2);
				}
			}

			return ret;
		}

		#endregion

		#region Text

		protected string m_text;

		[LTPropertyRes("Wortlaut")]
		[Editor(typeof (MultilineTextEditor), typeof (LTTypeEditor))]
		[TypeConverter(typeof (MultilineTextConverter))]
		public virtual string Text
		{
			get
			{
				return m_text;
			}

			set
			{
				// Equal text returns early, so no change event or relayout happens.
				if (Equals(m_text, value)) return;

				RaisePropertyChanged("Text", Text, value);
				m_text = value;
				InvalidateTabCount();

				// Invalidating before and after AdaptLocation repaints the area at both the old
				// and the adapted location.
				Invalidate();
				AdaptLocation();
				Invalidate();
			}
		}

		#endregion

		#region Font

		protected Font m_font;

		[CategoryRes("Beschriftung")]
		[LTPropertyRes("Schriftart")]
		[Editor(typeof (FontEditor), typeof (LTTypeEditor))]
		[TypeConverter(typeof (FontTypeConverter))]
		public Font Font
		{
			get
			{
				return m_font;
			}
			set
			{
				// Null is rejected with an assertion and ignored, so m_font keeps its previous
				// value.
				if (value == null)
				{
					TraceHelper.Assert(false);
					return;
				}

				if (Equals(value, m_font)) return;

				TraceHelper.Assert(value == null || value.Unit == GraphicsUnit.Point || value.Unit == GraphicsUnit.World);

				RaisePropertyChanged("Font", Font, value);
				m_font = value;
				Invalidate();
				AdaptLocation();
				Invalidate();
			}
		}

		/// <summary>
		/// Unscaled returns m_font itself. Scaled multiplies the size by the signature scale
		/// adaption. Example: size 10, factor 0.5 gives a new size 5 World-unit font. A factor of
		/// exactly 1 returns m_font itself.
		/// </summary>
		private Font GetFont(bool bScaled)
		{
			if (!bScaled)
				return m_font;

			float fAdaption = WindowlessComponentHelper.GetSignatureScaleAdaption(this);
			if (fAdaption == 1.0f)
				return m_font;
			return new Font(m_font.FontFamily, m_font.Size*fAdaption, m_font.Style, GraphicsUnit.World);
		}

		#endregion

		#region TextBrush

		protected Brush m_textBrush = Brushes.Black;

		[CategoryRes("Darstellung")]
		[LTPropertyRes("Farbe")]
		[Editor(typeof (BrushEditor), typeof (LTTypeEditor))]
		[TypeConverter(typeof (BrushRGBTypeConverter))]
		public virtual Brush TextBrush
		{
			get
			{
				return m_textBrush;
			}
			set
			{
				if (CommonBrushComparer.Instance.Compare(m_textBrush, value) == 0) return;

				RaisePropertyChanged("TextBrush", TextBrush, value);
				m_textBrush = value;
				Invalidate();
			}
		}

		#endregion

		#region TextShadow

		private TextShadow m_textShadow = DefaultTextShadow;

		private const TextShadow DefaultTextShadow = TextShadow.None;

		[CategoryRes("Textschatten")]
		[LTPropertyRes("Effekt")]
		[DefaultValue(TextShadow.None)]
		[TypeConverter(typeof (TextShadowTypeConverter))]
		public TextShadow TextShadow
		{
			get
			{
				return m_textShadow;
			}
			set
			{
				if (m_textShadow == value) return;

				RaisePropertyChanged("TextShadow", TextShadow, value);
				m_textShadow = value;
				Invalidate();
			}
		}

		float m_textShadowWidth = 0.0f;

		private const float DefaultTextShadowWidth = 0.0f;

		[CategoryRes("Textschatten")]
		[DefaultValue(0.0f)]
		[LTPropertyRes("Breite")]
		public float TextShadowWidth
		{
			get
			{
				return m_textShadowWidth;
			}
			set
			{
				if (m_textShadowWidth == value) return;

				// A negative width throws only after the equality check, so setting the current
				// value never throws.
				if (value < 0.0f)
					throw new ArgumentException();

				RaisePropertyChanged("TextShadowWidth", TextShadowWidth, value);
				m_textShadowWidth = value;
				Invalidate();
			}
		}

		Brush m_textShadowBrush = Brushes.Gray;
		[CategoryRes("Textschatten")]
		[LTPropertyRes("Farbe")]
		[Editor(typeof (BrushEditor), typeof (LTTypeEditor))]
		[TypeConverter(typeof (BrushRGBTypeConverter))]
		public Brush TextShadowBrush
		{
			get
			{
				return m_textShadowBrush;
			}
			set
			{
				if (ReferenceEquals(m_textShadowBrush, value)) return;

				RaisePropertyChanged("TextShadowBrush", TextShadowBrush, value);
				m_textShadowBrush = value;
				Invalidate();
			}
		}

		#endregion

		#region RelativeTabWidth

		public float RelativeTabWidth { get; set; } = DefaultRelativeTabWidth;

		[DefaultValue(4f)]
		public static float DefaultRelativeTabWidth { get; set; } = 4f;

		#endregion

		#region ClipAtLocation

		/// <summary>
		/// Drawing is not clipped to the location, so text that overhangs the box stays visible.
		/// </summary>
		protected override bool ClipAtLocation
		{
			get
			{
				return false;
			}
		}

		#endregion

		#endregion

		#region Private Methods

		/// <summary>
		/// Virtual so that subclasses can show text other than Text; measuring, drawing and the
		/// data object all use this value.
		/// </summary>
		public virtual string GetDisplayText()
		{
			return m_text;
		}

		#region Special Event handling

		/// <summary>
		/// Refits the location during layout while change events are suspended. It reports a change
		/// if the base layout changed or the location differs from before.
		/// </summary>
		protected override bool OnPerformLayout()
		{
			var baseRet = base.OnPerformLayout();

			SuspendChangedEvent();

			try
			{
				ParallelogramF prev = Location.CloneTyped();

				AdaptLocation();

				var changed = !prev.Equals(Location);

				return baseRet || changed;
			}
			finally
			{
				// Resuming in finally keeps the suspend and resume calls paired even when
				// AdaptLocation throws.
				ResumeChangedEvent();
			}
		}

		#endregion

		#region Drawing

		/// <summary>
		/// Draws the display text in device pixels: the location and font size are taken through
		/// the current transform, the transform is reset for the draw, and then restored.
		/// </summary>
		protected override void internalDrawContent(PaintArgs e)
		{
			base.internalDrawContent(e);

			string sText = GetDisplayText();
			ParallelogramF rect = ScaledLocation;

			// Without a scaled location there is nothing to draw.
			if (rect == null) return;

			Brush brush = CommonBrush.PrepareForDrawing(m_textBrush, e.Graphics);
			brush = CommonBrush.PrepareForDrawingRect(brush, rect.Bounds);

			StringFormat sf = (StringFormat) StringFormat.GenericTypographic.Clone();
			sf.FormatFlags |= (StringFormatFlags.NoClip);
			sf.LineAlignment = StringAlignment.Near;
			sf.Alignment = m_hAlign;

			Matrix matOld = e.Graphics.Transform;
			Font fontUsed = GetFont(true);

			ParallelogramF text = rect.Transform(matOld);
			float m_fTransformedFontSize = matOld.TransformSize(fontUsed.Size);
			float m_textShadowWidth2 = matOld.TransformSize(m_textShadowWidth);
			// A font under 0.1 device units, a box under 0.1 or over 1e7 in either dimension: the
			// text brush fills the location bounds instead of drawing glyphs.
			if (m_fTransformedFontSize < 0.1f //formerly tested vs 1f, but then, text does not change at all when zooming in, enlargned to 1.5m is tooo fat
				|| text.Bounds.Height < 0.1f
				|| text.Bounds.Width < 0.1f
				|| text.Bounds.Height > 1e7f || text.Bounds.Width > 1e7f
				)
			{
				e.Graphics.FillRectangle(m_textBrush, Location.Bounds);
				return;
			}

			// Returns without drawing when the transformed size is outside what DrawString accepts
			// for GDI+.
			if (!DrawString.IsValidGdipFontSize(1f, e.Graphics.DpiY, m_fTransformedFontSize, fontUsed.Unit))
				return; //font to big for GDI / GDI+

			// ReSharper disable once UseObjectOrCollectionInitializer
			Font scaled = new Font(fontUsed.FontFamily, m_fTransformedFontSize, fontUsed.Style, GraphicsUnit.World);

			// Tab stops use the device font size times RelativeTabWidth, the same rule CalcWidth
			// uses, so drawn and measured widths agree.
			InitTabs(sf, m_fTransformedFontSize*RelativeTabWidth);

			// Stretching into the target rectangle is requested only in AllowStretching mode;
			// otherwise the text draws at its font size.
			var args = new DrawStringFitRectArgs()
			{
				StringFormat = sf,
				Font = scaled,
				TargetRectangle = text.Bounds,
				FitIntoRectangle = TextScaleMode == TextScaleMode.AllowStretching,
				Brush = m_textBrush,
			};
			// A shadow or halo is added only for a nonzero width; its width is converted to device
			// units like the font.
			if (m_textShadowWidth != 0.0f)
			{
				if (m_textShadow == TextShadow.Shadow)
				{
					args.ShadowArgs = new DrawStringShadowArgs()
					{
						Brush = m_textShadowBrush,
						ShadowWidth = m_textShadowWidth2,
					};
				}
				else if (m_textShadow == TextShadow.Halo)
				{
					args.HaloArgs = new DrawStringHaloArgs()
					{
						Brush = m_textShadowBrush,
						HaloWidth = m_textShadowWidth2,
					};
				}
			}

			IGraphicsStateEx state = GraphicsStateHelper.SaveTransform(e.Graphics);
			e.Graphics.ResetTransform();
			try
			{
				// A target under 0.09 pixels in either dimension is filled with the brush rather
				// than drawn as text.
				if (args.TargetRectangle.Width < 0.09 || args.TargetRectangle.Height < 0.09)
				{
					e.Graphics.FillRectangle(args.Brush, args.TargetRectangle);
				}
				else
				{
					DrawString.Draw(e.Graphics, sText, args);
				}
			}
			finally
			{
				GraphicsStateHelper.RestoreTransform(e.Graphics, state);
			}

			// The temporary device-size font is disposed after drawing; the element's own font is
			// not.
			if (scaled != null)
			{
				scaled.Dispose();
			}
		}

		#endregion

		#region Xml

		/// <summary>
		/// Writes the scalar settings as attributes first, then the base class content, then the
		/// brushes and the font as child elements.
		/// </summary>
		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper.CurrentRoot currentRoot = LTXmlWriterHelper.CurrentRoot.Create(writer);
			currentRoot.WriteAttributeString("Text", m_text);

			currentRoot.WriteEnumValue("TextScaleMode", m_textScaleMode, TextScaleMode.FitRectToText, false);
			currentRoot.WriteEnumValue("HAlign", m_hAlign, StringAlignment.Center, false);
			currentRoot.WriteEnumValue("VAlign", m_vAlign, StringAlignment.Near, false);
			currentRoot.WriteEnumValue("TextShadow", m_textShadow, TextShadow.None, false);
			currentRoot.WriteAttributeString("TextShadowWidth", m_textShadowWidth, 0.0f, false);
			currentRoot.WriteEnumValue("EmptyStringSizing", this.EmptyStringSizing);
			currentRoot.WriteAttributeString("RelativeTabWidth", RelativeTabWidth, DefaultRelativeTabWidth, false);

			currentRoot.WriteBaseClass(base.WriteXml);
			currentRoot.Write("TextBrush", m_textBrush);
			currentRoot.Write("Font", m_font);
			currentRoot.Write("TextShadowBrush", m_textShadowBrush);
		}

		/// <summary>
		/// Reads attributes, registers delayed setters for the brush and font elements, then lets
		/// the base class read the child elements.
		/// </summary>
		public override void ReadXml(XmlReader reader)
		{
			var h = LTXmlReaderHelper.CurrentRoot.Create(reader);
			// CurrentFontSize, FontFamily and FontStyle build a font only when no Font element
			// sets m_font; a missing family falls back to Arial.
			float fSizePrevious = h.GetAttribute("CurrentFontSize", 0f);

			string sFontFamily = h.GetAttribute("FontFamily");
			FontFamily fontFamily = sFontFamily == null ? new FontFamily("Arial") : new FontFamily(sFontFamily);
			var fontStyle = h.GetEnumValue<FontStyle>("FontStyle");

			m_text = h.GetAttribute("Text");
			// These assertions check that each field still holds its default, so reading expects
			// an element that has not been configured yet.
			TraceHelper.Assert(m_textScaleMode == TextScaleMode.FitRectToText);
			m_textScaleMode = h.GetEnumValue("TextScaleMode", TextScaleMode.FitRectToText);
			TraceHelper.Assert(m_hAlign == StringAlignment.Center);
			m_hAlign = h.GetEnumValue("HAlign", StringAlignment.Center);
			TraceHelper.Assert(m_vAlign == StringAlignment.Near);
			m_vAlign = h.GetEnumValue("VAlign", StringAlignment.Near);
			m_vAlign = StringAlignment.Near;
			TraceHelper.Assert(m_textShadow == TextShadow.None);
			m_textShadow = h.GetEnumValue("TextShadow", TextShadow.None);
			TraceHelper.Assert(m_textShadowWidth == 0.0f);
			m_textShadowWidth = h.GetAttribute("TextShadowWidth", 0.0f);
			this.EmptyStringSizing = h.GetEnumValue("EmptyStringSizing", EmptyStringSizing);

			TraceHelper.Assert(RelativeTabWidth == DefaultRelativeTabWidth);
			RelativeTabWidth = h.GetAttribute("RelativeTabWidth", DefaultRelativeTabWidth);

			// These setters assign the fields directly, bypassing property setters, so no change
			// events or relayout run while reading.
			h.ReadDelayedLazy("TextBrush", b => m_textBrush = b);
			h.ReadDelayedLazy("Font", f => m_font = f);
			h.ReadDelayedLazy("TextShadowBrush", b => m_textShadowBrush = b);

			h.ReadElements(base.ReadXml);

			// When a Font element was read, it is still passed to CheckAutoFontReplacement.
			if (m_font == null)
			{
				m_font = new Font(fontFamily, fSizePrevious, fontStyle, GraphicsUnit.World);
			}
			else
			{
				h.CheckAutoFontReplacement(m_font);
			}
		}

		#endregion

		#endregion

		#region Clone

		public override string ToString()
		{
			return Caption;
		}

		#endregion

		#region IDataObject

		/// <summary>
		/// The string type and DataFormats.Text give the display text; every other format is passed
		/// to DataObjectHelper.
		/// </summary>
		object IDataObject.GetData(Type format)
		{
			if (format == typeof (string))
			return GetDisplayText();

			return DataObjectHelper.GetData(this, format);
		}

		object IDataObject.GetData(string format)
		{
			if (format == DataFormats.Text)
				return GetDisplayText();

			return DataObjectHelper.GetData(this, format);
		}

		/// <summary>
		/// autoConvert is ignored; the call is forwarded to the one-argument overload.
		/// </summary>
		object IDataObject.GetData(string format, bool autoConvert)
		{
			return ((IDataObject) this).GetData(format);
		}

		bool IDataObject.GetDataPresent(Type format)
		{
			if (format == typeof(string))
				return true;

			return DataObjectHelper.GetDataPresent(this, format);
		}

		bool IDataObject.GetDataPresent(string format)
		{
			if (format == DataFormats.Text)
				return true;

			return DataObjectHelper.GetDataPresent(this, format);
		}

		bool IDataObject.GetDataPresent(string format, bool autoConvert)
		{
			return ((IDataObject) this).GetDataPresent(format);
		}

		/// <summary>
		/// Text is listed first, followed by the formats DataObjectHelper reports for this element.
		/// </summary>
		string[] IDataObject.GetFormats()
		{
			List<string> ret = new List<string>();
			ret.Add(DataFormats.Text);
			ret.AddRange(DataObjectHelper.GetFormats(this));

			return ret.ToArray();
		}

		string[] IDataObject.GetFormats(bool autoConvert)
		{
			return ((IDataObject) this).GetFormats();
		}

		void IDataObject.SetData(object data)
		{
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

		#region IFixableLocation Members

		private bool m_bFixedLoactaion = false;

		/// <summary>
		/// While set, OnResize keeps the font size and refits the box to the text after each
		/// resize.
		/// </summary>
		public bool FixLocation
		{
			get
			{
				return m_bFixedLoactaion;
			}
			set
			{
				m_bFixedLoactaion = value;
			}
		}

		#endregion // IFixableLocation Members

		#region IExternalResourceDependent Members

		/// <summary>
		/// Yields one resource, the current Font, so the font can be checked as an external
		/// dependency.
		/// </summary>
		IEnumerable<IExternalResource> IExternalResourceDependent.GetExternalResources()
		{
			yield return new ExternalFontResource(Font);
		}

		#endregion // IExternalResourceDependent Members

		#region IIconProvider Members

		IImage IIconProvider.GetIcon(IconProviderArgs args)
		{
			return GetStaticIcon(args);
		}

		/// <summary>
		/// Builds the icon from the TextXaml resource, keyed by the type's full name, at the
		/// requested size and background colour.
		/// </summary>
		public static IImage GetStaticIcon(IconProviderArgs args)
		{
			IImage icon = IconHelper.GeticonFromXamlDef(typeof (TextElement).FullName, Resources.TextXaml, args.Size,
			                                            args.BackColor);
			return icon;
		}

		#endregion

		#region Tabs

		/// <summary>
		/// Cached number of tab characters in Text; -1 means stale. The Text setter resets it, and
		/// GetTabCount recounts it lazily.
		/// </summary>
		private int m_tabCount = -1;

		protected void InvalidateTabCount()
		{
			m_tabCount = -1;
		}

		protected int GetTabCount()
		{
			if (m_tabCount < 0)
				UpdateTabCount();
			return m_tabCount;
		}

		private void UpdateTabCount()
		{
			m_tabCount = 0;
			if (Text == null)
				return;
			m_tabCount = Text.Count(c => c == '\t');
		}

		/// <summary>
		/// With no tabs, the format keeps its default tab stops. Otherwise it gets one stop per
		/// tab, each tabWidth after the previous, starting at offset 0. Example: 3 tabs and width
		/// 32 give stops 32, 64 and 96.
		/// </summary>
		private void InitTabs(StringFormat sf, float tabWidth)
		{
			int tabCount = GetTabCount();
			if (tabCount == 0)
				return;
			var tabs = Enumerable.Repeat(tabWidth, tabCount).ToArray();
			sf.SetTabStops(0f, tabs);
		}

		#endregion
	}
}
