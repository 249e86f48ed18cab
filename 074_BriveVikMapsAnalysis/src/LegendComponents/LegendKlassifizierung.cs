/*
 * Builds a four-column legend grid (sample, label, count, class sum) from a classification, with
 * one row per value class and an optional rest-class row. Most setters store the value, raise a
 * change event and call InsertChildElements, which clears all rows and rebuilds them unless
 * PreventRebuild is set. For classless classifications, GetPseudoKlassifizierung builds and caches
 * a derived classification of point classes at sample values, taking color, size and tag from the
 * class the real classification assigns to each value. This cache is dropped when the data, the
 * sample settings, the labels or the classification change. Counts and sums are computed only for
 * real classes. WriteXml and ReadXml persist the display settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using BriveVik.Classify;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Maps.Analysis.LegendComponents.WindowlessControls;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;

namespace BriveVik.Maps.Analysis.LegendComponents
{
	/// <summary>
	/// Legende, die eine Klassifizierung zeilenweise darstellt: je Werteklasse ein Farb-,
	/// Größen-, Form- oder Kombifeld, die Beschriftung (Klassengrenzen und/oder Bezeichnung),
	/// optional die Belegung und die Klassensumme. Klassenlose (stetige) Klassifizierungen werden
	/// über eine Pseudoklassifizierung aus Beispielwerten dargestellt.
	/// </summary>
	[DefaultResourceClass(typeof(BaseLegendComponent_Resources))]
	public class LegendKlassifizierung : BaseLegendComponent
	{
		#region Spalten

		/// <summary>
		/// Column indices of the grid. COL_COUNT must stay one above the highest index, because
		/// EnsureColumnCount and InsertErrorRow use it as the column count.
		/// </summary>
		protected const int COL_SAMPLE = 0;
		protected const int COL_TEXT = 1;
		protected const int COL_BELEGUNG = 2;
		protected const int COL_SUMME = 3;
		private const int COL_COUNT = 4;

		/// <summary>Breite des Musterfelds bezogen auf die Schrifthöhe.</summary>
		protected float m_cgSampleWidthFactor = 1.5f;

		#endregion

		#region Felder

		/// <summary>
		/// A flag combination: InsertSample tests Color, Size and Custom bitwise and picks the
		/// sample box from how many of them are set.
		/// </summary>
		private EditedFeature m_editedFeature = EditedFeature.Color;
		private Klassifizierung m_klassifizierung;
		/// <summary>
		/// A cache that is filled only for classless classifications. Null means that the next
		/// GetPseudoKlassifizierung call builds it again.
		/// </summary>
		private Klassifizierung m_pseudoKlassifizierung;
		/// <summary>
		/// Enumerated on every rebuild: once for the statistics of real classes, or once for the
		/// automatic sample range of classless ones. It must therefore allow repeated enumeration.
		/// </summary>
		private IEnumerable m_daten;
		private Brush m_uniformBrush;
		private object m_uniformImage;
		private string m_errorText;
		private Brush m_neutralBrush = DiagramLegendDefaults.DefaultNeutralBrush;
		private RectElementAppearance m_defRectElementAppearance = RectElementAppearance.Rect;

		private bool m_bShowKlassengrenzen = true;
		private bool m_bShowBezeichnung = false;
		private bool m_bShowBelegung = false;
		private bool m_bShowNonemptyOnly = false;
		private bool m_bShowBeispielwerte = false;
		private ShowKlassensummeOptions m_showKlassensumme = ShowKlassensummeOptions.Hide;
		private ShowRestklasseModes m_showRestklasse = ShowRestklasseModes.Hide;

		/// <summary>
		/// Connecting texts for class bounds: 10 to 20 gives "10 bis unter 20", a missing lower
		/// bound gives "unter 20", and a missing upper bound gives "10 und mehr".
		/// </summary>
		private string m_strZwischen = "bis unter";
		private string m_strEmptyVon = "unter";
		private string m_strEmptyBis = "und mehr";

		private UniformAspectDisplayModes m_uniformAspectDisplayMode = UniformAspectDisplayModes.UseAnalysisSettingIfUniform;
		private LegendSampleValueModes m_legendSampleValueMode = LegendSampleValueModesExtensions.DefaultMode;
		private PseudoValueLabellingModes m_pseudoValueLabelling = PseudoValueLabellingModes.UseValues;
		/// <summary>
		/// Three text slots for the sample values, in the current culture. In automatic mode
		/// GetSampleValues overwrites them with the computed values.
		/// </summary>
		private readonly string[] m_pseudoVals = new string[3];
		private readonly string[] m_pseudoBez = new string[3];

		#endregion

		static LegendKlassifizierung()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(LegendKlassifizierung));
		}

		public LegendKlassifizierung()
		{
			// Creates the four columns right away, so Columns[COL_*] can be indexed before the
			// first rebuild.
			EnsureColumnCount(COL_COUNT);
		}

		#region Daten und Klassifizierung

		/// <summary>
		/// Das dargestellte Merkmal (Farbe, Größe, Form oder Kombinationen).
		/// </summary>
		[Browsable(false)]
		public EditedFeature EditedFeature
		{
			get { return m_editedFeature; }
			set
			{
				// The equality check keeps an unchanged value from clearing and rebuilding every
				// row.
				if (m_editedFeature == value)
					return;
				m_editedFeature = value;
				InsertChildElements();
			}
		}

		/// <summary>
		/// Die dargestellte Klassifizierung.
		/// </summary>
		[Browsable(false)]
		public Klassifizierung Klassifizierung
		{
			get { return m_klassifizierung; }
			set
			{
				// There is no equality check here, so assigning the same classification still
				// rebuilds. The cached pseudo classification is cleared because it was derived
				// from the previous one.
				m_klassifizierung = value;
				m_pseudoKlassifizierung = null;
				InsertChildElements();
			}
		}

		/// <summary>
		/// Die klassifizierten Daten; aus ihnen werden Belegung, Klassensummen und automatische
		/// Beispielwerte berechnet.
		/// </summary>
		[Browsable(false)]
		public IEnumerable Daten
		{
			get { return m_daten; }
			set
			{
				m_daten = value;
				// Automatic sample values come from the data range, so new data makes the cached
				// pseudo classification stale.
				InvalidatePseudoKlassifizierung();
				InsertChildElements();
			}
		}

		/// <summary>Einheitlicher Pinsel der Analyse (für Legenden, die nicht die Farbe zeigen).</summary>
		[Browsable(false)]
		public Brush UniformBrush
		{
			get { return m_uniformBrush; }
			set
			{
				if (Equals(m_uniformBrush, value))
					return;
				m_uniformBrush = value;
				InsertChildElements();
			}
		}

		/// <summary>Einheitliches Symbol der Analyse (für Legenden, die nicht die Form zeigen).</summary>
		[Browsable(false)]
		public object UniformImage
		{
			get { return m_uniformImage; }
			set
			{
				if (Equals(m_uniformImage, value))
					return;
				m_uniformImage = value;
				InsertChildElements();
			}
		}

		/// <summary>Fehlertext; ist er gesetzt, zeigt die Legende nur diesen Text.</summary>
		[Browsable(false)]
		public string ErrorText
		{
			get { return m_errorText; }
			set
			{
				if (m_errorText == value)
					return;
				m_errorText = value;
				InsertChildElements();
			}
		}

		/// <summary>Klassenlose Klassifizierungen werden stetig dargestellt.</summary>
		[Browsable(false)]
		public bool Stetig
		{
			// A null classification counts as not classless, so Diskret is then true while
			// WerteklassenOpsSinnvoll is false.
			get { return m_klassifizierung != null && m_klassifizierung.Klassenlos; }
		}

		[Browsable(false)]
		public bool Diskret
		{
			get { return !Stetig; }
		}

		/// <summary>Einstellungen zu Werteklassen (Grenzen, Restklasse, ...) sind nur mit Klassen sinnvoll.</summary>
		[Browsable(false)]
		public bool WerteklassenOpsSinnvoll
		{
			get { return m_klassifizierung != null && !m_klassifizierung.Klassenlos; }
		}

		/// <summary>Klassensummen setzen numerische Daten voraus.</summary>
		public bool AllowUseSummeColumn()
		{
			if (m_daten == null || m_klassifizierung == null)
				return false;
			Type t = m_klassifizierung.DataType;
			// int, double and decimal columns allow sums. string, DateTime and other non-primitive
			// types do not.
			return t != null && t != typeof(string) && (t.IsPrimitive || t == typeof(decimal));
		}

		#endregion

		#region Darstellung

		[CategoryRes("Darstellung")]
		[LTPropertyRes("Symbolfuellung")]
		public Brush NeutralBrush
		{
			get { return m_neutralBrush; }
			set
			{
				if (Equals(m_neutralBrush, value))
					return;
				// The event is raised before the assignment, so the field still holds the old
				// value while handlers run.
				RaisePropertyChanged("NeutralBrush", m_neutralBrush, value);
				m_neutralBrush = value;
				InsertChildElements();
			}
		}

		[CategoryRes("Darstellung")]
		[LTPropertyRes("Form")]
		public virtual RectElementAppearance DefRectElementAppearance
		{
			get { return m_defRectElementAppearance; }
			set
			{
				if (m_defRectElementAppearance == value)
					return;
				RaisePropertyChanged("DefRectElementAppearance", m_defRectElementAppearance, value);
				m_defRectElementAppearance = value;
				InsertChildElements();
			}
		}

		/// <summary>Ob der Benutzer die Form der Musterfelder wählen darf.</summary>
		[Browsable(false)]
		public virtual bool UserCanSelectRectElementAppearance
		{
			get { return true; }
		}

		public virtual bool IsUniformAspectDisplayModeSupported(UniformAspectDisplayModes mode)
		{
			return true;
		}

		[CategoryRes("Darstellung")]
		[LTPropertyRes("OriginaldarstellungVerwenden")]
		public UniformAspectDisplayModes UniformAspectDisplayMode
		{
			get { return m_uniformAspectDisplayMode; }
			set
			{
				// A mode that a derived class rejects through IsUniformAspectDisplayModeSupported
				// is ignored silently, with no event and no rebuild.
				if (m_uniformAspectDisplayMode == value || !IsUniformAspectDisplayModeSupported(value))
					return;
				RaisePropertyChanged("UniformAspectDisplayMode", m_uniformAspectDisplayMode, value);
				m_uniformAspectDisplayMode = value;
				InsertChildElements();
			}
		}

		[LTPropertyRes("Klassengrenzen")]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public bool ShowKlassengrenzen
		{
			get { return m_bShowKlassengrenzen; }
			set { SetFlag(ref m_bShowKlassengrenzen, value, "ShowKlassengrenzen"); }
		}

		[LTPropertyRes("Klassenbezeichnung")]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public bool ShowBezeichnung
		{
			get { return m_bShowBezeichnung; }
			set { SetFlag(ref m_bShowBezeichnung, value, "ShowBezeichnung"); }
		}

		[LTPropertyRes("AnzahlDerGebiete")]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public bool ShowBelegung
		{
			get { return m_bShowBelegung; }
			set { SetFlag(ref m_bShowBelegung, value, "ShowBelegung"); }
		}

		[LTPropertyRes("NurBesetzteKlassen")]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public bool ShowNonemptyOnly
		{
			get { return m_bShowNonemptyOnly; }
			set { SetFlag(ref m_bShowNonemptyOnly, value, "ShowNonemptyOnly"); }
		}

		/// <summary>
		/// Zeigt bei klassenlosen Klassifizierungen drei Beispielwerte statt Minimum und Maximum.
		/// </summary>
		[LTPropertyRes("BeispielwerteZeigen")]
		[TypeConverter(typeof(SpalteAnzeigenConverter))]
		public bool ShowBeispielwerte
		{
			get { return m_bShowBeispielwerte; }
			set
			{
				if (m_bShowBeispielwerte == value)
					return;
				m_bShowBeispielwerte = value;
				InvalidatePseudoKlassifizierung();
				// For a bool, the previous value is always the negation of the new one.
				RaisePropertyChanged("ShowBeispielwerte", !value, value);
				InsertChildElements();
			}
		}

		[LTPropertyRes("Klassensummen")]
		public ShowKlassensummeOptions ShowKlassensumme
		{
			get { return m_showKlassensumme; }
			set
			{
				if (m_showKlassensumme == value)
					return;
				RaisePropertyChanged("ShowKlassensumme", m_showKlassensumme, value);
				m_showKlassensumme = value;
				InsertChildElements();
			}
		}

		[LTPropertyRes("AnzeigeNichtKlassifizierte")]
		public ShowRestklasseModes ShowRestklasse
		{
			get { return m_showRestklasse; }
			set
			{
				if (m_showRestklasse == value)
					return;
				RaisePropertyChanged("ShowRestklasse", m_showRestklasse, value);
				m_showRestklasse = value;
				InsertChildElements();
			}
		}

		[LTPropertyRes("Zwischentexte")]
		public string TextZwischen
		{
			get { return m_strZwischen; }
			set { SetText(ref m_strZwischen, value, "TextZwischen"); }
		}

		[LTPropertyRes("UntenOffen")]
		public string TextEmptyVon
		{
			get { return m_strEmptyVon; }
			set { SetText(ref m_strEmptyVon, value, "TextEmptyVon"); }
		}

		[LTPropertyRes("ObenOffen")]
		public string TextEmptyBis
		{
			get { return m_strEmptyBis; }
			set { SetText(ref m_strEmptyBis, value, "TextEmptyBis"); }
		}

		private void SetFlag(ref bool field, bool value, string name)
		{
			if (field == value)
				return;
			field = value;
			// Here the field already holds the new value when the event is raised, unlike the
			// setters that raise first.
			RaisePropertyChanged(name, !value, value);
			InsertChildElements();
		}

		private void SetText(ref string field, string value, string name)
		{
			// The comparison uses string equality, so null and "" count as different and switching
			// between them triggers a rebuild.
			if (field == value)
				return;
			string old = field;
			field = value;
			RaisePropertyChanged(name, old, value);
			InsertChildElements();
		}

		#endregion

		#region Beispielwerte (Pseudoklassifizierung)

		[LTPropertyRes("Beispielwerte")]
		[TypeConverter(typeof(LegendSampleValueModesReadOnlyConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public LegendSampleValueModes LegendSampleValueMode
		{
			get { return m_legendSampleValueMode; }
			set
			{
				if (m_legendSampleValueMode == value)
					return;
				RaisePropertyChanged("LegendSampleValueMode", m_legendSampleValueMode, value);
				m_legendSampleValueMode = value;
				InvalidatePseudoKlassifizierung();
				InsertChildElements();
			}
		}

		[LTPropertyRes("PseudoValueLabelling")]
		[TypeConverter(typeof(PseudoValueLabellingModesConverter))]
		public PseudoValueLabellingModes PseudoValueLabelling
		{
			get { return m_pseudoValueLabelling; }
			set
			{
				if (m_pseudoValueLabelling == value)
					return;
				RaisePropertyChanged("PseudoValueLabelling", m_pseudoValueLabelling, value);
				m_pseudoValueLabelling = value;
				InvalidatePseudoKlassifizierung();
				InsertChildElements();
			}
		}

		/// <summary>Die Beispielwerte werden nur im manuellen Modus vom Benutzer vorgegeben.</summary>
		[Browsable(false)]
		public bool PseudoValsHaveEffect
		{
			// Outside manual mode the stored values are outputs of GetSampleValues, so editing
			// them has no lasting effect.
			get { return Stetig && m_legendSampleValueMode.IsManual(); }
		}

		[Browsable(false)]
		public bool ShowPseudoKlassBez
		{
			get { return Stetig && m_pseudoValueLabelling == PseudoValueLabellingModes.UseDescriptions; }
		}

		/// <summary>
		/// Properties 1 to 3 map to array slots 0 to 2.
		/// </summary>
		public string PseudoKlassVal1 { get { return GetPseudoVal(0); } set { SetPseudoVal(0, value); } }
		public string PseudoKlassVal2 { get { return GetPseudoVal(1); } set { SetPseudoVal(1, value); } }
		public string PseudoKlassVal3 { get { return GetPseudoVal(2); } set { SetPseudoVal(2, value); } }
		public string PseudoKlassBez1 { get { return m_pseudoBez[0]; } set { SetPseudoBez(0, value); } }
		public string PseudoKlassBez2 { get { return m_pseudoBez[1]; } set { SetPseudoBez(1, value); } }
		public string PseudoKlassBez3 { get { return m_pseudoBez[2]; } set { SetPseudoBez(2, value); } }

		private string GetPseudoVal(int i)
		{
			// In automatic mode the values shown are the ones last calculated.
			if (m_pseudoKlassifizierung == null && Stetig)
				GetPseudoKlassifizierung();
			// In manual mode the text entered by the user comes back unchanged, even if it cannot
			// be parsed.
			return m_pseudoVals[i];
		}

		private void SetPseudoVal(int i, string value)
		{
			if (m_pseudoVals[i] == value)
				return;
			// The event name is built from the index so that it matches the PseudoKlassVal1..3
			// property names.
			RaisePropertyChanged("PseudoKlassVal" + (i + 1), m_pseudoVals[i], value);
			m_pseudoVals[i] = value;
			InvalidatePseudoKlassifizierung();
			InsertChildElements();
		}

		private void SetPseudoBez(int i, string value)
		{
			if (m_pseudoBez[i] == value)
				return;
			RaisePropertyChanged("PseudoKlassBez" + (i + 1), m_pseudoBez[i], value);
			m_pseudoBez[i] = value;
			// Labels are copied into the pseudo classes when they are built, so the cache has to
			// go.
			InvalidatePseudoKlassifizierung();
			InsertChildElements();
		}

		/// <summary>
		/// Verwirft die Pseudoklassifizierung; sie wird beim nächsten Aufbau neu berechnet.
		/// </summary>
		public void InvalidatePseudoKlassifizierung()
		{
			m_pseudoKlassifizierung = null;
		}

		/// <summary>
		/// Wird gerufen, nachdem eine Pseudoklassifizierung erzeugt wurde.
		/// </summary>
		protected virtual void OnPseudoKlassifizierungCreated(Klassifizierung pseudoKlassifizierung)
		{
		}

		private static bool TryParse(string s, out double d)
		{
			d = 0;
			if (string.IsNullOrWhiteSpace(s))
				return false;
			// The current culture is tried first, then the invariant culture. In a German culture
			// "1,5" parses directly, while "1.5" fails there (no thousands separators are allowed)
			// and then parses as 1.5 invariantly.
			return double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out d)
				|| double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
		}

		/// <summary>
		/// Liefert die Beispielwerte: manuell vorgegeben, sonst aus den Daten (bzw. den Grenzen der
		/// klassenlosen Klassifizierung) berechnet. Ohne <see cref="ShowBeispielwerte"/> sind es
		/// Minimum und Maximum.
		/// </summary>
		private List<double> GetSampleValues(Klassifizierung k)
		{
			var res = new List<double>();
			// Manual mode keeps up to three parsable entries and skips blank or invalid ones. If
			// none parse, the method goes on to the computed values.
			if (m_legendSampleValueMode.IsManual())
			{
				for (int i = 0; i < 3; i++)
				{
					double d;
					if (TryParse(m_pseudoVals[i], out d))
						res.Add(d);
				}
				if (res.Count > 0)
					return res;
			}

			// The classification's own range is the starting value. It is replaced by the data
			// range as soon as one numeric data value is found.
			double dMin = k.KlassenlosMin;
			double dMax = k.KlassenlosMax;
			if (m_daten != null)
			{
				bool any = false;
				foreach (object o in m_daten)
				{
					double d;
					// null, DBNull and non-numeric entries are skipped. A value that fails to
					// convert is skipped as well, not fatal.
					if (o == null || o is DBNull || !Klassifizierung.IsNumeric(o))
						continue;
					try { d = Convert.ToDouble(o, CultureInfo.InvariantCulture); }
					catch { continue; }
					// The first accepted value sets both ends; every later one widens the range.
					if (!any) { dMin = dMax = d; any = true; }
					else { dMin = Math.Min(dMin, d); dMax = Math.Max(dMax, d); }
				}
			}

			// Example for data 3, 7, 5: the result is [3, 7]; if all values equal 4, it is only
			// [4].
			if (!m_bShowBeispielwerte)
			{
				res.Add(dMin);
				if (dMax != dMin)
					res.Add(dMax);
			}
			else
			{
				double d1, d2, d3;
				// With sample values enabled, the mode's CalcValues always adds exactly three
				// values from the range.
				m_legendSampleValueMode.CalcValues(dMin, dMax, out d1, out d2, out d3);
				res.Add(d1);
				res.Add(d2);
				res.Add(d3);
			}

			// Calculated values are shown in the property grid and become the starting point of a
			// later switch to manual mode.
			if (!m_legendSampleValueMode.IsManual())
			{
				// Example: [3, 7] stores "3", "7" and null, so a slot with no computed value
				// becomes empty.
				for (int i = 0; i < 3; i++)
					m_pseudoVals[i] = i < res.Count ? res[i].ToString(CultureInfo.CurrentCulture) : null;
			}
			return res;
		}

		/// <summary>
		/// Liefert die darzustellende Klassifizierung: bei Klassen die Klassifizierung selbst,
		/// bei klassenlosen eine Pseudoklassifizierung aus den Beispielwerten.
		/// </summary>
		protected Klassifizierung GetPseudoKlassifizierung()
		{
			Klassifizierung k = m_klassifizierung;
			// A classification with classes is returned as it is. InsertChildElements compares
			// references to tell whether it got the pseudo classification.
			if (k == null || !k.Klassenlos)
				return k;
			if (m_pseudoKlassifizierung != null)
				return m_pseudoKlassifizierung;

			var pseudo = new Klassifizierung();
			// BeginInit and EndInit bracket the building, and EndInit(false) runs in finally even
			// when building throws.
			pseudo.BeginInit();
			try
			{
				pseudo.DataType = typeof(double);
				List<double> values = GetSampleValues(k);
				for (int i = 0; i < values.Count; i++)
				{
					double v = values[i];
					// The class that the real classification assigns to v supplies the look. The
					// color is copied only when it is not null; size and tag are always copied.
					Werteklasse src = k.Analyse(v);
					var wk = new Werteklasse(pseudo);
					// Each pseudo class covers exactly one value (von == bis).
					wk.von = v;
					wk.bis = v;
					if (src != null)
					{
						if (src.farbe != null)
							wk.farbe = src.farbe;
						wk.Symbolsize = src.Symbolsize;
						wk.Tag = src.Tag;
					}
					// Only the first three classes can take a user label. Any others, and any
					// unlabelled ones, show the formatted value.
					string bez = i < 3 ? m_pseudoBez[i] : null;
					wk.bezeichnung = (m_pseudoValueLabelling == PseudoValueLabellingModes.UseDescriptions && !string.IsNullOrEmpty(bez))
						? bez
						: FormatValue(v);
					pseudo.InsertKlasse(pseudo.Count, wk);
				}
				// The pseudo classification gets a clone of the real rest class, not the same
				// object.
				pseudo.Restklasse = (Werteklasse)k.Restklasse.Clone();
			}
			finally
			{
				pseudo.EndInit(false);
			}

			// The result is cached before the hook runs, so an override calling
			// GetPseudoKlassifizierung gets this instance back instead of a new build.
			m_pseudoKlassifizierung = pseudo;
			OnPseudoKlassifizierungCreated(pseudo);
			return pseudo;
		}

		#endregion

		#region Formatierung

		/// <summary>
		/// Formatiert einen Wert für die Beschriftung. Abgeleitete Klassen formatieren nach den
		/// Regeln der Analyse.
		/// </summary>
		protected virtual string FormatValue(object obj)
		{
			// null and DBNull give "", anything else its ToString(); derived classes override this
			// for analysis-specific formats.
			if (obj == null || obj is DBNull)
				return string.Empty;
			return obj.ToString();
		}

		/// <summary>
		/// Beschriftung einer Werteklasse aus Klassengrenzen und/oder Bezeichnung.
		/// </summary>
		protected virtual string GetKlassenText(Werteklasse wk, bool bPseudo)
		{
			if (bPseudo)
				return wk.bezeichnung ?? string.Empty;

			string grenzen = null;
			// Bounds are also computed when the label is hidden or empty, so a row never ends up
			// without text just because its label is missing.
			if (m_bShowKlassengrenzen || !m_bShowBezeichnung || string.IsNullOrEmpty(wk.bezeichnung))
			{
				// With no bounds at all, the label stands in the bounds position.
				if (wk.von == null && wk.bis == null)
					grenzen = wk.bezeichnung;
				else if (Equals(wk.von, wk.bis))
					grenzen = FormatValue(wk.von);
				else if (wk.von == null)
					grenzen = JoinText(m_strEmptyVon, FormatValue(wk.bis));
				else if (wk.bis == null)
					grenzen = JoinText(FormatValue(wk.von), m_strEmptyBis);
				else
					grenzen = JoinText(JoinText(FormatValue(wk.von), m_strZwischen), FormatValue(wk.bis));
			}

			// Returns the bounds alone when no label is shown, or when the bounds text is the
			// label itself (the no-bounds case above).
			if (!m_bShowBezeichnung || string.IsNullOrEmpty(wk.bezeichnung) || grenzen == wk.bezeichnung)
				return grenzen ?? string.Empty;
			// Returns the label alone when bounds are off or yield nothing.
			if (string.IsNullOrEmpty(grenzen) || !m_bShowKlassengrenzen)
				return wk.bezeichnung;
			// Both parts, for example "10 bis unter 20 niedrig".
			return grenzen + " " + wk.bezeichnung;
		}

		private static string JoinText(string a, string b)
		{
			// Empty parts are dropped together with their space: with TextEmptyVon set to "", a
			// class below 20 shows just "20".
			if (string.IsNullOrEmpty(a))
				return b ?? string.Empty;
			if (string.IsNullOrEmpty(b))
				return a;
			return a + " " + b;
		}

		#endregion

		#region Musterfelder

		/// <summary>Ob Kombifelder in der Größe des Objekts gezeichnet werden.</summary>
		protected virtual bool UseScaledCombiBoxes()
		{
			return false;
		}

		/// <summary>Rechnet eine Symbolgröße der Analyse in die Maßeinheit der Legende um.</summary>
		protected virtual float GetSymbolsizeInMeasurementUnits(float fSymbolsize)
		{
			return fSymbolsize;
		}

		/// <summary>
		/// Größe eines Musterfelds für den CustomTag einer Werteklasse bei der maximalen Höhe f.
		/// </summary>
		protected SizeF GetBoxSizeForTag(object tag, float f)
		{
			// Images adapt to an f by f square. Line styles get a width of four font sizes scaled
			// by GetCmPerCoord, at height f. Anything else is an f by f square.
			TransparentImage img = tag as TransparentImage;
			if (img != null)
				return img.GetAdaptedSize(new SizeF(f, f));
			if (tag is EditableLineStyle)
				return new SizeF(Font.Size * 4.0f * LayoutMetricHelper.GetCmPerCoord(this), f);
			return new SizeF(f, f);
		}

		private SizeF DefaultBoxExtent
		{
			get
			{
				// Without a font the height is 10: 10 * 1.5 gives a 15 by 10 box.
				float h = Font != null ? Font.Size : 10f;
				return new SizeF(h * m_cgSampleWidthFactor, h);
			}
		}

		/// <summary>Farbfeld.</summary>
		protected virtual void InsertColorBox(int spalte, int zeile, Brush brush)
		{
			bool bNew;
			FixedSizeRect r = GetSubItem<FixedSizeRect>(spalte, zeile, out bNew);
			// A class without a color falls back to the neutral brush.
			r.Fill = brush ?? m_neutralBrush;
			r.RectElementAppearance = m_defRectElementAppearance;
			r.MeasurementUnit = MetricUnitEx.World;
			r.FixedExtent = DefaultBoxExtent;
			// Color boxes keep a fixed size; only size and scaled combi boxes are tied to this
			// object's size logic.
			r.ObjNonlinearSizeLogic = null;
			// The inner border is set only when GetSubItem reports a new element.
			if (bNew)
				r.Border = InnerBorders;
			SetChild(spalte, zeile, r);
		}

		/// <summary>Größenfeld (Symbolgröße in Maßeinheiten der Legende).</summary>
		protected virtual void InsertSizeBox(int spalte, int zeile, float fSymbolsize, Brush br)
		{
			bool bNew;
			FixedSizeRect r = GetSubItem<FixedSizeRect>(spalte, zeile, out bNew);
			r.Fill = br ?? m_neutralBrush;
			r.RectElementAppearance = m_defRectElementAppearance;
			r.MeasurementUnit = MetricUnitEx.World;
			r.FixedExtent = new SizeF(fSymbolsize, fSymbolsize);
			// Null when this legend does not implement INonlinearGraphicScaleDependentSizeLogic.
			r.ObjNonlinearSizeLogic = this as INonlinearGraphicScaleDependentSizeLogic;
			r.NonlinearGraphicScaleSizingBehaviour = GetNonlinearGraphicScaleSizingBehaviour();
			if (bNew)
				r.Border = InnerBorders;
			SetChild(spalte, zeile, r);
		}

		/// <summary>Formfeld (Symbol der Werteklasse).</summary>
		protected virtual void InsertPictureBox(int spalte, int zeile, object obj)
		{
			InsertCombiBox(spalte, zeile, UniformOrNeutralBrush, Font != null ? Font.Size : 10f, false, obj);
		}

		/// <summary>Kombifeld aus Pinsel, Größe und Symbol.</summary>
		protected virtual void InsertCombiBox(int spalte, int zeile, Brush farbe, float fGroesse, bool scaleBox, object obj)
		{
			bool bNew;
			FixedSizeCombiImage ci = GetSubItem<FixedSizeCombiImage>(spalte, zeile, out bNew);
			// The fallback order is the given brush, then the neutral brush, then transparent.
			ci.Brush = farbe ?? m_neutralBrush ?? PredefinedBrushes.Transparent;
			ci.DrawableObject = obj;
			ci.MeasurementUnit = MetricUnitEx.World;
			// Unscaled boxes take the font size as their maximum height, and fGroesse only when
			// there is no font.
			ci.FixedExtent = scaleBox ? GetBoxSizeForTag(obj, fGroesse) : GetBoxSizeForTag(obj, Font != null ? Font.Size : fGroesse);
			ci.ObjNonlinearSizeLogic = scaleBox ? this as INonlinearGraphicScaleDependentSizeLogic : null;
			ci.NonlinearGraphicScaleSizingBehaviour = GetNonlinearGraphicScaleSizingBehaviour();
			SetChild(spalte, zeile, ci);
		}

		private Brush UniformOrNeutralBrush
		{
			get
			{
				// The analysis brush is used only in the UseAnalysisSettingIfUniform mode and only
				// if one has been set.
				if (m_uniformAspectDisplayMode == UniformAspectDisplayModes.UseAnalysisSettingIfUniform && m_uniformBrush != null)
					return m_uniformBrush;
				return m_neutralBrush;
			}
		}

		private object UniformOrDefaultImage
		{
			get
			{
				if (m_uniformAspectDisplayMode == UniformAspectDisplayModes.UseAnalysisSettingIfUniform)
					return m_uniformImage;
				return null;
			}
		}

		/// <summary>Musterfeld einer Zeile je nach dargestelltem Merkmal.</summary>
		private void InsertSample(int spalte, int zeile, Werteklasse wk)
		{
			bool bColor = (m_editedFeature & EditedFeature.Color) != 0;
			bool bSize = (m_editedFeature & EditedFeature.Size) != 0;
			bool bCustom = (m_editedFeature & EditedFeature.Custom) != 0;
			// Example: Color | Size gives 2 features and a combi box; Size alone gives a size box.
			int nFeatures = (bColor ? 1 : 0) + (bSize ? 1 : 0) + (bCustom ? 1 : 0);

			// When the legend does not show color, every row gets the same uniform or neutral
			// brush.
			Brush brush = bColor ? wk.farbe : UniformOrNeutralBrush;
			if (nFeatures > 1)
			{
				bool scale = bSize && UseScaledCombiBoxes();
				// Without Size in the features, the combi box takes the font height, or 10 without
				// a font.
				float f = bSize ? GetSymbolsizeInMeasurementUnits((float)wk.Symbolsize) : (Font != null ? Font.Size : 10f);
				InsertCombiBox(spalte, zeile, brush, f, scale, bCustom ? wk.Tag : UniformOrDefaultImage);
			}
			else if (bSize)
			{
				InsertSizeBox(spalte, zeile, GetSymbolsizeInMeasurementUnits((float)wk.Symbolsize), brush);
			}
			else if (bCustom)
			{
				InsertPictureBox(spalte, zeile, wk.Tag ?? UniformOrDefaultImage);
			}
			else if (UniformOrDefaultImage != null)
			{
				// Color only, or no feature at all: if the analysis has a uniform symbol, it is
				// drawn in the class color; otherwise a plain color box is used.
				InsertCombiBox(spalte, zeile, brush, Font != null ? Font.Size : 10f, false, UniformOrDefaultImage);
			}
			else
			{
				InsertColorBox(spalte, zeile, brush);
			}
		}

		private void InsertTextBox(int spalte, int zeile, string text)
		{
			bool bNew;
			FixedTextElement te = GetSubItem<FixedTextElement>(spalte, zeile, out bNew);
			te.Text = text ?? string.Empty;
			// Empty label text still takes up a minimal box instead of collapsing.
			te.EmptyStringSizing = TextElement.EmptyStringSizingModes.TreatAsMinimalBox;
			te.HorizontalAlignment = StringAlignment.Near;
			te.Font = Font;
			SetChild(spalte, zeile, te);
		}

		#endregion

		#region Aufbau

		protected override bool PreventRebuild
		{
			get { return base.PreventRebuild; }
		}

		/// <summary>Baut die Legende neu auf.</summary>
		public void Refresh()
		{
			InsertChildElements();
		}

		/// <summary>
		/// Baut alle Zeilen aus der Klassifizierung auf: je Werteklasse Musterfeld, Beschriftung,
		/// Belegung und Klassensumme; die Restklasse je nach <see cref="ShowRestklasse"/>.
		/// </summary>
		protected void InsertChildElements()
		{
			// ReadXml sets PreventRebuild, so settings read one by one do not trigger partial
			// rebuilds.
			if (PreventRebuild)
				return;

			BeginInit();
			try
			{
				// Every row is removed first. The cells are then refilled from the current state.
				Rows.Clear();
				EnsureColumnCount(COL_COUNT);

				if (!string.IsNullOrEmpty(m_errorText))
				{
					// An error text replaces the whole legend. The return still runs the finally
					// block, so EndInit and Rebuild take place.
					InsertErrorRow();
					return;
				}

				Klassifizierung k = GetPseudoKlassifizierung();
				if (k == null)
					return;
				// true only when k was built from sample values.
				bool bPseudo = k != m_klassifizierung;

				// Belegung und Summen je Klasse; Index k.Count steht für die Restklasse.
				int[] counts = new int[k.Count + 1];
				double[] sums = new double[k.Count + 1];
				double total = 0;
				// Counts and sums are computed only for real classes with data, and only if some
				// count, non-empty or sum option needs them.
				bool bNeedStats = !bPseudo && m_daten != null &&
					(m_bShowBelegung || m_bShowNonemptyOnly || m_showKlassensumme != ShowKlassensummeOptions.Hide);
				if (bNeedStats)
				{
					bool bSum = AllowUseSummeColumn();
					foreach (object o in m_daten)
					{
						int idx = k.AnalyseIndex(o);
						// Out-of-range results go to the rest slot. With 3 classes, -1 or 3 both
						// land in slot 3.
						if (idx < 0 || idx >= k.Count)
							idx = k.Count;
						counts[idx]++;
						// Every value is counted, but only numeric ones that convert are added to
						// the sums.
						if (bSum && o != null && !(o is DBNull) && Klassifizierung.IsNumeric(o))
						{
							try
							{
								double d = Convert.ToDouble(o, CultureInfo.InvariantCulture);
								sums[idx] += d;
								total += d;
							}
							catch (FormatException) { }
							catch (InvalidCastException) { }
						}
					}
				}

				var entries = new List<int>();
				// The rest class goes first or last as configured. Pseudo classifications never
				// get a rest row.
				if (!bPseudo && m_showRestklasse == ShowRestklasseModes.ShowBefore)
					entries.Add(k.Count);
				for (int i = 0; i < k.Count; i++)
					entries.Add(i);
				if (!bPseudo && m_showRestklasse == ShowRestklasseModes.ShowAfter)
					entries.Add(k.Count);

				bool bBelegungCol = false, bSummeCol = false;
				float rowHeight = Font != null ? Font.Size : 10f;
				foreach (int idx in entries)
				{
					Werteklasse wk = idx < k.Count ? k[idx] : k.Restklasse;
					// Skips the rest row when the classification has no rest class.
					if (wk == null)
						continue;
					// Hiding empty classes works only when statistics were computed; otherwise
					// every class is shown.
					if (bNeedStats && m_bShowNonemptyOnly && counts[idx] == 0)
						continue;

					var row = new GridRow();
					row.PreferredHeight = rowHeight;
					row.VerticalAlign = GridCellAlignment.Center;
					Rows.Add(row);
					int z = row.Index;

					InsertSample(COL_SAMPLE, z, wk);
					InsertTextBox(COL_TEXT, z, GetKlassenText(wk, bPseudo));

					if (bNeedStats && m_bShowBelegung)
					{
						InsertTextBox(COL_BELEGUNG, z, "(" + counts[idx].ToString(CultureInfo.CurrentCulture) + ")");
						bBelegungCol = true;
					}
					else
						ClearChild(COL_BELEGUNG, z);

					if (bNeedStats && m_showKlassensumme != ShowKlassensummeOptions.Hide && AllowUseSummeColumn())
					{
						string abs = FormatValue(sums[idx]);
						// Example: sum 25 of total 200 gives 0.125, which P1 formats as "12.5 %"
						// or "12,5 %" depending on culture. A total of zero leaves the percentage
						// empty.
						string pct = total != 0 ? (sums[idx] / total).ToString("P1", CultureInfo.CurrentCulture) : string.Empty;
						string s;
						switch (m_showKlassensumme)
						{
							case ShowKlassensummeOptions.Absolute: s = abs; break;
							case ShowKlassensummeOptions.Percentual: s = pct; break;
							// Both parts, for example "25 (12,5 %)"; without a percentage only the
							// absolute sum.
							default: s = string.IsNullOrEmpty(pct) ? abs : abs + " (" + pct + ")"; break;
						}
						InsertTextBox(COL_SUMME, z, s);
						bSummeCol = true;
					}
					else
						ClearChild(COL_SUMME, z);
				}

				Columns[COL_SAMPLE].HorizontalAlign = GridCellAlignment.Center;
				Columns[COL_SAMPLE].PreferredWidth = rowHeight * m_cgSampleWidthFactor;
				Columns[COL_TEXT].HorizontalAlign = GridCellAlignment.Left;
				Columns[COL_BELEGUNG].HorizontalAlign = GridCellAlignment.Right;
				Columns[COL_SUMME].HorizontalAlign = GridCellAlignment.Right;
				Columns[COL_SAMPLE].Visible = true;
				Columns[COL_TEXT].Visible = true;
				// The count and sum columns are shown only if at least one row filled them.
				Columns[COL_BELEGUNG].Visible = bBelegungCol;
				Columns[COL_SUMME].Visible = bSummeCol;
			}
			finally
			{
				EndInit();
				// The rebuild runs after EndInit even after an early return or an exception.
				base.Rebuild();
			}
		}

		private void InsertErrorRow()
		{
			var row = new GridRow();
			Rows.Add(row);
			bool bNew;
			LegendErrorElement e = GetSubItem<LegendErrorElement>(COL_SAMPLE, row.Index, out bNew);
			e.ErrorText = m_errorText;
			e.Font = Font;
			SetChild(COL_SAMPLE, row.Index, e);
			// Only the sample column stays visible, and it holds the error element.
			for (int c = 1; c < COL_COUNT; c++)
				Columns[c].Visible = false;
		}

		#endregion

		#region IXmlSerializable

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper xw = new LTXmlWriterHelper(writer);
			xw.WriteAttributeString("ShowKlassengrenzen", m_bShowKlassengrenzen);
			xw.WriteAttributeString("ShowBezeichnung", m_bShowBezeichnung);
			xw.WriteAttributeString("ShowBelegung", m_bShowBelegung);
			xw.WriteAttributeString("ShowNonemptyOnly", m_bShowNonemptyOnly);
			xw.WriteAttributeString("ShowBeispielwerte", m_bShowBeispielwerte);
			xw.WriteEnumValue("ShowKlassensumme", m_showKlassensumme);
			xw.WriteEnumValue("ShowRestklasse", m_showRestklasse);
			xw.WriteAttributeString("TextZwischen", m_strZwischen);
			xw.WriteAttributeString("TextEmptyVon", m_strEmptyVon);
			xw.WriteAttributeString("TextEmptyBis", m_strEmptyBis);
			xw.WriteEnumValue("DefRectElementAppearance", m_defRectElementAppearance);
			xw.WriteEnumValue("UniformAspectDisplayMode", m_uniformAspectDisplayMode);
			xw.WriteEnumValue("LegendSampleValueMode", m_legendSampleValueMode);
			xw.WriteEnumValue("PseudoValueLabelling", m_pseudoValueLabelling);
			xw.WriteEnumValue("EditedFeature", m_editedFeature);
			for (int i = 0; i < 3; i++)
			{
				xw.WriteAttributeString("PseudoKlassVal" + (i + 1), m_pseudoVals[i]);
				xw.WriteAttributeString("PseudoKlassBez" + (i + 1), m_pseudoBez[i]);
			}
			// Attributes are written before the base content, which writes child elements.
			xw.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
			// The neutral brush is written as an element after the base content.
			xw.Write("NeutralBrush", m_neutralBrush);
		}

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper xr = new LTXmlReaderHelper(reader);
			// Fields are assigned directly, so no change events are raised. The flag also keeps
			// InsertChildElements from running until reading is done.
			PreventRebuild = true;
			try
			{
				// Each read uses the current value as its default, so a missing attribute keeps
				// the existing setting.
				m_bShowKlassengrenzen = xr.GetAttribute("ShowKlassengrenzen", m_bShowKlassengrenzen);
				m_bShowBezeichnung = xr.GetAttribute("ShowBezeichnung", m_bShowBezeichnung);
				m_bShowBelegung = xr.GetAttribute("ShowBelegung", m_bShowBelegung);
				m_bShowNonemptyOnly = xr.GetAttribute("ShowNonemptyOnly", m_bShowNonemptyOnly);
				m_bShowBeispielwerte = xr.GetAttribute("ShowBeispielwerte", m_bShowBeispielwerte);
				m_showKlassensumme = xr.GetEnumValue("ShowKlassensumme", m_showKlassensumme);
				m_showRestklasse = xr.GetEnumValue("ShowRestklasse", m_showRestklasse);
				m_strZwischen = xr.GetAttribute("TextZwischen", m_strZwischen);
				m_strEmptyVon = xr.GetAttribute("TextEmptyVon", m_strEmptyVon);
				m_strEmptyBis = xr.GetAttribute("TextEmptyBis", m_strEmptyBis);
				m_defRectElementAppearance = xr.GetEnumValue("DefRectElementAppearance", m_defRectElementAppearance);
				m_uniformAspectDisplayMode = xr.GetEnumValue("UniformAspectDisplayMode", m_uniformAspectDisplayMode);
				m_legendSampleValueMode = xr.GetEnumValue("LegendSampleValueMode", m_legendSampleValueMode);
				m_pseudoValueLabelling = xr.GetEnumValue("PseudoValueLabelling", m_pseudoValueLabelling);
				m_editedFeature = xr.GetEnumValue("EditedFeature", m_editedFeature);
				for (int i = 0; i < 3; i++)
				{
					m_pseudoVals[i] = xr.GetAttribute("PseudoKlassVal" + (i + 1), m_pseudoVals[i]);
					m_pseudoBez[i] = xr.GetAttribute("PseudoKlassBez" + (i + 1), m_pseudoBez[i]);
				}
				// The brush is assigned through a callback when its element is read, not at this
				// point.
				xr.ReadDelayed("NeutralBrush", af => m_neutralBrush = af);
				xr.ReadElements(new XmlReaderDelegate(base.ReadXml));
			}
			finally
			{
				PreventRebuild = false;
			}
			// ReadXml does not rebuild by itself; the cleared cache is rebuilt from the loaded
			// settings on the next InsertChildElements call.
			InvalidatePseudoKlassifizierung();
		}

		#endregion
	}
}
