/*
 * Holds the text-effect choice and the background box (fill brush and border pen) that
 * DrawTextualSymbol uses, exposes them as property-grid entries with change notifications, and
 * saves them to and loads them from XML. The effect color and width properties pass straight
 * through to the inherited shadow color and cm width, so the shadow settings also serve as the
 * effect settings. ReadXml reads its attribute and delayed elements, then hands the remaining
 * elements to the base reader. Afterwards it infers a Shadow effect for data lacking the
 * TextEffect attribute.
 */
namespace BriveVik.Maps.Analysis.Common
{
	using System.ComponentModel;
	using System.Xml;
	using BriveVik.Common;
	using BriveVik.Common.Graphics;
	using BriveVik.Common.Graphics.Text;
	using BriveVik.Common.PropertyGrid;
	using BriveVik.Common.TypeEditors;
	using BriveVik.Common.Xml;
	using BriveVik.Drawing;
	using BriveVik.Drawing.Design;


	#region Text drawing

	public partial class TextuelleSymbolanalyseImplementation
	{
		/// <summary>
		/// Selected effect; DrawTextualSymbol reads it to choose between shadow and halo, and
		/// ShowEffektDetails tests it against None.
		/// </summary>
		private TextEffect m_textEffekt;
		private Brush m_boxFill = Brushes.Transparent;
		/// <summary>
		/// Border pen of the background box; the box is drawn when this pen or BoxFill is visible,
		/// and BoxBorderColor changes this pen's color in place.
		/// </summary>
		private Pen m_boxPen = new Pen(Color.Transparent, 0);


		#region Properties
		[CategoryRes("Effekt", 2)]
		[LTPropertyRes("Art", Order = 60), RefreshProperties(RefreshProperties.All)]
		public TextEffect EditTextEffekt
		{
			get
			{
				return m_textEffekt;
			}
			set
			{
				// Equal values return early, so no change notifications are raised for a no-op
				// assignment.
				if (EditTextEffekt == value)
				{
					return;
				}
				RaisePropertyChanging("EditTextEffekt");
				m_textEffekt = value;
				RaisePropertyChanged("EditTextEffekt");
			}
		}
		/// <summary>
		/// Referenced by name in the Condition of the effect color and width properties below.
		/// </summary>
		private bool ShowEffektDetails
		{
			get
			{
				return m_textEffekt != TextEffect.None;
			}
		}

		[CategoryRes("Effekt", 2)]
		[LTPropertyRes("EffektFarbe", Order = 61, Condition = "ShowEffektDetails")]
		[Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor)),
			TypeConverter(typeof(BriveVik.Common.TypeConverter.ColorRGBTypeConverter))]
		public Color EffektColor
		{
			get
			{
				// The effect color is kept as the inherited shadow color, which the drawing code
				// uses for both shadow and halo.
				return ShadowColor;
			}
			set
			{
				ShadowColor = value;
			}
		}

		[CategoryRes("Effekt", 2)]
		[LTPropertyRes("EffektBreite", Order = 62, Condition = "ShowEffektDetails")]
		[TypeConverter(typeof(BriveVik.Common.TypeConverter.SizeFloatConverterCmButShowPt)),
			Editor(typeof(BriveVik.Common.TypeEditors.LineWidthEditorCmButShowPt), typeof(LTTypeEditor))]
		public float EditCmEffektWidth
		{
			get
			{
				return CmShadowWidth;
			}
			set
			{
				CmShadowWidth = value;
			}
		}

		[CategoryRes("Textfeld", 1)]
		[LTPropertyRes("TextfeldFuellung", Order = 10)]
		[Editor(typeof(BrushDropDownEditor), typeof(LTTypeEditor)),
		TypeConverter(typeof(BriveVik.Common.TypeConverter.BrushRGBTypeConverter))]
		public virtual Brush BoxFill
		{
			get
			{
				return m_boxFill;
			}
			set
			{
				if (BoxFill == value)
				{
					return;
				}
				RaisePropertyChanging("BoxFill");
				m_boxFill = value;
				RaisePropertyChanged("BoxFill");
			}
		}

		[CategoryRes("Textfeld", 1)]
		[LTPropertyRes("TextfeldRahmenfarbe", Order = 11)]
		[Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor)),
			TypeConverter(typeof(BriveVik.Common.TypeConverter.ColorRGBTypeConverter))]
		public virtual Color BoxBorderColor
		{
			get
			{
				return m_boxPen.Color;
			}
			set
			{
				if (BoxBorderColor == value)
				{
					return;
				}
				RaisePropertyChanging("BoxBorderColor");
				// The existing pen is changed rather than replaced, so its other settings such as
				// width stay as they were.
				m_boxPen.Color = value;
				RaisePropertyChanged("BoxBorderColor");
			}
		}
		#endregion

		#region Xml
		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			// Presence is recorded before the enum read, so the code after ReadElements can tell
			// data without the attribute apart.
			bool hasTextEffect = helper.GetAttribute("TextEffect", (string)null) != null;
			m_textEffekt = helper.GetEnumValue<TextEffect>("TextEffect");
			// Delayed readers store the border and fill when their elements come up during
			// ReadElements; the pen replaces the field directly, while the brush goes through the
			// BoxFill setter and its notifications.
			helper.ReadDelayed("BoxBorder", (Pen p) => m_boxPen = p);
			helper.ReadDelayed("BoxFill", (Brush b) => BoxFill = b);
			helper.ReadElements(base.ReadXml);
			// Runs after the base elements are read, so shadow values are loaded; e.g. alpha 255
			// with width 0.1 turns into Shadow, while alpha 0 or width 0 leaves the read value.
			if (!hasTextEffect)
			{
				if (ShadowColor.A != 0 && CmShadowWidth > 0)
				{
					m_textEffekt = TextEffect.Shadow;
				}
			}
		}
		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
			helper.WriteEnumValue<TextEffect>("TextEffect", m_textEffekt);
			helper.WriteBaseClass(base.WriteXml);
			if (m_boxPen != null)
			{
				helper.Write("BoxBorder", m_boxPen);
			}
			if (BoxFill != null)
			{
				helper.Write("BoxFill", BoxFill);
			}
		}
		private void ReadXml(Pen p)
		{
			m_boxPen = p;
		}
		private void ReadXml(Brush b)
		{
			BoxFill = b;
		}
		#endregion
	}

	#endregion
}
