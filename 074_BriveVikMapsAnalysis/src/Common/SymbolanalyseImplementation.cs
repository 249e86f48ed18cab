using System;
using System.Linq;
using System.Xml;

using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Layout.Styles;

namespace BriveVik.Maps.Analysis.Common
{
	/// <summary>
	/// Symbolanalyse: Farbe, Größe und Form (Symbolbild) eines Symbols werden je aus einer
	/// Klassifizierung bestimmt. Univariat bestimmt eine einzige Klassifizierung alle drei.
	/// </summary>
	[DefaultResourceClass(typeof(SymbolanalyseImplementation_Resources))]
	public class SymbolanalyseImplementation : GenericKlassifizierteAnalyseImplementation, IIconProvider
	{
		/// <summary>Zoll pro Zentimeter.</summary>
		private const float CnstInchPerCm = 1f / 2.54f;

		private bool m_bUniform;
		private KlassifizierungMeasuremtUnits m_groesseUnit = KlassifizierungMeasuremtUnits.MeasurementTarget;
		private Color m_shadowColor = Color.FromArgb(128, Color.Gray);
		private float m_cmShadowWidth;
		private ILinearStyle m_stylePosArrows;

		static SymbolanalyseImplementation()
		{
			// The property grid shows the properties that carry LTPropertyRes, under their German names.
			LtPropertySpecTypeDescriptionProvider.Register(typeof(SymbolanalyseImplementation));
		}

		public SymbolanalyseImplementation()
		{
			// As the layers' arrows to the original position: a black line, in points as the symbol layer draws it.
			StylePosArrows = new BasicLinearStyle { Unit = Units.Point };
		}

		#region Gestaltungsmerkmale

		protected override EditedFeature[] InternalGetGestaltungsmerkmale()
		{
			return new[] { EditedFeature.Color, EditedFeature.Size, EditedFeature.Form };
		}

		protected override EditedFeature InternalGetMostImportantGestaltungsmerkmal()
		{
			return Univariat ? GetEditedFeature(0) : EditedFeature.Color;
		}

		protected override Type InternalGetTagType()
		{
			return typeof(TransparentImage);
		}

		protected override string GetKlassifizierungAttributeName(int n)
		{
			switch (n)
			{
				case 0:
					return "KlassifizierungFarbe";
				case 1:
					return "KlassifizierungGroesse";
				default:
					return "KlassifizierungForm";
			}
		}

		/// <summary>
		/// Neue Klassifizierungen bekommen den Standard-Tag der Analyse (falls es einen gibt) in
		/// jede Klasse und in die Restklasse.
		/// </summary>
		protected override void OnCreatedNewKlassifizierung(EditedFeature ef, Klassifizierung k)
		{
			base.OnCreatedNewKlassifizierung(ef, k);
			object defTag = InternalGetDefaultTag();
			if (defTag == null)
				return;
			foreach (Werteklasse wk in k.Klassen)
				wk.Tag = defTag;
			k.Restklasse.Tag = defTag;
		}

		#endregion

		#region Eigenschaften

		/// <summary>Alle Objekte bekommen dasselbe Symbol (einheitliche Symbole).</summary>
		public bool Uniform
		{
			get { return m_bUniform; }
			set
			{
				if (m_bUniform == value)
					return;
				RaisePropertyChanging(nameof(Uniform));
				m_bUniform = value;
				RaisePropertyChanged(nameof(Uniform));
			}
		}

		/// <summary>Einheit, in der die Größen der Größenklassifizierung angegeben sind.</summary>
		public KlassifizierungMeasuremtUnits KlassifizierungGroesseUnit
		{
			get { return m_groesseUnit; }
			set
			{
				if (m_groesseUnit == value)
					return;
				RaisePropertyChanging(nameof(KlassifizierungGroesseUnit));
				m_groesseUnit = value;
				RaisePropertyChanged(nameof(KlassifizierungGroesseUnit));
			}
		}

		[CategoryRes("Schatten")]
		[LTPropertyRes("Schattenfarbe", Condition = "ShowShadowProperties", Order = 1)]
		[System.ComponentModel.Editor(typeof(BriveVik.Common.TypeEditors.ColorDropDownEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
		[System.ComponentModel.TypeConverter(typeof(BriveVik.Common.TypeConverter.ColorRGBTypeConverter))]
		public Color ShadowColor
		{
			get { return m_shadowColor; }
			set
			{
				if (m_shadowColor == value)
					return;
				RaisePropertyChanging(nameof(ShadowColor));
				m_shadowColor = value;
				RaisePropertyChanged(nameof(ShadowColor));
			}
		}

		/// <summary>Schattenversatz in cm; 0 zeichnet keinen Schatten.</summary>
		[CategoryRes("Schatten")]
		[LTPropertyRes("Schattenabstand", Condition = "ShowShadowProperties", Order = 2)]
		public float CmShadowWidth
		{
			get { return m_cmShadowWidth; }
			set
			{
				if (m_cmShadowWidth == value)
					return;
				RaisePropertyChanging(nameof(CmShadowWidth));
				m_cmShadowWidth = value;
				RaisePropertyChanged(nameof(CmShadowWidth));
			}
		}

		/// <summary>Ob die Schatteneigenschaften angeboten werden.</summary>
		protected virtual bool ShowShadowProperties
		{
			get { return true; }
		}

		/// <summary>Linienstil der Pfeile zu verschobenen Symbolen; null zeichnet keine Pfeile.</summary>
		[CategoryRes("Originalpositionsanzeige")]
		[LtNestedObject]
		public ILinearStyle StylePosArrows
		{
			get { return m_stylePosArrows; }
			set
			{
				if (object.ReferenceEquals(m_stylePosArrows, value))
					return;
				RaisePropertyChanging(nameof(StylePosArrows));
				if (m_stylePosArrows != null)
					m_stylePosArrows.PropertyChanged -= StylePosArrows_PropertyChanged;
				m_stylePosArrows = value;
				if (m_stylePosArrows != null)
					m_stylePosArrows.PropertyChanged += StylePosArrows_PropertyChanged;
				RaisePropertyChanged(nameof(StylePosArrows));
			}
		}

		/// <summary>A change of the nested style (its rows on the Symbole tab) is a change of the arrows.</summary>
		private void StylePosArrows_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			RaisePropertyChanged(nameof(StylePosArrows));
		}

		/// <summary>
		/// Alle Symbole sind gleich groß, wenn die Größe nicht klassifiziert wird oder alle Klassen
		/// einschließlich der Restklasse dieselbe Größe haben.
		/// </summary>
		public bool SymbolsHaveEqualSize
		{
			get
			{
				if (Uniform)
					return true;
				var k = KlassifizierungGroesse;
				if (k == null)
					return true;
				if (k.Klassenlos)
					return false;
				double size = k.Restklasse.Symbolsize;
				return k.Klassen.All(wk => wk.Symbolsize == size);
			}
		}

		/// <summary>
		/// Klassifizierte Symbole: die Form klassifiziert mindestens zwei verschiedene Symbole.
		/// </summary>
		public bool UsesClassifiedSymbols
		{
			get
			{
				if (Uniform)
					return false;
				var k = KlassifizierungForm;
				if (k == null)
					return false;
				var tags = k.Klassen.Select(wk => wk.Tag).Concat(new[] { k.Restklasse.Tag }).Distinct().Count();
				return tags > 1;
			}
		}

		#endregion

		#region Werte je Objekt

		/// <summary>Die Symbolgröße in der Einheit der Größenklassifizierung.</summary>
		protected float GetSymbolSize(IDrawObjectDataProvider dodp)
		{
			if (KlassifizierungGroesse == null)
			{
				// Ohne Größenklassifizierung trägt die Farbklassifizierung die Größe.
				var wkf = KlassifizierungFarbe?.Analyse(dodp.WertFarbe);
				return wkf == null ? 0f : (float)wkf.Symbolsize;
			}
			return (float)GetSize(dodp);
		}

		protected virtual Brush GetSymbolBrush(IDrawObjectDataProvider dodp)
		{
			var wk = KlassifizierungFarbe?.Analyse(dodp.WertFarbe);
			return wk?.farbe;
		}

		protected TransparentImage GetSymbolImage(IDrawObjectDataProvider dodp)
		{
			var kForm = Uniform ? null : KlassifizierungForm;
			if (kForm != null)
				return kForm.Analyse(dodp.WertForm)?.Tag as TransparentImage;
			// Einheitliche oder univariate Symbole tragen ihr Bild in der Farbklassifizierung.
			return KlassifizierungFarbe?.Analyse(dodp.WertFarbe)?.Tag as TransparentImage;
		}

		#endregion

		#region Zeichnen

		public bool IsSomethingToDraw(DrawObjectAspects aspects)
		{
			if ((aspects & DrawObjectAspects.DrawObject) == DrawObjectAspects.DrawObject)
				return true;
			if ((aspects & DrawObjectAspects.DrawShadow) == DrawObjectAspects.DrawShadow)
				return ShowShadowProperties && m_cmShadowWidth > 0 && m_shadowColor.A != 0;
			return false;
		}

		/// <summary>
		/// Rechnet eine Ausgabegröße in cm in Einheiten der Zeichenfläche um (über DpiX und den
		/// Maßstab der Transformation).
		/// </summary>
		private static float CmToWorld(IGraphics g, float cm)
		{
			float pixel = cm * CnstInchPerCm * g.DpiX;
			float scale = g.Transform.Elements[0];
			return scale == 0 ? pixel : pixel / scale;
		}

		/// <summary>
		/// Zeichnet das Symbol für ein Objekt zentriert auf pt und gibt das belegte Rechteck zurück.
		/// Ohne Graphics wird nur das Rechteck in Ausgabegröße bestimmt (cm gelten dann als Einheit).
		/// </summary>
		public RectangleF DrawObject(AnalysisPaintArgs paintArgs, PointF pt, IDrawObjectDataProvider dodp, DrawObjectAspects aspects, SizeScale scale)
		{
			if (!IsSomethingToDraw(aspects))
				return RectangleF.Empty;
			if (scale == null)
				scale = new SizeScale();

			float size = GetSymbolSize(dodp);
			if (size <= 0)
				return RectangleF.Empty;

			IGraphics g = paintArgs?.Graphics;
			float w = size * scale.ScaleX;
			float h = size * scale.ScaleY;
			if (!scale.InWorldCoordinates && g != null)
			{
				w = CmToWorld(g, w);
				h = CmToWorld(g, h);
			}
			var rect = new RectangleF(pt.X - w / 2, pt.Y - h / 2, w, h);
			if (g == null)
				return rect;

			Brush brush = GetSymbolBrush(dodp) ?? Brushes.Black;
			TransparentImage image = GetSymbolImage(dodp);

			if ((aspects & DrawObjectAspects.DrawShadow) == DrawObjectAspects.DrawShadow && IsSomethingToDraw(DrawObjectAspects.DrawShadow))
			{
				float offset = CmToWorld(g, m_cmShadowWidth);
				var ptShadow = new PointF(pt.X + offset, pt.Y + offset);
				DrawSymbol(g, image, new SolidBrush(m_shadowColor), m_shadowColor, ptShadow, new SizeF(w, h));
			}

			if ((aspects & DrawObjectAspects.DrawObject) == DrawObjectAspects.DrawObject)
			{
				DrawSymbol(g, image, brush, CommonBrush.GetRepresentativeColor(brush), pt, new SizeF(w, h));
			}
			return rect;
		}

		private static void DrawSymbol(IGraphics g, TransparentImage image, Brush brush, Color color, PointF pt, SizeF size)
		{
			if (image != null)
			{
				image.DrawImages(new TransparentImageDrawArgs(g, size, pt, color));
			}
			else
			{
				g.FillEllipse(brush, pt.X - size.Width / 2, pt.Y - size.Height / 2, size.Width, size.Height);
			}
		}

		#endregion

		#region IIconProvider

		/// <summary>
		/// Drei Kreise in den Farben der ersten, mittleren und letzten Farbklasse, von klein nach
		/// groß. null, wenn es keine Farbklassen gibt.
		/// </summary>
		public virtual IImage GetIcon(IconProviderArgs args)
		{
			var k = KlassifizierungFarbe;
			if (k == null || k.GetAnzahlKlassen() == 0)
				return null;
			int cls = k.GetAnzahlKlassen();
			IBitmap bmp = args.DrawingFactory.CreateBitmap(args.Size.Width, args.Size.Height);
			using (IGraphics g = args.DrawingFactory.CreateGraphics(bmp))
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				float w = args.Size.Width;
				float h = args.Size.Height;
				float[] factors = { 0.33f, 0.5f, 0.66f };
				Brush[] brushes = { k.GetKlasse(0).farbe, k.GetKlasse(cls / 2).farbe, k.GetKlasse(cls - 1).farbe };
				float x = 0;
				for (int i = 0; i < 3; i++)
				{
					float d = Math.Min(w, h) * factors[i];
					g.FillEllipse(brushes[i], x, h - d, d, d);
					x += d * 0.6f;
				}
			}
			return bmp;
		}

		#endregion

		#region IXmlSerializable

		public override void ReadXml(XmlReader reader)
		{
			var xml = new LTXmlReaderHelper(reader);
			m_bUniform = xml.GetAttribute("Uniform", m_bUniform);
			m_groesseUnit = xml.GetEnumValue("KlassifizierungGroesseUnit", m_groesseUnit);
			m_shadowColor = Color.FromArgb(xml.GetAttribute("ShadowColor", m_shadowColor.ToArgb()));
			m_cmShadowWidth = xml.GetAttribute("CmShadowWidth", m_cmShadowWidth);
			xml.ReadDelayed("StylePosArrows", (ILinearStyle s) => StylePosArrows = s);
			xml.ReadElements(base.ReadXml);
		}

		public override void WriteXml(XmlWriter writer)
		{
			var xml = new LTXmlWriterHelper(writer);
			xml.WriteAttributeString("Uniform", m_bUniform);
			xml.WriteEnumValue("KlassifizierungGroesseUnit", m_groesseUnit);
			xml.WriteAttributeString("ShadowColor", m_shadowColor.ToArgb());
			xml.WriteAttributeString("CmShadowWidth", m_cmShadowWidth);
			xml.WriteBaseClass(base.WriteXml);
			if (m_stylePosArrows != null)
				xml.Write("StylePosArrows", m_stylePosArrows);
		}

		#endregion
	}
}
