/*
 * Label style for line features. It extends BasicTextualStyle2 with three settings: whether labels
 * hug the line (Anschmiegen), where labels sit relative to the line, and a minimum distance
 * between labels of the same name. Setters notify only when the value really changes. Clone builds
 * on the copy constructor and then copies the three own settings. In XML these settings are
 * attributes, written ahead of the base content.
 */
using System.ComponentModel;
using System.Xml;
using BriveVik.Common.Interfaces;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Maps.Providers.SHP.Layer.SpecialTextual
{
	[DefaultResourceClass(typeof(Layer_Resources))]
	public class TextualStyleForLines : BasicTextualStyle2, IAnschmiegenProperty
	{
		bool m_bAnschmiegen = true;
		/// <summary>
		/// Starts as Anchor.On, because On has the value 0 and is therefore the enum's default.
		/// </summary>
		Anchor m_anchor;
		/// <summary>
		/// Starts at 0, and ReadXml also falls back to 0 when the attribute is missing.
		/// </summary>
		double m_dNoDuplicatesWithin;

		static TextualStyleForLines()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(TextualStyleForLines));
		}

		public TextualStyleForLines()
			: base()
		{ }

		[CategoryRes("Allgemein")]
		[LTPropertyRes("Anschmiegen", Order = 10)]
		[RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public bool Anschmiegen
		{
			get { return m_bAnschmiegen; }
			set
			{
				// Returning early on an equal value keeps listeners from getting change events for
				// an assignment that changes nothing.
				if (value==Anschmiegen)
					return;
				RaisePropertyChanging("Anschmiegen");
				m_bAnschmiegen = value;
				RaisePropertyChanged("Anschmiegen");
			}
		}

		/// <summary>
		/// The Position entry in the property grid has its Condition bound to this value, which is
		/// 1 while Anschmiegen is set and 2 otherwise.
		/// </summary>
		public int ShowLabelPos => Anschmiegen ? 1 : 2;

		[CategoryRes("Allgemein")]
		[TypeConverter(typeof(AnchorTypeConverter))]
		[LTPropertyRes("Position", Order = 11, Condition ="ShowLabelPos")]
		public Anchor LabelPos
		{
			get { return m_anchor; }
			set {
				if (value==LabelPos)
					return;
				RaisePropertyChanging("LabelPos");
				m_anchor=value;
				RaisePropertyChanged("LabelPos");
			}
		}

		/// <summary>
		///		Ein Punktmittelpunkt wird mit gleichen Namen im geometrischen Sinn nicht doppelt beschriftet.
		///		Bei einer Linie soll das nicht der Fall sein. Hier der Mindestabstand für die Beschriftung oder 0.
		/// </summary>
		[LTPropertyRes("MindestabstandGleichnamigerLinienbeschriftungen", Order = 12)]
		[TypeConverter(typeof(SizeFloatConverterKm))]
		[CategoryRes("Allgemein")]
		public double NoDuplicatesWithin
		{
			get => m_dNoDuplicatesWithin;
			set {
				if (NoDuplicatesWithin==value)
					return;
				RaisePropertyChanging("NoDuplicatesWithin");
				m_dNoDuplicatesWithin = value;
				RaisePropertyChanged("NoDuplicatesWithin");
			}
		}

		/// <summary>
		/// Font and brush come from any BasicTextualStyle. Effect, box and alignment settings are
		/// copied only when the source is a BasicTextualStyle2. Anschmiegen, LabelPos and
		/// NoDuplicatesWithin keep their defaults here.
		/// </summary>
		public TextualStyleForLines(BasicTextualStyle bts)
			: base()
		{
			m_font = bts.Font;
			m_brush = bts.Brush;
			if (bts is BasicTextualStyle2 bts2) {
				TextEffect  = bts2.TextEffect;
				BoxBorder	= bts2.BoxBorder;
				BoxFill  	= bts2.BoxFill;
				EffectBrush	= bts2.EffectBrush;
				EffectWidth	= bts2.EffectWidth;
				HorizontalAlignment=bts2.HorizontalAlignment;
			}
		}

		public override object Clone()
		{
			TextualStyleForLines newStyle=new TextualStyleForLines(this);
			newStyle.Anschmiegen=Anschmiegen;
			newStyle.LabelPos=LabelPos;
			newStyle.NoDuplicatesWithin=NoDuplicatesWithin;
			return newStyle;
		}


		/// <summary>
		/// Initialisiert die Eigenschaften aus dem
		/// angegebenen Reader.
		/// </summary>
		/// <param name="reader">der Reader, aus dem deserialisiert werden soll</param>
		public override void ReadXml(XmlReader reader)
		{
			var rdr=new LTXmlReaderHelper(reader);
			// Attributes are taken from the current element before ReadElements descends into its
			// children. A missing Anschmiegen or Anchor keeps the current value, whereas
			// NoDuplicatesWithin falls back to 0.
			this.Anschmiegen=rdr.GetAttribute("Anschmiegen", Anschmiegen);
			this.NoDuplicatesWithin=rdr.GetAttribute("NoDuplicatesWithin", 0.0);
			// The anchor is assigned to the field directly, so no change notifications fire for
			// it.
			m_anchor = rdr.GetEnumValue<Anchor>("Anchor", m_anchor);
			rdr.ReadElements(base.ReadXml);
		}

		public override void WriteXml(XmlWriter writer)
		{
			// Attribute names match those ReadXml expects, and the base class part follows the
			// attributes.
			var wr=new LTXmlWriterHelper(writer);
			wr.WriteAttributeString("Anschmiegen", this.Anschmiegen);
			wr.WriteAttributeString("NoDuplicatesWithin", this.NoDuplicatesWithin);
			wr.WriteEnumValue<Anchor>("Anchor", m_anchor);
			wr.WriteBaseClass(base.WriteXml);
		}

		public class AnchorTypeConverter : KlartextTypeConverter
		{
			public AnchorTypeConverter()
				: base(new object[] { Anchor.Above, Anchor.On, Anchor.Below },
				new string[] { Layer_Resources.UeberDerLinie, Layer_Resources.AufDerLinie, Layer_Resources.UnterDerLinie })
			{ }
		}

		public enum Anchor
		{
			///<summary>über der Linie</summary>
			Above = 1,
			///<summary>auf der Linie</summary>
			On = 0,
			///<summary>unter der Linie</summary>
			Below = -1
		}
	}
}
