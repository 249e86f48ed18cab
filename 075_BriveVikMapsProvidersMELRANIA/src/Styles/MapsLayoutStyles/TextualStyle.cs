/*
 * Wraps an MTextdarstellung as a map text style for property-grid editing. Its properties read and
 * write the wrapped display and raise change notifications, while attributes pick editors,
 * converters and the conditions under which a property is shown. Effect colour and width live in a
 * separate EditableTextShadow rather than in the display's own shadow fields. The font setter fits
 * sizes to what the geography can store. WriteXml and ReadXml persist the settings by name.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Drawing;
using BriveVik.BrinoVik;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;
using BriveVik.Maps.Providers.MELRANIA.UI.TypeConverter;
using BriveVik.Maps.Providers.MELRANIA.UI.TypeEditors;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing.Design;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.UIElements;
using BriveVik.Common.Graphics;
using BriveVik.Common.UIServices;
using FontHelper = System.FontHelper;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles
{
	[DefaultResourceClass(typeof(MapsLayoutStyles_Resources))]
	internal class TextualStyle : BaseStyle, ITextualStyle
	{
		/// <summary>
		/// Runs once before first use, registering the type with
		/// LtPropertySpecTypeDescriptionProvider before any instance is described.
		/// </summary>
		static TextualStyle()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(TextualStyle));
		}

		/// <summary>
		/// Static, so each notice is shown at most once for all instances together. The flag is set
		/// before the dialog appears, so even a cancelled notice is not shown again.
		/// </summary>
		private static bool HinweisShadowColorShown = false;
		private static bool HinweisSchattenbreiteShown = false;

		/// <summary>
		/// Shared brush that the Brush getter recolours to the current text colour on each access.
		/// </summary>
		private SolidBrush m_br = new SolidBrush(Color.Black);
		private StringAlignmentExt m_hAlign = StringAlignmentExt.Undefined;
		private EditableTextShadow m_editableTextShadow = new EditableTextShadow();

		/// <summary>
		/// Both constructors guarantee a non-null display, which every property below dereferences
		/// without checking.
		/// </summary>
		private TextualStyle() : base(new MTextdarstellung())
		{
		}
		internal TextualStyle(MTextdarstellung td) : base(td)
		{
			if (td == null)
				throw new ArgumentNullException();
		}

		public MTextdarstellung Textdarstellung
		{
			get { return (MTextdarstellung)Darstellung; }
		}

		protected override void InternalScale(float fakX, float fakY)
		{
			// The font is scaled by the vertical factor only, and the result replaces the stored
			// font.
			base.InternalScale(fakX, fakY);
			Textdarstellung.Schriftart = FontHelper.Scale(Textdarstellung.Schriftart, fakY);
		}

		public Brush Brush
		{
			get
			{
				m_br.Color = Textdarstellung.Vg;
				return m_br;
			}
		}

		public override object Clone()
		{
			// Passes this style's own Textdarstellung instance to the new style rather than a copy
			// of it; alignment, edit permission and the effect object are then assigned across.
			TextualStyle dest = new TextualStyle(Textdarstellung);
			dest.AllowEditAusrichtung = this.AllowEditAusrichtung;
			dest.m_hAlign = this.m_hAlign;
			dest.EditableTextShadow = this.EditableTextShadow;
			return dest;
		}


		public override void WriteXml(XmlWriter writer)
		{
			// Attributes come first, then the base class data through WriteBaseClass, then
			// BackgroundColor and Font through Write. ReadXml looks each of them up by the same
			// name.
			LTXmlWriterHelper wh = new LTXmlWriterHelper(writer);
			wh.WriteAttributeString("Label", Label);
			wh.WriteAttributeString("InternalID", (int)this.InternalID);
			wh.WriteAttributeString("Visible", Visible);
			wh.WriteAttributeString("TextColor", this.TextColor);
			wh.WriteAttributeString("TextEffectColor", this.TextEffectColor);
			wh.WriteAttributeString("TextEffectBreite", TextEffectBreite);
			wh.WriteAttributeString("Border", Border);
			wh.WriteAttributeString("Shadow", Shadow);
			wh.WriteAttributeString("ScaleMin", ScaleDependentStyle.ScaleDenominatorMin);
			wh.WriteAttributeString("ScaleMax", ScaleDependentStyle.ScaleDenominatorMax);

			wh.WriteEnumValue<StringAlignmentExt>("HAlign", this.HAlign);
			// Style is derived from the display's Halo and Shadow flags, so those flags round-trip
			// through this single enum.
			wh.WriteEnumValue<MelraniaTextStyle>("MelraniaTextStyle", this.Style);

			wh.WriteBaseClass(base.WriteXml);

			wh.Write("BackgroundColor", this.BackgroundColor);
			wh.Write("Font", this.Font);
		}
		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);
			// Each GetAttribute gets the current value as its default, so a missing attribute
			// leaves that setting unchanged.
			Label = rh.GetAttribute("Label", Label);
			this.InternalID = (UInt16)rh.GetAttribute("InternalID", (int)this.InternalID);
			Visible = rh.GetAttribute("Visible", Visible);

			// These calls run through the property setters, so loading a different TextEffectColor
			// or TextEffectBreite in an interactive session can raise the one-time notice.
			TextColor = rh.GetAttribute("TextColor", TextColor);
			TextEffectColor = rh.GetAttribute("TextEffectColor", TextEffectColor);
			// TextEffectColor is read both as an attribute and through a ReadDelayed callback;
			// BackgroundColor and Font come only through callbacks.
			rh.ReadDelayed("TextEffectColor", (c) => {this.TextEffectColor = c;});
			TextEffectBreite = rh.GetAttribute("TextEffectBreite", TextEffectBreite);
			
			rh.ReadDelayed("BackgroundColor", (c) => { this.BackgroundColor = c; });
			Border = rh.GetAttribute("Border", Border);
			Shadow = rh.GetAttribute("Shadow", Shadow);

			// Any previous scale-dependent style is replaced, so scale bounds missing from the XML
			// fall back to the new DefaultScaleDependentStyle.
			this.ScaleDependentStyle = new DefaultScaleDependentStyle();
			ScaleDependentStyle.ScaleDenominatorMin = rh.GetAttribute("ScaleMin", ScaleDependentStyle.ScaleDenominatorMin);
			ScaleDependentStyle.ScaleDenominatorMax = rh.GetAttribute("ScaleMax", ScaleDependentStyle.ScaleDenominatorMax);

			this.HAlign = rh.GetEnumValue("HAlign", this.HAlign);
			this.Style = rh.GetEnumValue("MelraniaTextStyle", this.Style);

			rh.ReadDelayed("Font", (f) => { this.Font = f; });

			rh.ReadElements(base.ReadXml);
		}

		[CategoryDarstellung]
		[PropertyFont]
		[Editor(typeof(MapFontEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof(MapFontConverter))]
		public Font Font
		{
			get { return Textdarstellung.Schriftart; }
			set
			{
				// Null is ignored silently, and NaN sizes throw.
				if (value == null)
					return;

				RaisePropertyChanging("Font");

				float emSize = value.Size;
				if (float.IsNaN(emSize))
					throw new InvalidOperationException("290486505: Die Schriftgröße der Textdarstellung kann nicht umgerechnet werden.");

				MGeographie geo = this.GetService<MGeographie>();
				TraceHelper.Assert(geo != null, "Über GetService kann keine Geographie ermittelt werden: Rasterung der speicherbaren Einheiten kann nicht vorgenommen werden.");
				if (geo != null)
				{
					// The size is fitted by GetStorableDarstellungSize and then raised to at least
					// five times the minimum storable size. For example, if the storable size is 2
					// and the minimum is 0.5, the size becomes max(2, 2.5) = 2.5. Without an
					// MGeographie service only the assert fires, and the size is used unchanged.
					emSize = (float)geo.GetStorableDarstellungSize(emSize);
					emSize = Math.Max(emSize, 5 * (float)geo.GetMinimumStorableDarstellungSize());
				}
				Textdarstellung.Schriftart = new Font(value.FontFamily, emSize, value.Style, GraphicsUnit.World);

				// This runs after the new font is stored, so the raster adjustment sees the new
				// size.
				if (geo != null)
					Textdarstellung.AdjustSizesToRaster(geo);

				RaisePropertyChanged("Font");
			}
		}

		public bool AllowEditAusrichtung { get; set; }

		[CategoryDarstellung]
		[PropertyHorizontalAlign(Condition = nameof(AllowEditAusrichtung))]
		[TypeConverter(typeof(StringAlignmentExtConverter))]
		[Editor(typeof(StringAlignmentExtEditor), typeof(LTTypeEditor))]
		public StringAlignmentExt HAlign
		{
			get { return m_hAlign; }
			set
			{
				// Setting an equal value raises no notifications.
				if (this.HAlign == value)
					return;
				RaisePropertyChanging("HAlign");
				m_hAlign = value;
				RaisePropertyChanged("HAlign");
			}
		}


		[CategoryDarstellung]
		[PropertyTextColor]
		[Editor(typeof(ColorDropDownNoTransparencyEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof(ColorRGBTypeConverter))]
		public Color TextColor
		{
			get { return Textdarstellung.Vg; }
			set
			{
				RaisePropertyChanging("TextColor");
				this.Textdarstellung.Vg = value;
				RaisePropertyChanged("TextColor");
			}
		}
		
		[CategoryTextEffect]
		[PropertyTextEffect]
		[TypeConverter(typeof(MelraniaTextStyleConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public MelraniaTextStyle Style
		{
			get
			{
				// Halo takes precedence when both flags are set, and neither flag means Solid.
				if (Textdarstellung.Halo)
					return MelraniaTextStyle.Halo;
				else if (Textdarstellung.Shadow)
					return MelraniaTextStyle.Shadowed;
				else
					return MelraniaTextStyle.Solid;
			}
			set
			{
				RaisePropertyChanging("Style");
				// Each case sets at most one flag; a value outside the three cases changes nothing
				// but still raises both notifications.
				switch (value)
				{
					case MelraniaTextStyle.Solid:
					{
						Textdarstellung.Halo = false;
						Textdarstellung.Shadow = false;
					}
					break;
					case MelraniaTextStyle.Shadowed:
					{
						Textdarstellung.Halo = false;
						Textdarstellung.Shadow = true;
					}
					break;
					case MelraniaTextStyle.Halo:
					{
						Textdarstellung.Halo = true;
						Textdarstellung.Shadow = false;
					}
					break;
				}
				RaisePropertyChanged("Style");
			}
		}

		public EditableTextShadow EditableTextShadow
		{
			get { return m_editableTextShadow; }
			set { m_editableTextShadow = value; }
		}

		/// <summary>
		/// Used as the display condition for effect colour and width, which are hidden for Solid
		/// text.
		/// </summary>
		private bool ShowEffectProperties
		{
			get { return Style != MelraniaTextStyle.Solid; }
		}

		/// <summary>
		/// Listet neue Eigenschaften zur Steuerung von Effektfarbe und -breite; dabei handelt es sich um Repräsentanten für EditableTextShadow.
		/// Die Benutzung der von MTextdarstellung gebotenen Eigenschaften (ShadowColor, ShadowWidth) ist veraltet.
		/// </summary>

		[CategoryTextEffect]
		[PropertyEffectColor(Condition = nameof(ShowEffectProperties))]
		[Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof(ColorRGBTypeConverter))]
		public Color TextEffectColor
		{
			get { return m_editableTextShadow.Color; }
			set
			{
				// An unchanged colour returns before any notification. On the first change in an
				// interactive session a notice appears, and choosing Cancel leaves the colour as
				// it was.
				if (m_editableTextShadow.Color == value)
					return;

				RaisePropertyChanging("TextEffectColor");

				if (GlobalConfig.UserInteractive && !HinweisShadowColorShown)
				{
					HinweisShadowColorShown = true;
					IMessageBox mbox = this.GetService<IMessageBox>();
					IWindow parent = this.GetService<IWindow>();
					if (mbox != null && mbox.ShowMessageBox(parent, MapsLayoutStyles_Resources.PropShadowColor_HinweisLang, MapsLayoutStyles_Resources.PropShadowColor, MBButtons.OKCancel, MBIcon.Exclamation) == DlgResult.Cancel)
						return;
				}

				m_editableTextShadow.Color = value;
				RaisePropertyChanged("TextEffectColor");
			}
		}

		[CategoryTextEffect]
		[PropertyEffectWidth(Condition = nameof(ShowEffectProperties))]
		[TypeConverter(typeof(LineWidthConverter))]
		[Editor(typeof(LineWidthEditor), typeof(LTTypeEditor))]
		public float TextEffectBreite
		{
			get { return m_editableTextShadow.Width; }
			set
			{
				// Same one-time notice as TextEffectColor, tracked by its own flag.
				if (this.TextEffectBreite == value)
					return;

				RaisePropertyChanging("TextEffectBreite");

				if (GlobalConfig.UserInteractive && !HinweisSchattenbreiteShown)
				{
					HinweisSchattenbreiteShown = true;
					IMessageBox mbox = this.GetService<IMessageBox>();
					IWindow parent = this.GetService<IWindow>();
					if (mbox != null && mbox.ShowMessageBox(parent, MapsLayoutStyles_Resources.PropSchattenbreite_HinweisLang, MapsLayoutStyles_Resources.PropSchattenbreite, MBButtons.OKCancel, MBIcon.Exclamation) == DlgResult.Cancel)
						return;
				}

				m_editableTextShadow.Width = value;
				RaisePropertyChanged("TextEffectBreite");
			}
		}


		[CategoryTextfeld]
		[PropertyEnableTextBackground]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public bool EnableBackgroundSymbol
		{
			get
			{
				// An opaque or bordered display always reports true; the explicit flag only
				// matters when the display is transparent and borderless.
				if (Textdarstellung == null)
					return false;
				if (!Textdarstellung.Transparent || Textdarstellung.Border)
					return true;
				return _explicitEnableBackgroundSymbol;
			}
			set
			{
				// This setter raises no notifications of its own. False makes the display
				// transparent and clears Border through its setter, while true only clears
				// transparency and keeps the existing Hg colour.
				this._explicitEnableBackgroundSymbol = value;
				if (!value)
				{
					Textdarstellung.Transparent = true;
					Border = false;
				}
				else
				{
					Textdarstellung.Transparent = false;
				}
			}
		}

		[CategoryTextfeld]
		[PropertyFill(Order = 681, Condition = nameof(EnableBackgroundSymbol))]
		[Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof(ColorRGBTypeConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public Color BackgroundColor
		{
			// While the display is transparent this reads as Color.Transparent. Any colour with
			// alpha 0 makes the display transparent, so Color.FromArgb(0, 255, 0, 0) reads back as
			// Color.Transparent, not red.
			get { return Textdarstellung.Transparent ? Color.Transparent : Textdarstellung.Hg; }
			set
			{
				RaisePropertyChanging("BackgroundColor");
				this.Textdarstellung.Hg = value;
				this.Textdarstellung.Transparent = (value.A == 0);
				RaisePropertyChanged("BackgroundColor");
			}
		}

		bool _explicitEnableBackgroundSymbol;

		[CategoryTextfeld]
		[LTPropertyRes("Rahmen", Order = 682, Condition = nameof(EnableBackgroundSymbol))]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public bool Border
		{
			get { return Textdarstellung.Border; }
			set
			{
				RaisePropertyChanging("Border");
				this.Textdarstellung.Border = value;
				RaisePropertyChanged("Border");
			}
		}


		/// <summary>
		/// The text-field shadow is offered only when the background is both enabled and not
		/// transparent.
		/// </summary>
		public bool AllowTextfeldSchatten { get { return BackgroundColor != Color.Transparent && this.EnableBackgroundSymbol; } }

		[CategoryTextfeld]
		[LTPropertyRes("Schatten", Order = 683, Condition = nameof(AllowTextfeldSchatten))]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public bool Shadow
		{
			get { return Textdarstellung.BorderShadow; }
			set
			{
				RaisePropertyChanging("Shadow");
				Textdarstellung.BorderShadow = value;
				RaisePropertyChanged("Shadow");
			}
		}


		public override string ToString()
		{
			// With ShowInternalID above zero, the ID and Legendentext are separated by a tab.
			if (ShowInternalID > 0)
				return String.Format("{0}\t{1}", Textdarstellung.ID, Textdarstellung.Legendentext);
			else
				return Textdarstellung.Legendentext;
		}
	}
}
