using System;
using System.ComponentModel;
using System.Linq;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Drawing.Design;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.Common.PropertyGrid;



namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
	/// <summary>
	/// Property-grid surrogate for a classified legend. Each visible property forwards to the
	/// wrapped legend. A property's Condition names a member of this class, and the row is shown
	/// only while that member allows it, so renaming a condition member silently changes which rows
	/// appear.
	/// </summary>
	[DefaultResourceClass(typeof(PropertyPages_Resources))]
	public class LegendSurrogateKlassifizierteLegende : BaseLegendSurrogate
	{
		
		/// <summary>
		/// Kept as the concrete legend type so the forwarding properties can reach
		/// classification-specific members without casting the base's reference.
		/// </summary>
		protected BriveVik.Maps.Analysis.LegendComponents.LegendKlassifizierung m_legende;
		public LegendSurrogateKlassifizierteLegende(BriveVik.Maps.Analysis.LegendComponents.LegendKlassifizierung legende): base(legende)
		{
			m_legende = legende;
		}
		
		static LegendSurrogateKlassifizierteLegende()
		{
            // The type has to be registered with the descriptor provider before a grid first
            // reflects over it, otherwise the LTPropertyRes conditions, order and resource names
            // are not applied. A static constructor guarantees that it runs once, before first
            // use.
            BriveVik.Common.PropertyGrid.LtPropertySpecTypeDescriptionProvider.Register(typeof(LegendSurrogateKlassifizierteLegende));
		}
		

		//---- Inhalt
		
		/// <summary>
		/// Gets or sets the show klassengrenzen.
		/// </summary>
		/// <value>The show klassengrenzen.</value>
		[TypeConverter(typeof(BriveVik.Maps.Analysis.LegendComponents.Internal.SpalteAnzeigenConverter))]
		[BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendInhalt.CategoryOptionaleSpalten]
		[BriveVik.Common.PropertyGrid.LTPropertyRes("Klassengrenzen", Condition = "WerteklassenOpsSinnvoll", Order = 1)]
		public bool ShowKlassengrenzen
		{
			get
			{
				return m_legende.ShowKlassengrenzen;
			}
			set
			{
				m_legende.ShowKlassengrenzen = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the show bezeichnung.
		/// </summary>
		/// <value>The show bezeichnung.</value>
		[TypeConverter(typeof(BriveVik.Maps.Analysis.LegendComponents.Internal.SpalteAnzeigenConverter))]
		[BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendInhalt.CategoryOptionaleSpalten]
		[BriveVik.Common.PropertyGrid.LTPropertyRes("Klassenbezeichnung", Condition = "Diskret", Order = 2)]
		public bool ShowBezeichnung
		{
			get
			{
				return m_legende.ShowBezeichnung;
			}
			set
			{
				m_legende.ShowBezeichnung = value;
			}
		}
		
		private bool ConditionShowBeispielwerte
		{
			get
			{
				// This is a condition member for ShowBeispielwerte. It is false when there is no
				// classification, when the classification is not classless, or when the classless
				// mode is AlleKlassen. The null check has to come first because the other two
				// terms dereference Klassifizierung.
				return m_legende.Klassifizierung != null && m_legende.Klassifizierung.Klassenlos && m_legende.Klassifizierung.KlassenlosMode != BriveVik.Classify.KlassenlosModes.AlleKlassen;
			}
		}
		
		/// <summary>
		/// Gets or sets the show beispielwerte.
		/// </summary>
		/// <value>The show beispielwerte.</value>
		[TypeConverter(typeof(BriveVik.Maps.Analysis.LegendComponents.Internal.SpalteAnzeigenConverter))]
		[BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendInhalt.CategoryOptionaleSpalten]
		[BriveVik.Common.PropertyGrid.LTPropertyRes("BeispielwerteZeigen", Condition = "ConditionShowBeispielwerte", Order = 3)]
		public bool ShowBeispielwerte
		{
			get
			{
				// There is no separate backing value here. Sample values share the ShowBezeichnung
				// flag, so toggling either property toggles both. The two rows have different
				// conditions (Diskret versus classless), so normally only one of them is visible.
				return ShowBezeichnung;
			}
			set
			{
				ShowBezeichnung = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the show belegung.
		/// </summary>
		/// <value>The show belegung.</value>
		[TypeConverter(typeof(BriveVik.Maps.Analysis.LegendComponents.Internal.SpalteAnzeigenConverter))]
		[BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendInhalt.CategoryOptionaleSpalten]
		[BriveVik.Common.PropertyGrid.LTPropertyRes("AnzahlDerGebiete", Condition = "Diskret", Order = 4)]
		public bool ShowBelegung
		{
			get
			{
				return m_legende.ShowBelegung;
			}
			set
			{
				m_legende.ShowBelegung = value;
			}
		}
		
		private bool ShowShowKlassensummeProps
		{
			get
			{
				// The class-sum column is offered only for discrete legends, and only if the
				// legend itself allows a sum column.
				return this.Diskret && m_legende.AllowUseSummeColumn();
			}
		}
		
		/// <summary>
		/// Gets or sets the show klassensumme.
		/// </summary>
		/// <value>The show klassensumme.</value>
		[TypeConverter(typeof(BriveVik.Maps.Analysis.LegendComponents.Internal.ShowKlassensummeOptionsConverter))]
		[BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendInhalt.CategoryOptionaleSpalten]
		[BriveVik.Common.PropertyGrid.LTPropertyRes("Klassensummen", Condition = "ShowShowKlassensummeProps", Order = 5)]
		public BriveVik.Maps.Analysis.LegendComponents.Internal.ShowKlassensummeOptions ShowKlassensumme
		{
			get
			{
				return m_legende.ShowKlassensumme;
			}
			set
			{
				m_legende.ShowKlassensumme = value;
			}
		}
		
		//----Zeilenauswahl 
		
		/// <summary>
		/// Gets or sets the show nonempty only.
		/// </summary>
		/// <value>The show nonempty only.</value>
		[BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendInhalt.CategoryFilterZeilen]
		[TypeConverterAttribute(typeof(Common.TypeConverter.BoolDefaultTypeConverter))]
		[BriveVik.Common.PropertyGrid.LTPropertyRes("NurBesetzteKlassen", Condition = "WerteklassenOpsSinnvoll", Order = 10)]
		public bool ShowNonemptyOnly
		{
			get
			{
				return m_legende.ShowNonemptyOnly;
			}
			set
			{
				m_legende.ShowNonemptyOnly = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the show restklasse.
		/// </summary>
		/// <value>The show restklasse.</value>
		[TypeConverter(typeof(BriveVik.Maps.Analysis.LegendComponents.Internal.ShowRestklasseModesConverter))]
		[BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendInhalt.CategoryFilterZeilen]
		[BriveVik.Common.PropertyGrid.LTPropertyRes("AnzeigeNichtKlassifizierte", Condition = "WerteklassenOpsSinnvoll", Order = 11)]
		public BriveVik.Maps.Analysis.LegendComponents.Internal.ShowRestklasseModes ShowRestklasse
		{
			get
			{
				return m_legende.ShowRestklasse;
			}
			set
			{
				m_legende.ShowRestklasse = value;
			}
		}
		
		//---------Wertebeschriftung
		
		
		/// <summary>
		/// Gets or sets the text empty von.
		/// </summary>
		/// <value>The text empty von.</value>
		[BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendInhalt.CategoryBeschriftungKlassengrenzen]
		[BriveVik.Common.PropertyGrid.LTPropertyRes("UntenOffen", Condition = "WerteklassenOpsSinnvoll", Order = 14)]
		public string TextEmptyVon
		{
			get
			{
				return m_legende.TextEmptyVon;
			}
			set
			{
				m_legende.TextEmptyVon = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the text zwischen.
		/// </summary>
		/// <value>The text zwischen.</value>
		[BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendInhalt.CategoryBeschriftungKlassengrenzen]
		[BriveVik.Common.PropertyGrid.LTPropertyRes("Zwischentexte", Condition = "WerteklassenOpsSinnvoll", Order = 15)]
		public string TextZwischen
		{
			get
			{
				return m_legende.TextZwischen;
			}
			set
			{
				m_legende.TextZwischen = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the text empty bis.
		/// </summary>
		/// <value>The text empty bis.</value>
		[BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendInhalt.CategoryBeschriftungKlassengrenzen]
		[BriveVik.Common.PropertyGrid.LTPropertyRes("ObenOffen", Condition = "WerteklassenOpsSinnvoll", Order = 16)]
		public string TextEmptyBis
		{
			get
			{
				return m_legende.TextEmptyBis;
			}
			set
			{
				m_legende.TextEmptyBis = value;
			}
		}
		
		//-------Darstellung
		
		private bool ShowUniformAspectDisplayMode
		{
			get
			{
				// The override choice only makes sense if the legend supports both modes that the
				// converter lists. If either mode is unsupported, the row stays hidden rather than
				// offering a value the legend rejects.
				bool anzeigeEinheitlichUeberschreibenVorhanden =
					m_legende.IsUniformAspectDisplayModeSupported(BriveVik.Maps.Analysis.LegendComponents.UniformAspectDisplayModes.AlwaysUseLegendSettings)
				    &&
				    m_legende.IsUniformAspectDisplayModeSupported(BriveVik.Maps.Analysis.LegendComponents.UniformAspectDisplayModes.UseAnalysisSettingIfUniform);
				// ShowNeutralBrush is an int condition, and any value above zero counts as shown.
				return (ShowForm || ShowNeutralBrush>0)
					&& anzeigeEinheitlichUeberschreibenVorhanden;
			}
		}
		
		
		/// <summary>
		/// Gets or sets the uniform aspect display mode.
		/// </summary>
		/// <value>The uniform aspect display mode.</value>
		[BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendInhalt.CategoryDarstellung]
		[BriveVik.Common.PropertyGrid.LTPropertyRes("OriginaldarstellungVerwenden", Condition = "ShowUniformAspectDisplayMode", Order = 20)]
		[TypeConverter(typeof(LegendSurrogateKlassifizierteLegende.UniformAspectDisplayModeConverter))]
		public BriveVik.Maps.Analysis.LegendComponents.UniformAspectDisplayModes UniformAspectDisplayMode
		{
			get
			{
				return m_legende.UniformAspectDisplayMode;
			}
			set
			{
				m_legende.UniformAspectDisplayMode = value;
			}
		}
		
		
		/// <summary>
		/// Gets the show form.
		/// </summary>
		/// <value>The show form.</value>
		public bool ShowForm
		{
			get
			{
				// Any exception while inspecting the classification hides the shape row instead of
				// breaking the grid.
				try
				{
					if (m_legende.Klassifizierung == null)
					{
						return false;
					}
					// When only the brush is edited and every class is classless (AlleKlassen),
					// there are no differing fill areas whose shape could be chosen.
					if (m_legende.EditedFeature == BriveVik.Classify.EditedFeature.Brush && m_legende.Klassifizierung.KlassenlosMode == BriveVik.Classify.KlassenlosModes.AlleKlassen)
					{
						return false;
					}
					// The shape row is hidden whenever the Border flag is fully set, including
					// when it is combined with other flags.
					return (m_legende.EditedFeature & BriveVik.Classify.EditedFeature.Border) != BriveVik.Classify.EditedFeature.Border;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the def rect element appearance.
		/// </summary>
		/// <value>The def rect element appearance.</value>
		[BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendInhalt.CategoryDarstellung]
		[BriveVik.Common.PropertyGrid.LTPropertyRes("FormDerFarbflaechen", Condition = "ShowForm", Order = 21)]
		[TypeConverter(typeof(Common.TypeConverter.UseBaseConverter))]
		[System.ComponentModel.MergableProperty(false)]
		public RectElementAppearance DefRectElementAppearance
		{
			get
			{
				return m_legende.DefRectElementAppearance;
			}
			set
			{
				m_legende.DefRectElementAppearance = value;
			}
		}
		
		/// <summary>
		/// Gets the show neutral brush.
		/// </summary>
		/// <value>The show neutral brush.</value>
		public int ShowNeutralBrush
		{
			get
			{
				// The neutral fill is needed only when the analysis does not itself vary the
				// brush. The result is 1 (shown) unless the Brush flags are all set in
				// EditedFeature.
				if ((m_legende.EditedFeature & BriveVik.Classify.EditedFeature.Brush) == BriveVik.Classify.EditedFeature.Brush)
				{
					return 0;
				}
				return 1;
			}
		}
		
		/// <summary>
		/// Gets or sets the neutral brush.
		/// </summary>
		/// <value>The neutral brush.</value>
		[BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendInhalt.CategoryDarstellung]
		[BriveVik.Common.PropertyGrid.LTPropertyRes("Symbolfuellung", Condition = "ShowNeutralBrush", Order = 22)]
		[Editor(typeof(Common.TypeEditors.BrushDropDownEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
		[TypeConverter(typeof(Common.TypeConverter.BrushRGBTypeConverter))]
		public BriveVik.Drawing.Brush NeutralBrush
		{
			get
			{
				return m_legende.NeutralBrush;
			}
			set
			{
				m_legende.NeutralBrush = value;
			}
		}
		
		/// <summary>
		/// Gets the show use scaled sizes.
		/// </summary>
		/// <value>The show use scaled sizes.</value>
		public int ShowUseScaledSizes
		{
			get
			{
				// The size-mode row applies only when the edited feature is exactly SizeReal and
				// the legend can adapt to scale. In every other case the result is 0, which hides
				// the row.
				if (m_legende.EditedFeature != BriveVik.Classify.EditedFeature.SizeReal)
				{
					return 0;
				}
				if (!(m_legende is BriveVik.Maps.Analysis.LegendComponents.Special.Common.IScaleAdaptedLegend))
				{
					return 0;
				}
				return 1;
			}
		}
		
		/// <summary>
		/// symbol size modes for scalable real symbols
		/// </summary>
		public enum SymbolSizeModes
		{
			
			/// <summary>
			/// original size computed from data
			/// </summary>
			Originalgroesse,
			
			/// <summary>
			/// all symbols the same size
			/// </summary>
			EinheitlicheGroesse
		}
		
		/// <summary>
		/// Gets or sets the symbol size mode.
		/// </summary>
		/// <value>The symbol size mode.</value>
		[BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendInhalt.CategoryDarstellung]
		[BriveVik.Common.PropertyGrid.LTPropertyRes("SymboleGroessendarstellung", Condition = "ShowUseScaledSizes", Order = 23)]
		[TypeConverter(typeof(LegendSurrogateKlassifizierteLegende.SymbolSizeModesConverter))]
		public SymbolSizeModes SymbolSizeMode
		{
			get
			{
				// A legend that cannot scale always reports Originalgroesse, so the converter
				// still has a valid value to display.
				if (!(m_legende is BriveVik.Maps.Analysis.LegendComponents.Special.Common.IScaleAdaptedLegend legendeSkalierung))
				{
					return SymbolSizeModes.Originalgroesse;
				}
				if (legendeSkalierung.UseScaledSizes == false)
				{
					return SymbolSizeModes.EinheitlicheGroesse;
				}
				return SymbolSizeModes.Originalgroesse;
			}
			set
			{
				if (m_legende is BriveVik.Maps.Analysis.LegendComponents.Special.Common.IScaleAdaptedLegend legendeSkalierung)
				{
					// Originalgroesse maps to UseScaledSizes = true, and EinheitlicheGroesse maps
					// to false. A legend without scale support ignores the assignment.
					legendeSkalierung.UseScaledSizes = (value == SymbolSizeModes.Originalgroesse);
				}
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether this <see cref="LegendSurrogateKlassifizierteLegende"/> is stetig.
		/// </summary>
		/// <value><c>true</c> if stetig; otherwise, <c>false</c>.</value>
		public bool Stetig
		{
			get
			{
				
				return m_legende.Stetig;
			}
		}
		
		/// <summary>
		/// Gets the legend sample value mode.
		/// </summary>
		/// <value>The legend sample value mode.</value>
		public LegendSampleValueModes LegendSampleValueMode
		{
			get
			{
				return m_legende.LegendSampleValueMode;
			}
		}
		
		/// <summary>
		/// Gets or sets the legende sample value mode_ auto manual.
		/// </summary>
		/// <value>The legende sample value mode_ auto manual.</value>
		[BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendInhalt.CategoryBeispielwerte]
		[BriveVik.Common.PropertyGrid.LTPropertyRes("Auswahl", Order = 12, Condition = "Stetig")]
		[TypeConverter(typeof(BriveVik.Maps.Analysis.LegendComponents.Internal.LegendSampleValueModesAutoManualConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public bool LegendSampleValueMode_AutoManual
		{
			get
			{
				// Auto/manual is one aspect of the combined LegendSampleValueMode value. CalcValue
				// merges the new choice into the current mode, so the other aspects (calculation,
				// smoothing) are preserved.
				return BriveVik.Maps.Analysis.LegendComponents.Internal.LegendSampleValueModesAutoManualConverter.GetValue(this.m_legende.LegendSampleValueMode);
			}
			set
			{
				// RefreshProperties.All makes the grid re-query its conditions after this setter,
				// so the Berechnung and Glaetten rows appear or disappear as soon as auto/manual
				// changes.
				this.m_legende.LegendSampleValueMode = BriveVik.Maps.Analysis.LegendComponents.Internal.LegendSampleValueModesAutoManualConverter.CalcValue(this.m_legende.LegendSampleValueMode, value);
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether the calculation modes are shown.
		/// </summary>
		/// <value><c>true</c> if the sample values are computed automatically; otherwise, <c>false</c>.</value>
		private bool ShowLegendSampleValueModeCalcModes
		{
			get
			{
				// The calculation options matter only for continuous (stetig) legends where sample
				// values are not entered manually.
				return this.Stetig && (!BriveVik.Maps.Analysis.LegendComponents.Internal.LegendSampleValueModesExtensions.IsManual(this.LegendSampleValueMode));
			}
		}
		
		/// <summary>
		/// Gets or sets the legende sample value mode_ auswahl.
		/// </summary>
		/// <value>The legende sample value mode_ auswahl.</value>
		[BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendInhalt.CategoryBeispielwerte]
		[BriveVik.Common.PropertyGrid.LTPropertyRes("Berechnung", Order = 13, Condition = "ShowLegendSampleValueModeCalcModes")]
		[TypeConverter(typeof(BriveVik.Maps.Analysis.LegendComponents.Internal.LegendSampleValueModesAuswahlConverter))]
		public BriveVik.Maps.Analysis.LegendComponents.Internal.LegendSampleValueModes LegendSampleValueMode_Berechnung
		{
			get
			{
				return BriveVik.Maps.Analysis.LegendComponents.Internal.LegendSampleValueModesAuswahlConverter.GetValue(this.m_legende.LegendSampleValueMode);
			}
			set
			{
				// Only the calculation part of the combined mode is replaced here, and the manual
				// and smoothing parts are kept.
				this.m_legende.LegendSampleValueMode = BriveVik.Maps.Analysis.LegendComponents.Internal.LegendSampleValueModesAuswahlConverter.CalcValue(this.m_legende.LegendSampleValueMode, value);
			}
		}
		
		/// <summary>
		/// Gets or sets the legende sample value mode_ glaetten.
		/// </summary>
		/// <value>The legende sample value mode_ glaetten.</value>
		[BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendInhalt.CategoryBeispielwerte]
		[BriveVik.Common.PropertyGrid.LTPropertyRes("Glaetten", Order = 14, Condition = "ShowLegendSampleValueModeCalcModes")]
		[TypeConverter(typeof(BriveVik.Maps.Analysis.LegendComponents.Internal.LegendSampleValueModesGlaettenConverter))]
		public bool LegendSampleValueMode_Glaetten
		{
			get
			{
				return BriveVik.Maps.Analysis.LegendComponents.Internal.LegendSampleValueModesGlaettenConverter.GetValue(this.m_legende.LegendSampleValueMode);
			}
			set
			{
				// Only the smoothing part of the combined mode is replaced here, and the rest of
				// the mode is kept.
				this.m_legende.LegendSampleValueMode = BriveVik.Maps.Analysis.LegendComponents.Internal.LegendSampleValueModesGlaettenConverter.CalcValue(this.m_legende.LegendSampleValueMode, value);
			}
		}
		
		/// <summary>
		/// Gets or sets the pseudo value labelling.
		/// </summary>
		/// <value>The pseudo value labelling.</value>
		[BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendInhalt.CategoryBeispielwerte]
		[BriveVik.Common.PropertyGrid.LTPropertyRes("PseudoValueLabelling", Condition = "Stetig", Order = 23)]
		[TypeConverter(typeof(BriveVik.Maps.Analysis.LegendComponents.Internal.PseudoValueLabellingModesConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public BriveVik.Maps.Analysis.LegendComponents.Internal.PseudoValueLabellingModes PseudoValueLabelling
		{
			get
			{
				return m_legende.PseudoValueLabelling;
			}
			set
			{
				// This property carries RefreshProperties.All because the value and label rows
				// below depend, through PseudoValsHaveEffect and ShowPseudoKlassBez, on the chosen
				// labelling mode.
				m_legende.PseudoValueLabelling = value;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether [pseudo values have effect].
		/// </summary>
		/// <value><c>true</c> if [pseudo values have effect]; otherwise, <c>false</c>.</value>
		public bool PseudoValsHaveEffect
		{
			get
			{
				return m_legende.PseudoValsHaveEffect;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether [show pseudo klass bez].
		/// </summary>
		/// <value><c>true</c> if [show pseudo klass bez]; otherwise, <c>false</c>.</value>
		public bool ShowPseudoKlassBez
		{
			get
			{
				return m_legende.ShowPseudoKlassBez;
			}
		}
		
		/// <summary>
		/// Gets or sets the pseudo klass val1.
		/// </summary>
		/// <value>The pseudo klass val1.</value>
		[BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendInhalt.CategoryBeispielwerte]
		[BriveVik.Common.PropertyGrid.LTPropertyRes("Wert1", Condition = "PseudoValsHaveEffect", Order = 24)]
		public string PseudoKlassVal1
		{
			get
			{
				return m_legende.PseudoKlassVal1;
			}
			set
			{
				m_legende.PseudoKlassVal1 = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the pseudo klass bez1.
		/// </summary>
		/// <value>The pseudo klass bez1.</value>
		[BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendInhalt.CategoryBeispielwerte]
		[BriveVik.Common.PropertyGrid.LTPropertyRes("BezeichnungWert1", Condition = "ShowPseudoKlassBez", Order = 25)]
		public string PseudoKlassBez1
		{
			get
			{
				return m_legende.PseudoKlassBez1;
			}
			set
			{
				m_legende.PseudoKlassBez1 = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the pseudo klass val2.
		/// </summary>
		/// <value>The pseudo klass val2.</value>
		[BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendInhalt.CategoryBeispielwerte]
		[BriveVik.Common.PropertyGrid.LTPropertyRes("Wert2", Condition = "PseudoValsHaveEffect", Order = 26)]
		public string PseudoKlassVal2
		{
			get
			{
				return m_legende.PseudoKlassVal2;
			}
			set
			{
				m_legende.PseudoKlassVal2 = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the pseudo klass bez2.
		/// </summary>
		/// <value>The pseudo klass bez2.</value>
		[BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendInhalt.CategoryBeispielwerte]
		[BriveVik.Common.PropertyGrid.LTPropertyRes("BezeichnungWert2", Condition = "ShowPseudoKlassBez", Order = 27)]
		public string PseudoKlassBez2
		{
			get
			{
				return m_legende.PseudoKlassBez2;
			}
			set
			{
				m_legende.PseudoKlassBez2 = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the pseudo klass val3.
		/// </summary>
		/// <value>The pseudo klass val3.</value>
		[BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendInhalt.CategoryBeispielwerte]
		[BriveVik.Common.PropertyGrid.LTPropertyRes("Wert3", Condition = "PseudoValsHaveEffect", Order = 28)]
		public string PseudoKlassVal3
		{
			get
			{
				return m_legende.PseudoKlassVal3;
			}
			set
			{
				m_legende.PseudoKlassVal3 = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the pseudo klass bez3.
		/// </summary>
		/// <value>The pseudo klass bez3.</value>
		[BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendInhalt.CategoryBeispielwerte]
		[BriveVik.Common.PropertyGrid.LTPropertyRes("BezeichnungWert3", Condition = "ShowPseudoKlassBez", Order = 29)]
		public string PseudoKlassBez3
		{
			get
			{
				return m_legende.PseudoKlassBez3;
			}
			set
			{
				m_legende.PseudoKlassBez3 = value;
			}
		}
		
		/// <summary>
		/// A type converter for showing uniform aspect display modes in various languages.
		/// </summary>
		public class UniformAspectDisplayModeConverter : BriveVik.Common.TypeConverter.KlartextTypeConverter
		{
			/// <summary>
			/// Initializes a new instance of the <see cref="UniformAspectDisplayModeConverter"/> class.
			/// </summary>
			public UniformAspectDisplayModeConverter(): base(
				new object[] {
				BriveVik.Maps.Analysis.LegendComponents.UniformAspectDisplayModes.AlwaysUseLegendSettings,
				BriveVik.Maps.Analysis.LegendComponents.UniformAspectDisplayModes.UseAnalysisSettingIfUniform },
				
				new string[] {
				PropertyPages_Resources.UniformAspectDisplayModes_AlwaysUseLegendSettings,
				PropertyPages_Resources.UniformAspectDisplayModes_UseAnalysisSettingIfUniform })
			{}
		}
		
		/// <summary>
		/// A type converter for showing symbol size modes in various languages.
		/// </summary>
		public class SymbolSizeModesConverter : BriveVik.Common.TypeConverter.KlartextTypeConverter
		{
			/// <summary>
			/// Initializes a new instance of the <see cref="SymbolSizeModesConverter"/> class.
			/// </summary>
			public SymbolSizeModesConverter(): base(
				new object[] {
				LegendSurrogateKlassifizierteLegende.SymbolSizeModes.Originalgroesse,
				LegendSurrogateKlassifizierteLegende.SymbolSizeModes.EinheitlicheGroesse },
				new string[] {
				PropertyPages_Resources.SymbolSizeModes_Originalgroesse,
				PropertyPages_Resources.SymbolSizeModes_EinheitlicheGroesse })
			{}
		}
	}
}
