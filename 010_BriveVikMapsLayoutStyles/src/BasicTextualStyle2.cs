using System;
using System.Collections.Generic;
using System.Linq;

using System.ComponentModel;

using BriveVik.Drawing;
using BriveVik.Common.Graphics.Labelling;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Common;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing.Design;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Text;
using BriveVik.Common.Graphics.TypeEditors;
using BriveVik.Common.TypeEditors;
using System.Xml;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;

namespace BriveVik.Maps.Layout.Styles
{
	/// <summary>
	/// textual style with more properties
	///  It is possible to set a  <see cref="T:BriveVik.Drawing.StringAlignment" /> value for a horizontal and a vertical alignment.
	/// </summary>
	[DefaultResourceClass(typeof(Styles_Resources))]
	public class BasicTextualStyle2 : BasicTextualStyle, IMutualTextualStyle2, ITextualStyleDrawSupport {
		Pen m_penBoxBorder = new Pen(Color.Transparent, 0);
		Brush m_brushBoxFill = PredefinedBrushes.Transparent;
		Brush m_brShadowBrush = PredefinedBrushes.Transparent;
		TextEffect m_textEffekt;
		float m_fShadowWidth;

		/// <summary>
		/// horizontal alignment
		/// </summary>
		StringAlignment m_horizontalAlignment = StringAlignment.Center;
		/// <summary>
		/// vertical alignment
		/// </summary>
		StringAlignment m_verticalAlignment = StringAlignment.Center;

		/// <summary>
		/// enlargement factor is the internal enlarge factor as factor to the font´s size
		/// </summary>	
		static float sEnlarge = 1.2f;



		/// <summary>
		/// standard constructor with no initial values
		/// </summary>
		public BasicTextualStyle2()
		{
		}


		static BasicTextualStyle2()
		{
			// Registers the type description provider once, before the type is first used in a
			// property grid.
			LtPropertySpecTypeDescriptionProvider.Register(typeof(BasicTextualStyle2));
		}


		#region Properties

		/// <summary> effect class </summary>
		public TextEffect TextEffect
		{
			get { return this.m_textEffekt; }
			set { this.m_textEffekt = value; }
		}

		public Pen BoxBorder
		{
			get
			{
				// The pen is cloned on get and on set, so outside code never holds the internal
				// pen. Changing a returned pen has no effect until it is assigned back.
				return (Pen)this.m_penBoxBorder.Clone();
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException();
				this.m_penBoxBorder = (Pen)value.Clone();
			}
		}

		public Brush BoxFill
		{
			get
			{
				return (Brush)this.m_brushBoxFill.Clone();
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException(); 
				this.m_brushBoxFill = (Brush)value.Clone();
			}
		}

		/// <summary> gets the actual ShadowBrush </summary>
		public Brush EffectBrush
		{
			get
			{
				// This brush is stored and returned as the same reference, not a copy. Clone still
				// copies it, so cloned styles do not share it.
				return this.m_brShadowBrush;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException();
				this.m_brShadowBrush = value;
			}
		}

		/// <summary> gets or sets the ShadowWidth </summary>
		public float EffectWidth
		{
			get { return this.m_fShadowWidth; }
			set { this.m_fShadowWidth = value; }
		}

		/// <summary> definition of the horizontal alignment of text </summary>
		public StringAlignment HorizontalAlignment
		{
			get { return this.m_horizontalAlignment; }
			set { this.m_horizontalAlignment = value; }
		}

		/// <summary> definition of the vertical alignment of text </summary>
		public StringAlignment VerticalAlignment
		{
			get { return this.m_verticalAlignment; }
			set { this.m_verticalAlignment = value; }
		}

		#endregion


		//Icloneable
		public override object Clone() {
			// The instance is created from the runtime type, so subclasses clone to their own
			// type. That type needs a parameterless constructor.
			var ts = (BasicTextualStyle2) Activator.CreateInstance(GetType());

			
			ts.m_brush = (Brush)m_brush.Clone();
			ts.m_font = (Font)m_font.Clone();
			ts.m_brushBoxFill = (Brush)m_brushBoxFill.Clone();
			ts.m_brShadowBrush = (Brush)m_brShadowBrush.Clone();
			ts.m_fShadowWidth = m_fShadowWidth;
			ts.m_penBoxBorder = (Pen)m_penBoxBorder.Clone();
			ts.m_textEffekt = m_textEffekt;


			ts.ShowEditHorizontalAlignment = ShowEditHorizontalAlignment;
			ts.ShowEditVerticalAlignment = ShowEditVerticalAlignment;
			ts.m_horizontalAlignment = m_horizontalAlignment;
			ts.m_verticalAlignment = m_verticalAlignment;
			ts.ShowEditLabellingAnchor = ShowEditLabellingAnchor;


			// Base members are copied by the base class after the fields of this class are set.
			CopyBaseMembers(ts);

			return ts;
		}


		public bool ShowEditHorizontalAlignment { get; set; }

		/// <summary> horizontal alignment </summary>
		[CategoryDarstellung]
		[PropertyHorizontalAlign(Condition = "ShowEditHorizontalAlignment")]
		[TypeConverter(typeof(HorizontalStringAlignmentTypeConverter))]
		public StringAlignment EditHorizontalAlignment
		{
			get { return this.HorizontalAlignment; }
			set
			{
				if (this.HorizontalAlignment == value)
					return;
				RaisePropertyChanging("EditHorizontalAlignment");
				this.HorizontalAlignment = value;
				RaisePropertyChanged("EditHorizontalAlignment");
			}
		}



		public bool ShowEditVerticalAlignment { get; set; }

		/// <summary> vertical alignment </summary>
		[CategoryDarstellung]
		[PropertyVerticalAlign(Condition = "ShowEditHorizontalAlignment")]
		[TypeConverter(typeof(VerticalStringAlignmentTypeConverter))]
		public StringAlignment EditVerticalAlignment
		{
			get { return this.VerticalAlignment; }
			set
			{
				if (this.VerticalAlignment == value)
					return;
				RaisePropertyChanging("EditVerticalAlignment");
				this.VerticalAlignment = value;
				RaisePropertyChanged("EditVerticalAlignment");
			}
		}

		public bool ShowEditLabellingAnchor { get; set; }

		/// <summary> set the labelling anchor onece for horizontal and vertical alignment </summary>
		[CategoryTextplatzierung]
		[PropertyAnchorStyle(Order = 562, Condition = "ShowEditLabellingAnchor")]
		[Editor(typeof(AnchorStylesEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof(AnchorStylesTypeConverter))]
		public AnchorStyles EditLabellingAnchor {
			get {
				AnchorStyles anchorStyles = LabellingHelper.FromAlignments(VerticalAlignment, HorizontalAlignment);
				return anchorStyles;
			}
			set {
				// The anchor is derived from both alignments. Setting it changes both alignments
				// inside one changing/changed pair.
				if (EditLabellingAnchor == value)
					return;
				RaisePropertyChanging("EditLabellingAnchor");
				VerticalAlignment = LabellingHelper.GetVerticalAlignment(value);
				HorizontalAlignment = LabellingHelper.GetHorizontalAlignment(value);
				RaisePropertyChanged("EditLabellingAnchor");
			}
		}


		/// <summary> text effect</summary>
		[CategoryTextEffect]
		[PropertyTextEffect]
		[RefreshProperties(RefreshProperties.All)]
		public TextEffect EditTextEffekt
		{
			get { return this.TextEffect; }
			set
			{
				if (this.TextEffect == value)
					return;
				RaisePropertyChanging("TextEffect");
				this.TextEffect = value;
				RaisePropertyChanged("TextEffect");
			}
		}

		bool ShowEffektDetails
		{
			// Effect color and width are only offered for editing when an effect other than Plain
			// is chosen.
			get { return TextEffect != TextEffect.None; }
		}


		[CategoryTextEffect]
		[PropertyEffectColor(Condition = "ShowEffektDetails")]
		[Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof(ColorRGBTypeConverter))]
		public Color EditEffectColor {
			get { return EffectBrush.GetRepresentativeColor(); }
			set {
				if (EditEffectColor == value)
					return;
				RaisePropertyChanging("EditEffectColor");
				EffectBrush = CommonBrush.ReplaceColor(EffectBrush, value);
				RaisePropertyChanged("EditEffectColor");
			}
		}


		/// <summary> gets and sets the ShadowBrushWidth </summary>
		[CategoryTextEffect]
		[PropertyEffectWidth(Condition="ShowEffektDetails")]
		[TypeConverter(typeof(UI.LineWidthConverter))]
		public float EditEffectWidth
		{
			get { return this.EffectWidth; }
			set
			{
				if (this.EditEffectWidth == value)
					return;
				RaisePropertyChanging("EditEffectWidth");
				this.EffectWidth = value;
				RaisePropertyChanged("EditEffectWidth");
			}
		}

		bool _explicitEnableBackgroundSymbol = false;

		[CategoryTextfeld]
		[PropertyEnableTextBackground]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public bool EditEnableBackgroundSymbol {
			get {
				// The background counts as enabled whenever the fill or border is visible. The
				// explicit flag only decides the result when both are invisible.
				if (BoxFill != null && !BoxFill.IsTransparent()) {
					return true;
				}
				if (BoxBorder != null) {
					if (BoxBorder.Color.A != 0) {
						return true;
					}
				}
				return _explicitEnableBackgroundSymbol;
			}
			set {
				_explicitEnableBackgroundSymbol = value;
				// Disabling clears both fill and border. Enabling sets only a light gray fill and
				// leaves the border color as it is.
				if (value == false) {
					EditBoxFill = PredefinedBrushes.Transparent;
					EditBoxBorderColor = Color.Transparent;
					return;
				}
				EditBoxFill = new SolidBrush(Color.LightGray);
			}
		}





		[CategoryTextfeld]
		[PropertyFill(Order = 681, Condition = "EditEnableBackgroundSymbol")]
		[Editor(typeof(BrushDropDownEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof(BrushRGBTypeConverter))]
		public virtual Brush EditBoxFill {
			get { return this.BoxFill; }
			set {
				if (value == null)
					throw new ArgumentNullException();
				// The comparer compares the brushes by content, so assigning an equal brush raises
				// no change events.
				if (CommonBrushComparer.Instance.Compare(EditBoxFill, value) == 0)
					return;
				RaisePropertyChanging("EditBoxFill");
				this.BoxFill = value;
				RaisePropertyChanged("EditBoxFill");
			}
		}


		[CategoryTextfeld]
		[PropertyLineColor(Order = 682, Condition = "EditEnableBackgroundSymbol")]
		[Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof(ColorRGBTypeConverter))]
		public Color EditBoxBorderColor {
			get { return BoxBorder.Color; }
			set {
				// BoxBorder returns a copy, so the color is set on the copy and the copy is
				// assigned back.
				var pen = BoxBorder;
				RaisePropertyChanging("EditBoxBorderColor");
				pen.Color = value;
				BoxBorder = pen;
				RaisePropertyChanged("EditBoxBorderColor");
			}
		}




		#region XML	

		/// <summary>
		/// reads the values from the XML to the object
		/// </summary>
		public override void ReadXml(XmlReader reader)
		{
			var helper = new LTXmlReaderHelper(reader);

			// Missing attributes fall back to the current values, so partial XML keeps the
			// existing settings.
			this.m_fShadowWidth = helper.GetAttribute("ShadowWidth", this.EffectWidth);

			this.m_textEffekt = helper.GetEnumValue<TextEffect>("TextEffect");

			this.ShowEditHorizontalAlignment = helper.GetAttribute("ShowEditHorizontalAlignment", this.ShowEditHorizontalAlignment);
			this.m_horizontalAlignment = helper.GetEnumValue<StringAlignment>("HorizontalAlignment", StringAlignment.Center);

			this.ShowEditVerticalAlignment = helper.GetAttribute("ShowEditVerticalAlignment", this.ShowEditVerticalAlignment);
			this.m_verticalAlignment = helper.GetEnumValue<StringAlignment>("VerticalAlignment", StringAlignment.Center);


			this.ShowEditLabellingAnchor = helper.GetAttribute("ShowEditLabellingAnchor", this.ShowEditLabellingAnchor);
			// Pens and brushes are read from child elements and assigned when those elements are
			// reached. Base class elements are read in the same pass.
			helper.ReadDelayed("BoxBorder", (Pen af) => m_penBoxBorder = af);
			helper.ReadDelayed("BoxFill", (Brush af) => m_brushBoxFill = af);
			helper.ReadDelayed("ShadowBrush", (Brush af) => m_brShadowBrush = af);
			helper.ReadElements(base.ReadXml);
		}


		/// <summary>	
		/// Writes the data of the object to XML
		/// </summary>
		/// <param name="writer"></param>
		public override void WriteXml(XmlWriter writer)
		{
			var helper = new LTXmlWriterHelper(writer);
			helper.WriteAttributeString("ShadowWidth", this.EffectWidth);
			helper.WriteEnumValue("TextEffect", this.TextEffect);

			helper.WriteAttributeString("ShowEditHorizontalAlignment", this.ShowEditHorizontalAlignment);
			helper.WriteEnumValue("HorizontalAlignment", this.HorizontalAlignment);

			helper.WriteAttributeString("ShowEditVerticalAlignment", this.ShowEditVerticalAlignment);
			helper.WriteEnumValue("VerticalAlignment", this.VerticalAlignment);

			helper.WriteAttributeString("ShowEditLabellingAnchor", this.ShowEditLabellingAnchor);

			// Attributes have to be written before the base class and child elements, because XML
			// attributes cannot follow element content.
			helper.WriteBaseClass(base.WriteXml);

			helper.Write("BoxBorder", this.BoxBorder);
			helper.Write("BoxFill", this.BoxFill);
			helper.Write("ShadowBrush", this.EffectBrush);
		}

		#endregion



		#region ChashMemory

		/// <summary> caching string format </summary>
		private static Dictionary<Tuple<StringAlignment, StringAlignment>, StringFormat> _sFormats = null;

		/// <summary> returns the string format that have the correct horizontal and vertical alignment </summary>
		private static StringFormat GetStringFormat(StringAlignment horizontalAlignment, StringAlignment verticalAlignment) {
			// The cache is static and shared by all instances, with one format per pair of
			// alignments. Its entries are never disposed, so callers must not change or dispose a
			// returned format.
			if(_sFormats == null)
				_sFormats = new Dictionary<Tuple<StringAlignment, StringAlignment>, StringFormat>();

			#region retrieve the stringformat from local hashtable

			var sfQ = new Tuple<StringAlignment, StringAlignment>(horizontalAlignment, verticalAlignment);
			StringFormat sf;
			if (_sFormats.TryGetValue(sfQ, out sf))
				return sf;

			#endregion

			// not yet instanciated, so it has to be created and setted
			// create generic new
			sf = (StringFormat)StringFormat.GenericTypographic.Clone();
			sf.Alignment = horizontalAlignment;
			sf.LineAlignment = verticalAlignment;
			_sFormats[sfQ] = sf;
			return sf;
		}
		#endregion


		/// <summary>
		/// draw string at specific point fpt (center of displayed text
		/// </summary>
		/// <param name="g"></param>
		/// <param name="s"></param>
		/// <param name="fptCenter"></param>
		public void DrawString(IGraphics g, string s, PointF fptCenter, float fScale = 1.0f, bool offsetRectByAlignment = true)
		{
			#region retrieve stringformat

			// preconditions
			var sf = GetStringFormat(HorizontalAlignment, VerticalAlignment);

			#endregion

			this.DrawString(g, s, fptCenter, sf, fScale, offsetRectByAlignment);
		} // 


		/// <summary>
		/// draws string at specific point fpt 
		/// </summary>
		/// <param name="g"></param>
		/// <param name="s"></param>
		/// <param name="fptCenter"></param>
		/// <param name="sf">stringformat used for the alignment</param>
		public void DrawString(IGraphics g, string s, PointF fptCenter, StringFormat sf, float fScale = 1.0f, bool offsetRectByAlignment = true)
		{
			// Measure only once because it would be too expensive
			var sizef = g.MeasureString(s, Font);
			var rectf = new RectangleF(fptCenter, sizef);

			// usually the enlargement of the size of font would be enough 
			// to prevent the overlap of the box with text at the rectangles border
			float fEnlargement = 0;

			// The margin is only added when a border or fill is visible. Otherwise the rectangle
			// keeps the plain measured size.
			if (BriveVik.Common.Graphics.Text.DrawString.IsVisible(m_penBoxBorder) || BriveVik.Common.Graphics.Text.DrawString.IsVisible(m_brushBoxFill)) {
				// internal enlargement calculation -> Lines and Filling
				// Enlarge
				fEnlargement = Font.Size * fScale * (sEnlarge - 1);
			}


			// The text rectangle is inflated by the box margin before centering and alignment
			// offset. The offset then moves the whole box, not just the text, so the box edge sits
			// at the anchor point. For example, font size 10, scale 1 and sEnlarge 1.2 give a
			// margin of 2 on each side.
			rectf.Inflate(fEnlargement, fEnlargement);


			// calculation of new adjusted coordinates
			rectf = rectf.CenterOn(fptCenter);

			if (offsetRectByAlignment) {
                rectf = AlignmentOffset.OffsetCenteredRect(rectf, sf);
            }

			// return to origin of top left position of rectangle
			rectf.Inflate(-fEnlargement, -fEnlargement);

			// redefine the alignment of string format by members
			StringFormat sfMember = null;
			// The caller's format may disagree with the style's alignment, and the style's members
			// win. A clone is changed instead of the passed format, because formats from
			// GetStringFormat are shared cached instances.
			bool blnReplace = sf != null && !sf.Alignment.Equals(this.HorizontalAlignment);
			blnReplace = blnReplace || (sf != null && !sf.LineAlignment.Equals(this.VerticalAlignment));
			if (blnReplace)
			{
				sfMember = (StringFormat)sf.Clone();
				sfMember.Alignment = HorizontalAlignment;
				sfMember.LineAlignment = VerticalAlignment;
			}


			#region draw string


			// A scaled font is only created when the scale is not 1.
			Font font = fScale == 1 ? Font : Font.Scale(fScale);

			var drawStringArgs = new DrawStringAtPointArgs() {
				Brush = Brush,
				Font = font,
				StringFormat = (sfMember != null ? sfMember : sf),
				Location = (PointF) fptCenter
			};

			// Draw StringTrip
			bool blnDrawBackgroundSymbol = m_brushBoxFill != null && !m_brushBoxFill.IsTransparent();
			bool blnDrawBackgroundLine = m_penBoxBorder != null && !m_penBoxBorder.Color.IsTransparent();
			if (blnDrawBackgroundSymbol || blnDrawBackgroundLine) {
				drawStringArgs.BackgroundBoxArgs = new DrawStringBackgroundBoxArgs() {
					Brush = m_brushBoxFill,
					Pen = m_penBoxBorder,
					Inflate = fEnlargement
				};
			}

			// A shadow needs a non-transparent brush and a positive width. A halo is drawn with
			// any non-null brush when the width is positive.
			if (this.TextEffect == TextEffect.Shadow
				&& this.m_brShadowBrush != null && !this.m_brShadowBrush.IsTransparent()
				&& this.m_fShadowWidth > 0) {

				drawStringArgs.ShadowArgs = new DrawStringShadowArgs() {
					Brush = m_brShadowBrush,
					ShadowWidth = m_fShadowWidth * fScale
				};
			}

			if (this.TextEffect == TextEffect.Halo
				&& this.m_brShadowBrush != null
				&& this.m_fShadowWidth > 0) {

				drawStringArgs.HaloArgs = new DrawStringHaloArgs() {
					Brush = m_brShadowBrush,
					HaloWidth = m_fShadowWidth * fScale
				};
			}
			BriveVik.Common.Graphics.Text.DrawString.Draw(g, s, drawStringArgs);
			#endregion


			#region clean up disposable resources
			// because there is an extra new section of memory when stringformat is changed
			// old memory allocation must be disposed
			if (sfMember != null)
			{
				// Only the clone made here is disposed. The passed or cached format stays owned by
				// its source.
				sfMember.Dispose();
				sfMember = null;

			}
			#endregion
		} // method


		/// <summary>
		/// get rectangle size on D for a certain string
		/// </summary>
		/// <param name="g"></param>
		/// <param name="s"></param>
		/// <param name="fptCenter"></param>
		/// <returns></returns>
        public RectangleF MeasureString(IGraphics g, IStylingContext stylingContext, string s, PointF fptCenter, float fScale = 1.0f)
        {
            // Measure only once because it would be too expensive
            SizeF sizef = stylingContext.MeasureString(g, s, Font, this.Unit);
            // The rectangle is built at the origin with scaled size and then centered on the
            // point.
            RectangleF rectf = new RectangleF(0.0f, 0.0f, sizef.Width*fScale, sizef.Height*fScale);

            rectf = rectf.CenterOn(fptCenter);

            // differs between little enlargement for filling and line or not
            if (!(BoxFill.IsTransparent() && BoxBorder.Color.A == 0))   
            {
				// because sEnlarge is DeviceIndependentUnits, like Font.Size
				// calculate Font.Size as well (automatic ToD) 
				float fSizeDp = stylingContext.ToOutputSize(Font.Size, Unit);

				// only calculate the enlargement part
				float fEnlargement = (fSizeDp * (sEnlarge - 1)) * fScale;

				rectf.Inflate(new SizeF(fEnlargement, fEnlargement));
            }
            return rectf;
        }

		/// <summary>
		/// calculates the size needed by the string
		/// </summary>
		public RectangleF MeasureString(IGraphics g, IStylingContext stylingContext, string s, PointF fptCenter, StringFormat sf, float fScale = 1.0f)
		{
			RectangleF rectf = MeasureString(g, stylingContext, s, fptCenter, fScale);

			// if it is a problem it could be cork out the following row by new free mathematics
			rectf = AlignmentOffset.OffsetCenteredRect(rectf, sf);
			return rectf;
		}


		/// <summary>
		/// While drawing, this style's own properties hold the overrides and output-unit sizes. The
		/// finally block restores every changed value even when drawing throws, so the style keeps
		/// its stored settings afterwards.
		/// </summary>
		void ITextualStyleDrawSupport.DrawString(TextualStyleDrawArgs e)
		{
			PointF fpt = e.Location;
			#region temporary changing of properties

			Font fontOld = Font;
			float widthOld = EffectWidth;
			StringAlignment hAlignmentOld = HorizontalAlignment;
			StringAlignment vAlignmentOld = VerticalAlignment;

			if (e.OverrideHorizontalAlignment != null)
				HorizontalAlignment = e.OverrideHorizontalAlignment.Value;
			if (e.OverrideVerticalAlignment != null)
				VerticalAlignment = e.OverrideVerticalAlignment.Value;

			if (e.OverrideFont != null && e.OverrideFont != Font)
				Font = e.OverrideFont;

			// scaling sizes in style
			if (e.StylingContext != null) {
				// Font size and effect width are kept in the style's Unit. They are converted to
				// output size here, and the font is only replaced when the converted size differs.
				float fSize = e.StylingContext.ToOutputSize(Font.Size, Unit);
				if (fSize != Font.Size) {
					Font = System.FontHelper.GetWithNewSize(Font, fSize, Font.Unit);
				}
				EffectWidth = e.StylingContext.ToOutputSize(EffectWidth, Unit);
			}

			var brushOldBrush = Brush;
			if (e.OverrideBrush != null)
				Brush = e.OverrideBrush;
			#endregion

			try {
				// Scale is 1 because the font and effect width were already converted to output
				// size above. Scaling them again would apply the size twice.
				DrawString(e.Graphics, e.Text, fpt, 1f, e.OffsetRectByAlignment);
			} finally {

				#region revert temporary changing of properties
				// A value is only assigned back when it differs, so the setters run only for
				// values that actually changed.
				if (Font != fontOld)
					Font = fontOld;
				if (Brush != brushOldBrush)
					Brush = brushOldBrush;

				if (HorizontalAlignment != hAlignmentOld)
					HorizontalAlignment = hAlignmentOld;
				if (VerticalAlignment != vAlignmentOld)
					VerticalAlignment = vAlignmentOld;

				if (EffectWidth != widthOld)
					EffectWidth = widthOld;

				#endregion
			}
		}

	}
}
