/*
 * Sorts input values into an ordered list of value classes (Werteklasse) bounded by von/bis.
 * Values that cannot be analysed, fail conversion, fall outside the forced interval or match no
 * class go to a separate Restklasse. The Gen* methods rebuild the list from a data enumeration and
 * respect ForceMin/ForcedMax; in klassenlos modes the list is ignored and Analyse builds a virtual
 * class per value from the color and size gradients. ApplyColors/ApplySizes spread the gradients
 * over the classes, and SaveColors/RestoreColors carry those settings across a regeneration.
 * Changes raise Changed, except inside BeginInit/EndInit, where they are only counted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using MathEx = System.MathEx;

using BriveVik.Classify.Helper;
using BriveVik.Common;
using BriveVik.Common.Conversion;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Classify
{
	/// <summary>
	/// Objekt, welches die Wertebereiche in die Klassen einteilt
	/// </summary>
	[Serializable]
    public class Klassifizierung : IDisposable, ICloneable, IXmlSerializable, IEnumerable<Werteklasse>, ISupportInitialize
	{
		/// <summary>
		/// Fired by RaiseChanged with this instance as sender. It does not fire while an init block
		/// is open or while a previous Changed call is still running.
		/// </summary>
		public event KlassifizierungEventHandler Changed;

		#region Fields

		/// <summary>
		/// Target type for all class bounds and forced limits. The DataType setter,
		/// UpdateWerteklassenTypes and the Gen* methods convert values to it before comparing.
		/// </summary>
		protected Type m_datentyp = DefaultDataType;
		public static Type DefaultDataType { get; } = typeof(string);
		/// <summary>
		/// Ordered class list. AnalyseIndex returns the first class that accepts a value, so the
		/// order decides the winner when classes overlap.
		/// </summary>
		protected List<Werteklasse> m_klassen;
		/// <summary>
		/// Fallback class returned by Analyse for values that no class can take; it is also the
		/// class UpdateWerteklassenTypes, CopyInto and ScaleSizes handle beside the list.
		/// </summary>
		protected Werteklasse m_restklasse;
		/// <summary>
		/// Created lazily by InaktiveKlassen. Inactive classes are copied, scaled and serialized,
		/// but Analyse never searches them.
		/// </summary>
		protected List<Werteklasse> m_inaktiveKlassen;
		/// <summary>
		/// Default comparison mode handed to Werteklasse.Analyse. Splits also uses it to decide on
		/// which side of a split an equal boundary value lands.
		/// </summary>
		protected CmpModes m_cmpMode = CmpModes.INKLUSIV_VON;
		/// <summary>
		/// Null means unbounded. When set, values below ForceMin or above ForcedMax go to the
		/// Restklasse, and generators with open bounds use them as the outermost bounds.
		/// </summary>
		protected IComparable m_forcedMin = null;
		protected IComparable m_forcedMax = null;

		/// <summary>
		/// Normalized color gradient stored by ApplyColors; GenerateVirtual samples it per value
		/// and FixIt/WriteXml expect it to be non-null.
		/// </summary>
		protected Verlauf<Color> m_farbverlauf;

		public Verlauf<Color> Farbverlauf
		{
			get
			{
				return m_farbverlauf;
			}
		}
		/// <summary>
		/// Size gradient stored by ApplySizes. In proportional klassenlos modes GenerateVirtual
		/// reads its second support point directly, so it needs at least two points there.
		/// </summary>
		protected Verlauf<double> m_groessenverlauf;

		public Verlauf<double> Groessenverlauf
		{
			get
			{
				return m_groessenverlauf;
			}
		}
		/// <summary>
		/// When true, every generator overwrites the first class's von with ForceMin and the last
		/// class's bis with ForcedMax, which leaves the outer classes open when no forced limit is
		/// set.
		/// </summary>
		private bool m_bGenerateOpenBounds = true;
		public Guid Guid { get; internal set; }
        /// <summary>
        /// Snapshot written by SaveColors and applied by RestoreColors; DeleteKlasse keeps it in
        /// step with the class list.
        /// </summary>
        protected SavedClassProps m_savedClassProps = null;
        private object tag = null;
        /// <summary>
        /// Mode and class count of the last generation, read by GenWithLastGenMode to repeat it.
        /// </summary>
        private GenModes m_lastGenmode;
        private int m_lastIntendedKlassen;
        /// <summary>
        /// None uses the class list. Direkt and the other modes make Analyse create a virtual class
        /// for each value.
        /// </summary>
        protected KlassenlosModes m_klassenlosMode = KlassenlosModes.None;
        /// <summary>
        /// Numeric range that GenerateVirtual maps onto the ratio 0..1.
        /// </summary>
        protected double m_dKlassenlosMin = 0;
        protected double m_dKlassenlosMax = 0;

        private Dictionary<string, string> m_extendedProperties = new Dictionary<string, string>();

		/// <summary>
		/// Nesting depth of BeginInit; RaiseChanged only raises the event at depth zero or below.
		/// </summary>
		private int m_nInitializing = 0;
		/// <summary>
		/// Re-entrancy guard, so a Changed handler that changes this instance does not trigger a
		/// nested Changed.
		/// </summary>
		private int m_nInChanged = 0;
        /// <summary>
        /// Number of RaiseChanged calls swallowed during an init block; EndInit(true) uses it to
        /// decide whether to raise once.
        /// </summary>
        private int m_nIgnoredChanges = 0;
		/// <summary>
		/// Static, so the setting applies to every instance through CanAnalyse.
		/// </summary>
		private static bool s_treatEmptyStringAsDBNull = true;

		/// <summary>
		/// Set when a bound or forced limit fails to convert to DataType; only the DataType setter
		/// resets it.
		/// </summary>
		public bool TypeConversionError=false;

		private KlassenlosProportionalDataChangeModes m_klassenlosProportionalDataChangeMode;

		#endregion

		#region Constructor

        /// <summary>
        /// The whole setup runs inside an init block, so the property changes below raise no event;
        /// the closing EndInit() discards the count. The result is one class without bounds,
        /// default colors and sizes, and a new Guid.
        /// </summary>
        public Klassifizierung() : base()
        {
            BeginInit();
            try
            {
                m_klassen = new List<Werteklasse>();
                m_restklasse = new Werteklasse(this)
                {
                    farbe = new SolidBrush(KlassifizierungDefaults.Current.ColorRest),
                    Symbolsize = KlassifizierungDefaults.Current.SizeCmRest,
                    bezeichnung = Klassifizierung_Resources.NichtKlassifiziert
                };

                m_forcedMin = null;
                m_forcedMax = null;

                // Also makes sure the class list is not empty before ApplyColors/ApplySizes spread
                // the gradients over it.
                this.GenEineOffeneKlasse();
                m_lastGenmode = GenModes.Gleichverteilt;
                this.m_lastIntendedKlassen = 1;

                // These calls also fill m_farbverlauf and m_groessenverlauf, which
                // GenerateVirtual, FixIt and WriteXml read without null checks.
                ApplyColors(KlassifizierungDefaults.Current.ColorFrom, KlassifizierungDefaults.Current.ColorTo);
                this.ApplySizes(KlassifizierungDefaults.Current.SizeCmFrom, KlassifizierungDefaults.Current.SizeCmTo);

                this.Guid = Guid.NewGuid();
            }
            finally
            {
                EndInit();
            }
        }

        /// <summary>
        /// Runs the default constructor first and then replaces the list with the caller's list
        /// object itself, so changes made through either reference are seen by both.
        /// </summary>
        internal Klassifizierung(List<Werteklasse> klassen) : this()
        {
            m_klassen = klassen;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Only detaches the Changed handlers; no other state is released.
        /// </summary>
        public void Dispose()
        {
            Changed = null;
        }

        #endregion;

		#region ISupportInitialize Members

		/// <summary>
		/// Calls nest; each must be matched by an EndInit before events flow again.
		/// </summary>
		public void BeginInit()
		{
			m_nInitializing++;
		}

		public void EndInit()
		{
            this.EndInit(false);            
		}

        /// <summary>
        /// Closing the outermost level clears the suppressed-change count. Only raiseChanged=true
        /// with at least one suppressed change raises Changed. Example: BeginInit, BeginInit,
        /// RaiseChanged (count 1), EndInit(true) leaves depth 1 with no event; a second
        /// EndInit(true) reaches 0 and raises once. EndInit() drops the count, which is why most
        /// callers follow it with an explicit RaiseChanged.
        /// </summary>
        public void EndInit(bool raiseChanged)
        {
			m_nInitializing--;
			if (m_nInitializing <= 0)
			{
                if (m_nIgnoredChanges > 0 && raiseChanged)
                {
                    RaiseChanged();
                }
                m_nIgnoredChanges = 0;
			}
		}

		#endregion

		#region Changed-Handling

		/// <summary>
		/// Returns immediately while a Changed call is running, and only counts the call during an
		/// init block.
		/// </summary>
		public void RaiseChanged()
		{
			if (m_nInChanged > 0) return;
			if (m_nInitializing > 0)
			{
                m_nIgnoredChanges++;
				return;
			}
			m_nInChanged++;
			try
			{
				if (m_nInitializing == 0)
					if (Changed != null) Changed(this);
			}
			finally
			{
				m_nInChanged--;
			}
		}

        /// <summary>
        /// Passes a foreign change notice into RaiseChanged, so it follows the same suppression
        /// rules.
        /// </summary>
        void WertklasseChanged(Klassifizierung sender)
        {
            this.RaiseChanged();
        }

		#endregion

		#region Eigenschaften

		/// <summary>
		/// Converts each class's bounds in place with Convert.ChangeType. A failing conversion sets
		/// TypeConversionError and leaves the failing bound as it was, and after a failing von, bis
		/// too. The Restklasse is not touched here.
		/// </summary>
		[DebuggerHidden]
		private void ChangeWerteklassenType()
		{
			foreach (Werteklasse wk in m_klassen)
			{
				try
				{
					if (wk.von != null)
						wk.von = Convert.ChangeType(wk.von, m_datentyp) as IComparable;
					if (wk.bis != null)
						wk.bis = Convert.ChangeType(wk.bis, m_datentyp) as IComparable;
				}
				catch
				{
					TypeConversionError = true;
				}
			}
		}

		public Type DataType
		{
			get
			{
				return m_datentyp;
			}
			set
			{
				// DBNull is rejected. An unsupported type only trips an assertion and is still
				// accepted.
				if (m_datentyp == value) return;
				if (value == typeof(DBNull)) throw new ArgumentException();
				if (value != null)
				{
					if (!KlassifizierungHelper.IsSupportedType(value))
					{
						TraceHelper.Assert(false, false);
					}
				}
				m_datentyp = value;
				// The setters below raise Changed themselves. The init block swallows those calls,
				// and one RaiseChanged follows at the end.
				BeginInit();
				TypeConversionError = false;
				// Each forced limit is set to null before being set back, because the setters
				// return early when the value is the same reference; this forces reconversion to
				// the new type.
				IComparable o = ForcedMax;
				ForcedMax = null;
				ForcedMax = o;
				o = ForceMin;
				ForceMin = null;
				ForceMin = o;
				ChangeWerteklassenType();
				EndInit();
				RaiseChanged();
			}
		}

		/// <summary>
		/// Format string for showing the class bounds and values (IFormattable.ToString); null or
		/// empty shows them unformatted.
		/// </summary>
		[DefaultValue(null)]
		public string FormatString { get; set; }

        [DefaultValue(CmpModes.INKLUSIV_VON)]
		public CmpModes CmpMode
		{
			get
			{
				return m_cmpMode;
			}
			set
			{
				// Raises Changed only on a real change.
				if (m_cmpMode == value) return;
				m_cmpMode = value;
				RaiseChanged();
			}
		}

		public GenModes LastGenMode
		{
			get
			{
				return m_lastGenmode;
			}
		}

		public void SetLastGenModeToBenutzerdefiniert()
		{
			// Raises Changed only when the mode actually switches.
			bool bChanged = m_lastGenmode != GenModes.Benutzerdefiniert;
			m_lastGenmode = GenModes.Benutzerdefiniert;
			if (bChanged) RaiseChanged();
		}

		public int LastIntendedCount
		{
			get
			{
				return m_lastIntendedKlassen;
			}
		}

		/// <summary>
		/// True for every mode except None, including Direkt.
		/// </summary>
		public bool Klassenlos
		{
			get
			{
				return m_klassenlosMode != KlassenlosModes.None;
			}
		}

        public KlassenlosModes KlassenlosMode
        {
            get
            {
                return m_klassenlosMode;
            }
        }

		/// <summary>
		/// Returns whether a Datatype is diskret or not
		/// </summary>
        public bool Diskret
        {
            get
            {
                // object.Equals compares boxed bounds by value and treats two nulls as equal. The
                // result is true when each class has von equal to bis, and also for an empty list.
                foreach (Werteklasse wk in m_klassen)
                {
                    if (!object.Equals(wk.von, wk.bis)) return false;
                }
                return true;
            }
        }

		/// <summary>
		/// Eine eigenschaft, welche verwendet werden soll, um Tags in einer Klassifizierung abzuspeichern und somit z.B. Filter abzuspeichern
		/// </summary>
		public object Tag
		{
			get
			{
				return tag;
			}
			set
			{
				tag = value;
			}
		}

		public KlassenlosProportionalDataChangeModes KlassenlosProportionalDataChangeMode
		{
			get
			{
				return m_klassenlosProportionalDataChangeMode;
			}
			set 
			{
				// Raises only on change. GenWithMode reads this mode when it regenerates a
				// proportional klassenlos classification.
				bool changed = m_klassenlosProportionalDataChangeMode != value;
				m_klassenlosProportionalDataChangeMode = value;
				if (changed)
					RaiseChanged();
			}
		}
		#endregion

		#region Statische Eigenschaften

		/// <summary>
		/// Überprüft, ob das übergebene Objekt ein numerischer Wert ist
		/// </summary>
		/// <param name="wert">Das zu überprüfende Objekt</param>
		/// <returns>True, wenn es eine Zahl ist</returns>
		public static bool IsNumeric(object wert)
		{
			// Formats the value with ToString and parses it with the current culture, so whether
			// text such as "3,5" counts as numeric depends on that culture. Null gives false.
			if (wert == null) return false;
			double d;
			return Double.TryParse(wert.ToString(), out d);
		}

		public static bool TreatEmptyStringAsDBNull
		{
			get
			{
				return s_treatEmptyStringAsDBNull;
			}
			set
			{
				s_treatEmptyStringAsDBNull = value;
			}
		}

		/// <summary>
		/// Rejects, in this order: blank or whitespace strings while TreatEmptyStringAsDBNull is
		/// set, non-null values of an unsupported type, and finally null, DBNull and non-finite
		/// numbers. Examples: "  " gives false, double.NaN gives false, 3.0 gives true.
		/// </summary>
		public static bool CanAnalyse(object wert)
		{
			if (TreatEmptyStringAsDBNull && wert is string && string.IsNullOrWhiteSpace((string)wert))
				return false;
			if (wert != null)
			{
				if (!KlassifizierungHelper.IsValueOfSupportedValue(wert)) 
					return false;
			}
			// A null value skips the support check and is left to this final test.
			return !wert.IsNullOrDBNullOrNonFinite();
		}
		#endregion

		#region Klasseninhalt

		public void Reset()
		{
		}

		public int GetAnzahlKlassen()
		{
			return m_klassen.Count;
		}

		#endregion

		#region IEnumerable und IEnumerator für Klassifizierung

		public int Count
		{
			get
			{
				return m_klassen.Count;
			}
		}

		public Werteklasse GetKlasse(int l)
		{
			return this[l];
		}

		/// <summary>
		/// Out-of-range indices give null instead of throwing, so callers must check Count
		/// themselves.
		/// </summary>
		public Werteklasse this[int n]
		{
			get
			{
				if (n < 0 || n >= Count) return null;
				return m_klassen[n];
			}
		}

		/// <summary>
		/// A new wrapper over the live list on each call: later generations show through it, and
		/// the Werteklasse objects inside stay mutable.
		/// </summary>
		public ReadOnlyCollection<Werteklasse> Klassen
		{
			get
			{
				return new ReadOnlyCollection<Werteklasse>(m_klassen);
			}
		}

		public Werteklasse Restklasse
		{
			get
			{
				return m_restklasse;
			}
			set
			{
				// Points the new class back at this instance before the event is raised.
				m_restklasse = value;
				m_restklasse.Klassifizierung = this;
				RaiseChanged();
			}
		}

		internal IList<Werteklasse> InaktiveKlassen
		{
			get
			{
				// Created on first access, so reading this property (for example in ScaleSizes)
				// allocates an empty list.
				if (m_inaktiveKlassen == null) m_inaktiveKlassen = new List<Werteklasse>();
				return m_inaktiveKlassen;
			}
		}

		/// <summary>
		/// Resets the list and the generation bookkeeping without raising Changed. Gradients and
		/// the Restklasse stay as they are.
		/// </summary>
		public void Clear()
		{
			m_klassen.Clear();
			m_lastGenmode = GenModes.Benutzerdefiniert;
			m_klassenlosMode = KlassenlosModes.None;
			m_lastIntendedKlassen = 0;
		}

		/// <summary>
		/// Returns false for an invalid index. The saved color snapshot is trimmed only when it has
		/// as many entries as the list, so it stays index-aligned.
		/// </summary>
		public bool DeleteKlasse(int l)
		{
			if (l < 0 || l >= Count) return false;
			if (m_savedClassProps != null)
				if (m_savedClassProps.SavedClasses.Count == m_klassen.Count)
				{
					m_savedClassProps.RemoveClass(l);
				}
			m_klassen.RemoveAt(l);
			RaiseChanged();
			return true;
		}

		/// <summary>
		/// n may equal Count to append. A null class is replaced by an empty one owned by this
		/// instance. Returns false for n outside 0..Count.
		/// </summary>
		public bool InsertKlasse(int n, Werteklasse wk)
		{
			if (n < 0 || n > Count) return false;
            BeginInit();
			if (wk == null)
				wk = new Werteklasse(this);
			if (n < Count)
				m_klassen.Insert(n, wk);
			else
				m_klassen.Add(wk);
            EndInit();
            RaiseChanged();
			return true;
		}

        /// <summary>
        /// Erzwingt einen konstanten Wert als kleinsten analysierten Wert
        /// Kommt der Wert vor dem Start der Analyse, wird der kleinste Wert ignoriert.
        /// </summary>
        public IComparable ForceMin
        {
			get
			{
				return m_forcedMin;
			}
			set
			{
				// The early return compares references, so an equal boxed value still passes. A
				// non-null value is converted to DataType; if that conversion gives null, the
				// limit becomes null and TypeConversionError is set.
				if (value == ForceMin) return;
				if (value == null) 
					m_forcedMin = null;
				else
					m_forcedMin = LTConvert.ChangeTypeOrReturnNull(value, m_datentyp) as IComparable;
				if (value != null)
				{
					if (m_forcedMin == null) TypeConversionError = true;
				}
				RaiseChanged();
			}
		}

        /// <summary>
        /// Erzwingt einen konstanten Wert als größten analysierten Wert
        /// Kommt der Wert vor dem Start der Analyse, wird der größte Wert ignoriert.
        /// </summary>
        public IComparable ForcedMax
        {
			get
			{
				return m_forcedMax;
			}
			set
			{
				// Same rules as ForceMin: a reference-equality early return, conversion to
				// DataType, and TypeConversionError on a null result.
				if (value == ForcedMax) return;
				if (value == null) 
					m_forcedMax = null;
				else
					m_forcedMax = LTConvert.ChangeTypeOrReturnNull(value, m_datentyp) as IComparable;
				if (value != null)
				{
					if (m_forcedMax == null) TypeConversionError = true;
				}
				RaiseChanged();
			}
		}

		/// <summary>
		/// Both limits are inclusive: with ForceMin 10, the value 10 passes and 9 fails. The
		/// limit's CompareTo receives the value, so callers convert it to DataType first.
		/// </summary>
		protected bool IsInAnalyseIntervall(object wert)
		{
			if (ForceMin != null)
				if (ForceMin.CompareTo(wert) > 0) return false;
			if (ForcedMax != null)
				if (ForcedMax.CompareTo(wert) < 0) return false;
			return true;
		}

		/// <summary>
		/// Written by GenKlassenlos, CalcAndSetKlassenlosBounds, ReadXml and CopyInto; read-only
		/// for others.
		/// </summary>
		public double KlassenlosMin
		{
			get
			{
				return m_dKlassenlosMin;
			}
		}

		public double KlassenlosMax
		{
			get
			{
				return m_dKlassenlosMax;
			}
		}

		#endregion

        #region Laden/Speichern/Wiederherstellen

        /// <summary>
        /// Load errors are reported and treated like an empty palette, which returns false. The
        /// colors become evenly spaced gradient stops: three colors give positions 0, 0.5 and 1.
        /// </summary>
        public bool LoadPalFile(string pfad)
        {
			Color[] codes = null;
			try
			{
				codes = PalFile.LoadFromFile(pfad);
			}
			catch (Exception ex)
			{
				TraceHelper.TraceAndReportError(ex, true, true);
			}
            if (codes == null || codes.Length == 0) return false;
			// A single color is doubled, because the position divisor Length-1 would otherwise be
			// zero.
			if (codes.Length == 1) codes = new Color[] { codes[0], codes[0] };

            Verlauf<Color> v = new Verlauf<Color>();
            for (int n = 0; n < codes.Length; n++)
            {
                Stuetzpunkt<Color> s = new Stuetzpunkt<Color>();
                s.Anteil = (float)n / (float)(codes.Length - 1);
                s.Wert = codes[n];
                v.Add(s);
            }
            // The simplified gradient goes through ApplyColors, which also stores it and recolors
            // every non-explicit class.
            SpecialVerlaufInterpolation.SimplifyVerlauf(v);

            ApplyColors(v);
            return true;
        }

        /// <summary>
        /// Writes one representative color per class in list order; the Restklasse is not included.
        /// </summary>
        public bool SavePalFile(string pfad)
        {
            var codes = new Color[Count];
            for (int n = 0; n < codes.Length; n++)
            {
				codes[n] = this[n].farbe.GetRepresentativeColor();
            }
            return PalFile.SaveToFile(pfad, codes);
        }

		public bool SaveColors()
		{
			return SaveColors(true, true);
		}

		/// <summary>
		/// Replaces any earlier snapshot; the two flags are passed on to SavedClassProps before it
		/// captures this instance.
		/// </summary>
		public bool SaveColors(bool bCheckVerlauf, bool removeRedundantExplicitValues)
		{
			m_savedClassProps = new SavedClassProps();
			m_savedClassProps.CheckKonsistenz = bCheckVerlauf;
			m_savedClassProps.RemoveRedundantExplicitValues = removeRedundantExplicitValues;
			m_savedClassProps.Create(this);
			return true;
		}

		public void RestoreColors()
		{
			RestoreColors(this);
		}

		/// <summary>
		/// Throws when src has no snapshot. The snapshot stays in place, so it can be applied
		/// again.
		/// </summary>
		public void RestoreColors(Klassifizierung src)
		{
			if (src.m_savedClassProps == null) throw new Exception("RestoreColors ohne SaveColors aufgerufen");
			BeginInit();
			src.m_savedClassProps.Apply(this);
			EndInit();
			RaiseChanged();
		}

		#endregion

		#region Klassifizieren

        /// <summary>
        /// Maps a value onto the klassenlos range and builds a one-off class for it. Steps: reject
        /// values that cannot be analysed or lie outside the forced limits; apply the optional
        /// clamp flags; compute the ratio r; then choose color and size by mode. Example: range
        /// 0..100, value 25, ProportionalSqrt: r=0.25 becomes 0.5; with size stop [1] at (1.0, 4)
        /// the size is 2.
        /// </summary>
        private Werteklasse GenerateVirtual(object wert)
		{
            if (!CanAnalyse(wert)) return this.Restklasse;
            TraceHelper.Assert(m_klassenlosMode != KlassenlosModes.Direkt);
			TraceHelper.Assert(Klassenlos);
			var valH = NumericSimulation.ForceToDouble(wert, m_datentyp);
			if (ForceMin != null)
			{
				// The forced limits are compared with the value itself, not with the converted
				// double.
				if (ForceMin.CompareTo(wert) > 0) return Restklasse;
			}
			if (ForcedMax != null)
			{
				if (ForcedMax.CompareTo(wert) < 0) return Restklasse;
			}

			// The clamps apply before the range test. With ForceAnalysisToKlassenlosMax, a value
			// above the maximum gets r=1 instead of going to the Restklasse in Interval mode.
			if (HasExtendedFlag(ExtendedFlagValues.ForceAnalysisToKlassenlosMin))
			{
				valH = Math.Max(valH, KlassenlosMin);
			}
			if (HasExtendedFlag(ExtendedFlagValues.ForceAnalysisToKlassenlosMax))
			{
				valH = Math.Min(valH, KlassenlosMax);
			}

			if (!MathEx.IsFinite(KlassenlosMin) || !MathEx.IsFinite(KlassenlosMax))
				return Restklasse;

			double val = valH - KlassenlosMin;
			double max = KlassenlosMax - KlassenlosMin;
			// With a zero-width range, only the exact minimum is accepted, and it gets the middle
			// ratio 0.5.
			if (max == 0 && valH != KlassenlosMin)
				return Restklasse;

			// Example: range 10..30, value 15 gives r=(15-10)/20=0.25.
			float r = max == 0 ? 0.5f : (float)(val / max);
			// Interval mode rejects any ratio outside 0..1; ProportionalSqrt rejects only negative
			// ratios; ProportionalLinear keeps them.
			if (r < 0 || r > 1)
			{
				if (this.KlassenlosMode == BriveVik.Classify.KlassenlosModes.Interval)
				{
					return Restklasse;
				}
				if (m_klassenlosMode == BriveVik.Classify.KlassenlosModes.ProportionalSqrt)
				{
					if (r < 0)
						return Restklasse;
				}
			}

			if (m_klassenlosMode == BriveVik.Classify.KlassenlosModes.ProportionalSqrt)
			{
				r = (float)Math.Pow(r, 0.5);
			}

			
            Werteklasse wk = new Werteklasse();
            wk.von = wk.bis = (IComparable)wert;

			Color frbVal = Color.Empty;
			double GroeßenVal = 0;
			if (this.KlassenlosMode == BriveVik.Classify.KlassenlosModes.Interval)
			{
				frbVal = SpecialVerlaufInterpolation.GetColorInVerlauf(m_farbverlauf, r);
				GroeßenVal = SpecialVerlaufInterpolation.GetSizeInVerlauf(m_groessenverlauf, r);
			}
			else
			{
				// Outside Interval mode, the color uses a copy of r clamped to 0..1, while the
				// size below uses the unclamped r.
				float r2 = (float)Math.Max(0, Math.Min(1f, r));
				frbVal = SpecialVerlaufInterpolation.GetColorInVerlauf(m_farbverlauf, r2);

				// The size scales linearly through the origin and the second size stop, so values
				// beyond the maximum keep growing.
				GroeßenVal = r / m_groessenverlauf[1].Anteil * m_groessenverlauf[1].Wert;
			}
			if (wk.farbe == null)
				wk.farbe = new SolidBrush(frbVal);
			else
				wk.farbe = wk.farbe.ReplaceColor(frbVal);

			wk.Symbolsize = GroeßenVal;
            // The label is the value's own text.
            wk.bezeichnung = wert.ToString();
            wk.Klassifizierung = this;
            return wk;
		}

		/// <summary>
		/// In Direkt mode the color and size come from DirekteKlassifizierung for the value; a null
		/// info result sends the value to the Restklasse. The Restklasse brush is also handed to
		/// GetBrush.
		/// </summary>
		private Werteklasse GenerateVirtualDirect(object wert)
		{
			if (!CanAnalyse(wert)) return this.Restklasse;
			TraceHelper.Assert(m_klassenlosMode == BriveVik.Classify.KlassenlosModes.Direkt);

			var infos = Helper.DirekteKlassifizierung.GetVirtualDirectInfos(wert);
			if (infos == null) return Restklasse;

			Werteklasse wk = new Werteklasse();
			wk.von = wk.bis = (IComparable)wert;
			wk.bezeichnung = wert.ToString();

			wk.Symbolsize = infos.Symbolsize;
			wk.farbe = BriveVik.Classify.Helper.DirekteKlassifizierung.GetBrush(infos.Colors, wert,Restklasse.farbe);
			wk.Klassifizierung = this;
			return wk;

		}

		/// <summary>
		/// Uses the instance's CmpMode.
		/// </summary>
		public int AnalyseIndex(object wert)
		{
			return AnalyseIndex(wert, m_cmpMode);
		}

		/// <summary>
		/// Returns -1 for a value that cannot be analysed, fails conversion, lies outside the
		/// forced limits or fits no class. The first accepting class wins. Conversion happens only
		/// when the runtime type differs from DataType.
		/// </summary>
		public int AnalyseIndex(object wert, CmpModes cm)
		{
			TraceHelper.Assert(!Klassenlos);
            if (!CanAnalyse(wert)) return -1;
			bool success = true;
			if (wert.GetType() != m_datentyp)
				wert = BriveVik.Common.Conversion.LTConvert.TryChangeType(wert, m_datentyp, out success);
			if (!success)
				return -1;
            if (!IsInAnalyseIntervall(wert)) return -1;
			for (int n = 0; n < Count; n++)
			{
				if (m_klassen[n].Analyse(wert, cm)) return n;
			}
            return -1;
        }

		public Werteklasse Analyse(object wert)
		{
			return Analyse(wert, m_cmpMode);
		}

		/// <summary>
		/// The checks run before the mode dispatch, so the virtual generators and AnalyseIndex
		/// always get a converted, in-range value. Direkt is tested before the general klassenlos
		/// case.
		/// </summary>
		public Werteklasse Analyse(object wert,CmpModes cm)
		{
			if (!CanAnalyse(wert)) return Restklasse;
			bool success = true;
			if (wert.GetType() != m_datentyp)
				wert = BriveVik.Common.Conversion.LTConvert.TryChangeType(wert, m_datentyp, out success);
			if (!success)
				return Restklasse;
            if (!IsInAnalyseIntervall(wert)) return Restklasse;
			if (m_klassenlosMode == BriveVik.Classify.KlassenlosModes.Direkt)
				return GenerateVirtualDirect(wert);
			if (Klassenlos)
				return GenerateVirtual(wert);
			int n = AnalyseIndex(wert, cm);
			if (n != -1) return this[n];
			return Restklasse;
        }

		#endregion

		#region Klassenerstellung & Änderung

		/// <summary>
		/// Gibt die Klasse an, in der die Zahl 0 liegt
		/// </summary>
		public int GetNullKlasse()
		{
			Werteklasse wk;
			int n;
			// Converts 0 to DataType (for string, its text form) and returns -1 if that fails.
			// Classes are treated as half-open [von, bis): classes with both bounds null are
			// skipped, and a null bound counts as open. Example: [-10,0) and [0,10) return 1.
			object val = BriveVik.Common.Conversion.LTConvert.ChangeTypeOrReturnNull(0, DataType);
			if (val == null) return -1;
			for (n = 0; n < Count; n++)
			{
				wk = this[n];
				if (wk.von == null && wk.bis == null) continue;
				if (wk.von == null)
				{
					if (wk.bis.CompareTo(val) > 0)
						return n;
				}
				if (wk.von != null && ((wk.von.CompareTo(val) <= 0 && wk.bis == null) || (wk.von.CompareTo(val) <= 0 && wk.bis.CompareTo(val) > 0)))
					return n;

			}
			return -1;

		}

		/// <summary>
		/// Unlike ChangeWerteklassenType, a bound whose conversion gives null becomes open, and the
		/// Restklasse bounds are converted too. Changed is raised even if nothing changed.
		/// </summary>
		protected void UpdateWerteklassenTypes()
		{
			BeginInit();
			try
			{
				for (int n = 0; n < Count; n++)
				{
					if (this[n].von != null)
						this[n].von = LTConvert.ChangeTypeOrReturnNull(this[n].von, m_datentyp) as IComparable;
					if (this[n].bis != null)
						this[n].bis = LTConvert.ChangeTypeOrReturnNull(this[n].bis, m_datentyp) as IComparable;
				}
				if (Restklasse.von != null)
					Restklasse.von = LTConvert.ChangeTypeOrReturnNull(Restklasse.von, m_datentyp) as IComparable;
				if (Restklasse.bis != null)
					Restklasse.bis = LTConvert.ChangeTypeOrReturnNull(Restklasse.bis, m_datentyp) as IComparable;
			}
			finally
			{
				EndInit();
				RaiseChanged();
			}
		}

		/// <summary>
		/// Strings start as the empty string, value types as their default (0 for numbers). Types
		/// that Activator cannot create give null.
		/// </summary>
		private static IComparable DefVal(Type datentyp)
		{
			if (datentyp == typeof(string)) return string.Empty;
			try
			{
				return Activator.CreateInstance(datentyp) as IComparable;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// One pass over the data. Null, DBNull, non-finite, unconvertible and non-IComparable
		/// items are skipped, and exceptions per item are swallowed. Example for double: [3, null,
		/// 7, 1] gives 1 and 7 and returns true. Without usable items it returns false and the
		/// outputs keep the DefVal values.
		/// </summary>
		public static bool GetMinMax(IEnumerable daten, Type datentyp, out IComparable cMin, out IComparable cMax)
		{
			if (daten == null) throw new ArgumentNullException("daten");
			if (datentyp == null) throw new ArgumentNullException("datentyp");
			IEnumerator e = daten.GetEnumerator();
			if (e == null) throw new ArgumentNullException("daten");
			cMin = DefVal(datentyp);
			cMax = DefVal(datentyp);
			bool bFirst = true;
			while (e.MoveNext())
			{
				try
				{
					if (e.Current.IsNullOrDBNullOrNonFinite()) continue;
					object val = BriveVik.Common.Conversion.LTConvert.ChangeTypeOrReturnNull(e.Current, datentyp);
					IComparable coval;
					if (val == null) continue;
					coval = val as IComparable;
					if (coval == null) continue;
					if (bFirst)
					{
						cMin = coval;
						cMax = coval;
						bFirst = false;
					}
					else
					{
						cMin = cMin.CompareTo(coval) > 0 ? coval : cMin;
						cMax = cMax.CompareTo(coval) < 0 ? coval : cMax;
					}
				}
				catch (Exception)
				{
				}
			}
			return !bFirst;
		}

		/// <summary>
		/// Forced limits replace the data extremes even when there is no data, and reversed results
		/// are swapped. Example: data 5..20 with ForceMin 30 gives cMin 30 and cMax 20, swapped to
		/// 20 and 30. The return value still reports only whether the data had values.
		/// </summary>
		public bool GetMinMaxForced(IEnumerable daten, out IComparable cMin, out IComparable cMax)
		{
			bool bHasValues = GetMinMax(daten, DataType, out cMin, out cMax);
			if (ForceMin != null)
				cMin = ForceMin;
			if (ForcedMax != null)
				cMax = ForcedMax;
			if (cMin != null && cMax != null && cMin.CompareTo(cMax) > 0)
			{
				IComparable l = cMin;
				cMin = cMax;
				cMax = l;
			}
			return bHasValues;
		}

		/// <summary>
		/// Refreshes only the numeric range, not the mode. Returns false without changes when no
		/// data remains, and raises Changed only when a bound moves.
		/// </summary>
		internal bool CalcAndSetKlassenlosBounds(System.Collections.IEnumerable daten)
		{
			IComparable min;
			IComparable max;
			if (!GetMinMaxForced(daten, out min, out max)) return false;
			double oldMin = m_dKlassenlosMin;
			double oldMax = m_dKlassenlosMax;
			m_dKlassenlosMin = NumericSimulation.ForceToDouble(min, DataType);
			m_dKlassenlosMax = NumericSimulation.ForceToDouble(max, DataType);

			if (m_dKlassenlosMin != oldMin || m_dKlassenlosMax != oldMax)
				RaiseChanged();

			return true;
		}

		/// <summary>
		/// Varianz first accumulates the sum of squares; GetStatisticsForced turns it into the
		/// population variance. Values is filled only when requested.
		/// </summary>
		protected class Statistics
		{
			public double Summe = 0;
			public int Anzahl = 0;
			public double Mittelwert
			{
				get
				{
					if (Anzahl == 0) return double.NaN;
					return Summe / Anzahl;
				}
			}
            public double Varianz = 0;
            public double Standardabweichung = 0;
            public System.Collections.Generic.IEnumerable<double> Values;
		}

		/// <summary>
		/// Filters like Analyse (analysable values within the inclusive forced limits) but keeps
		/// finite doubles only. Variance is (Σx² − n·mean²)/n. Example: 2, 4, 6 give sum 12,
		/// squares 56, mean 4, (56−48)/3≈2.667, deviation≈1.633. With no values, mean, variance and
		/// deviation are NaN.
		/// </summary>
		protected Statistics GetStatisticsForced(IEnumerable daten,bool dataArrayNeeded)
		{
            IEnumerator e = daten.GetEnumerator();
            var stat = new Statistics();

            List<double> values = null;
            if (dataArrayNeeded)
                values = new List<double>();

			while (e.MoveNext())
			{
                // Items that are not IComparable become null here and are dropped by CanAnalyse.
                IComparable current = e.Current as IComparable;
                if (!CanAnalyse(current)) continue;
				if (ForceMin != null)
				if (current.CompareTo(ForceMin) < 0) continue;

				if (ForcedMax != null)
				if (current.CompareTo(ForcedMax) > 0) continue;

				double dh = 0;
				if (!LTConvert.TryToFiniteDouble(current, out dh)) continue;
				stat.Summe += dh;
                stat.Varianz += (dh * dh);
                stat.Anzahl++;

                if (dataArrayNeeded)
                    values.Add(dh);
			}

            stat.Values = values;
			stat.Varianz -= stat.Anzahl*Math.Pow(stat.Mittelwert, 2);
			stat.Varianz = stat.Anzahl == 0 ? double.NaN : stat.Varianz / stat.Anzahl;
			stat.Standardabweichung = Math.Sqrt(stat.Varianz);

			return stat;
		}

		/// <summary>
		/// Returns 0 without changing the mode when the data is null or has no usable values.
		/// </summary>
		public int GenKlassenlos(IEnumerable daten, KlassenlosModes km)
		{
			if (daten == null) return 0;
			IComparable cMin = null;
			IComparable cMax = null;
			if (!GetMinMaxForced(daten, out cMin, out cMax)) return 0;
			return GenKlassenlos(cMin, cMax, km);
		}

		/// <summary>
		/// Switches to the given klassenlos mode and records the matching GenMode. The class list
		/// stays but Analyse ignores it. Always returns 0, and raises Changed only when the mode or
		/// a bound differs.
		/// </summary>
		public int GenKlassenlos(IComparable cMin, IComparable cMax, KlassenlosModes km)
		{
			if (km == KlassenlosModes.None) throw new ArgumentOutOfRangeException("km");
			m_lastGenmode = km.ToGenMode();
			m_lastIntendedKlassen = 0;
            bool changed = m_klassenlosMode != km;
			m_klassenlosMode = km;

			Type type = DataType;
			if (cMin is double || cMax is double) type = typeof(double); // force double if necessary. (avoid long and stuff)

			double dMin = NumericSimulation.ForceToDouble(cMin, type);
			// object.Equals on boxed doubles treats NaN as equal to NaN, so repeated NaN bounds do
			// not count as a change.
			changed |= !object.Equals(dMin, m_dKlassenlosMin);
			m_dKlassenlosMin = dMin;

			double dMax = NumericSimulation.ForceToDouble(cMax, type);
			changed |= !object.Equals(dMax, m_dKlassenlosMax);
			m_dKlassenlosMax = dMax;


			//Anpassung, wenn man fill-All will
			if (km == BriveVik.Classify.KlassenlosModes.ProportionalLinear 
				|| km == BriveVik.Classify.KlassenlosModes.ProportionalSqrt)
			{
				if (!double.IsNaN(m_dKlassenlosMin)) {
					// Proportional modes measure from zero, so the ratio becomes value/max; the
					// change test above compares the bound from before this reset.
					m_dKlassenlosMin = 0; // never allow negative
				}
			}
            
            if (changed) RaiseChanged();
            return 0;
		}
        #region Genanalytic
		/// <summary>
		/// Counts by enumerating the whole sequence once.
		/// </summary>
		private static int GetEnumSize(IEnumerable eb)
		{
			int nInitialSize = 0;
			IEnumerator e = eb.GetEnumerator();
			while (e.MoveNext())
			{
				nInitialSize++;
			}
			return nInitialSize;
		}

		/// <summary>
		/// Two one-sigma classes meeting at the mean. Example: mean 50, deviation 10 give [40,50)
		/// and [50,60), then the outer bounds open. The generation mode is then overwritten to
		/// Mittelwert.
		/// </summary>
		public int GenMittelwert(IEnumerable daten)
		{
            int n = InternalGenGauss(2, daten,false);
			this.m_lastGenmode = GenModes.Mittelwert;
			return n;
        }

        public int GenGauss(int nKlassen, IEnumerable daten)
        {
            return InternalGenGauss(nKlassen, daten, false);
        }

        /// <summary>
        /// Rounds doubles and floats only. A count of 15 or more returns the value unchanged,
        /// because Math.Round accepts at most 15 digits. Negative counts become 0.
        /// </summary>
        private static IComparable TryRound(IComparable c, int nDecimals)
        {
            if (nDecimals >= 15) return c;
            if (nDecimals < 0) nDecimals = 0;
            if (c is double)
                return Math.Round((double)c, nDecimals);
            if (c is float)
                return (float)Math.Round((float)c, nDecimals);
            return c;
        }

        /// <summary>
        /// Class n spans mean+(n−k/2)σ to mean+(n−k/2+1)σ. Example: k=3, mean 10, σ 2 give [7,9),
        /// [9,11), [11,13). Zero deviation collapses to one class. Without data it returns 0 before
        /// touching the list.
        /// </summary>
        private int InternalGenGauss(int nKlassen, IEnumerable daten, bool bApplyNames)
		{
            if (daten == null) return 0;
			Statistics stat = GetStatisticsForced(daten, false);
			if (stat.Anzahl == 0) return 0;

            double mittelwert = stat.Mittelwert;
            double sigma = stat.Standardabweichung;
            if (sigma == 0)
                nKlassen = 1;

            BeginInit();
			this.m_lastGenmode = GenModes.Gauss;
			m_lastIntendedKlassen = nKlassen;
			m_klassen.Clear();
			this.m_klassenlosMode = KlassenlosModes.None;

            // Keeps enough decimals to tell the mean and ±σ apart, plus two extra digits.
            int rd = MathEx.GetRelevantDecimalsForDistinction(new double[]{ mittelwert - sigma, mittelwert,  mittelwert + sigma})+2;
			for (int n = 0; n < nKlassen; n++)
			{
                double d0 = (n - nKlassen/2d);
                double d1 = d0 +1;
                double von = mittelwert + d0 * sigma;
                double bis = mittelwert + d1 * sigma;      

				IComparable cVon = System.Convert.ChangeType(von, DataType) as IComparable;
                IComparable cBis = System.Convert.ChangeType(bis, DataType) as IComparable;

				Werteklasse wk = new Werteklasse(this);
				wk.von = TryRound(cVon,rd);
				wk.bis = TryRound(cBis,rd);
                if (bApplyNames)
                    wk.bezeichnung = string.Format("μ{0:+0.#;-0.#}σ - μ{1:+0.#;-0.#}σ", d0, d1);
                m_klassen.Add(wk);
			}

			if (m_bGenerateOpenBounds)
			{
				this[0].von = ForceMin;
				this[nKlassen - 1].bis = ForcedMax;
			}
			EndInit();
			RaiseChanged();

            return nKlassen;
		}

		#endregion

		/// <summary>
		/// Seeks classes of equal value sums. It walks the sorted values, accumulating them; once
		/// the running sum exceeds the target and the value differs from its predecessor, it splits
		/// between them. The target is then recomputed from the remaining sum over the remaining
		/// classes. If the class sums differ by a fifth of the ideal sum or more, it retries with
		/// one class fewer. Example: 1,2,3,4,5,5 (sum 20), k=2: the split at 5 gives sums 10 and
		/// 10.
		/// </summary>
		public int GenSummengleich(int nKlassen, IEnumerable daten)
		{
			if (daten == null) return 0;

			Statistics stat = GetStatisticsForced(daten, true);
            if (stat.Anzahl == 0) return 0;

			BeginInit();
			this.m_lastGenmode = GenModes.Summengleich;
			m_lastIntendedKlassen = nKlassen;
			try
			{
				// Both early returns leave through the finally block without raising Changed.
				if (nKlassen == 0) return 0;
				if (daten == null || nKlassen == 1) return GenEineOffeneKlasse();
				this.m_klassenlosMode = KlassenlosModes.None;

				if (nKlassen == 0) return 0;

				IEnumerator e = daten.GetEnumerator();
				var values = stat.Values;

                var lst = new List<double>(values);
				if (lst.Count == 0) return GenEineOffeneKlasse();
				// There can be no more classes than values.
				nKlassen = Math.Min(nKlassen, lst.Count);
				lst.Sort();

				Werteklasse wk = null;

				try
				{
					for (; nKlassen > 0; nKlassen--)
					{
						double fCurr = 0;
						double tmin = Double.MaxValue;
						double tmax = Double.MinValue;
						m_klassen.Clear();
						wk = new Werteklasse(this);

						float fTarget = (float)stat.Summe / (float)nKlassen;
						float fCurrTarget = fTarget;

						double fSummeRest = (double)stat.Summe;
						for (int i = 0; i < lst.Count; i++)
						{
                            double val = lst[i];
                            double fPrev = fCurr;
							fCurr += val;
							if (i == 0) continue;
							//Stelle einfügen, wenn das aktuelle Vorkommen größer/gleich dem Zielgewicht ist
							if (fCurr > fCurrTarget)
							{
								//A über/gleich
								if (val != lst[i - 1]) //Ist nur zu prüfen, wenn nicht die ganze Klasse nur aus einem Element besteht
								{
									IComparable cSplit = FindSplitterVal(lst[i - 1], val);
									wk.bis = cSplit;
									this.m_klassen.Add(wk);
									wk = new Werteklasse(this);
									wk.von = cSplit;

									// When the split equals the current value, that value belongs
									// to the next class, so its amount is undone and the index
									// steps back to count it again.
									if (cSplit.CompareTo(System.Convert.ChangeType(lst[i], m_datentyp)) == 0)
									{
										fCurr = fPrev;
										i--;
									}

									tmax = Math.Max(tmax, fCurr);
									tmin = Math.Min(tmin, fCurr);

									// Once k−1 splits exist, everything left goes into the final
									// class built after the loop.
									if (m_klassen.Count >= nKlassen - 1) break;
									fSummeRest -= fCurr;
									fCurr = 0;
									fCurrTarget = (float)(fSummeRest / ((float)nKlassen - (float)m_klassen.Count));
								}
							}
						}
						tmax = Math.Max(tmax, fCurr);
						tmin = Math.Min(tmin, fCurr);
						// Accepts the result when the spread between the largest and smallest
						// class sum is below a fifth of the ideal sum.
						if (Math.Abs(tmax - tmin) < (fTarget / 5.0f))
						{
							//sind die Klassengrößen zufriedenstellend klein dann Loop verlassen
							break;
						}

					}

				}
				catch (Exception e1)
				{
					throw e1;
				}
				// The last class, begun at the final split, is added here; its upper bound is
				// never set by the loop.
				m_klassen.Add(wk);
				nKlassen = m_klassen.Count;
				if (m_bGenerateOpenBounds)
				{
					this[0].von = ForceMin;
					this[nKlassen - 1].bis = ForcedMax;
				}
			}
			finally
			{
				EndInit();
			}
			RaiseChanged();
			return nKlassen;
		}

		/// <summary>
		/// Records the mode before the null check and ignores whether the data had values; the
		/// forced limits decide the range.
		/// </summary>
		public int GenAequidistant(int nKlassen, IEnumerable daten)
		{
			this.m_lastGenmode = GenModes.Äquidistant;
			m_lastIntendedKlassen = nKlassen;
			if (daten == null) return 0;
			IComparable pMin, pMax;
			GetMinMaxForced(daten, out pMin, out pMax);
			return GenAequidistant(nKlassen, pMin, pMax);
        }

        /// <summary>
        /// Null limits give a single class without bounds (none for a count of 0) and raise no
        /// Changed. Limits that do not parse as numbers are converted to DataType and split as
        /// text; only a FormatException is caught, and it empties the list. UpdateWerteklassenTypes
        /// then converts all bounds and raises Changed again.
        /// </summary>
        public int GenAequidistant(int nKlassen, IComparable min, IComparable max)
        {
            int n = 0;
            this.m_lastGenmode = GenModes.Äquidistant;
            m_lastIntendedKlassen = nKlassen;
            if (min == null || max == null)
            {
                m_klassen.Clear();
                if (nKlassen > 0) n = GenEineOffeneKlasse();
                return n;
            }
            if ((!IsNumeric(min)) || (!IsNumeric(max)))
            {
                try
                {
                    min = Convert.ChangeType(min, DataType) as IComparable;
                    max = Convert.ChangeType(max, DataType) as IComparable;
                }
                catch (FormatException)
                {
                    m_klassen.Clear();
                    return 0;
                }
                n = GenAequidistant(nKlassen, min.ToString(), max.ToString());
            }
            else
            {
                n = GenAequidistant(nKlassen, Convert.ToDouble(min), Convert.ToDouble(max));
            }
            UpdateWerteklassenTypes();

            return n;
        }

        /// <summary>
        /// Read by the generators, so a change affects only the next generation.
        /// </summary>
        public bool GenerateOpenBounds
        {
            get
            {
                return m_bGenerateOpenBounds;
            }
            set
            {
                m_bGenerateOpenBounds = value;
            }
        }

		/// <summary>
		/// Returns a clone whose open bounds are filled from the forced limits or, where one is
		/// missing, from the data extremes. Example: class [null,10) with data minimum 2 becomes
		/// [2,10). Klassenlos modes return a plain clone. If the data has no usable values, the
		/// fill values are the DefVal defaults.
		/// </summary>
		public Klassifizierung GetClosedKlassifizierung(IEnumerable concreteData)
		{
			if (KlassenlosMode != KlassenlosModes.None) return (Klassifizierung)Clone();
			IComparable cMin = null;
			IComparable cMax = null;
			if (ForceMin==null || ForcedMax==null)
				GetMinMax(concreteData, DataType, out cMin, out cMax);
			if (ForceMin != null)
				cMin = ForceMin;
			if (ForcedMax != null)
				cMax = ForcedMax;

			Klassifizierung clone = (Klassifizierung)Clone();
			foreach (var w in clone.Klassen)
			{
				if (w.von == null)
					w.von = cMin;
				if (w.bis == null)
					w.bis = cMax;
			}
			return clone;
		}

		/// <summary>
		/// Rounds to the nearest multiple of 1/r: round(3.14159, 100) gives 3.14.
		/// </summary>
		private double round(double d, double r)
		{
			d *= r;
			d = Math.Round(d);
			d /= r;
			return d;
		}

		/// <summary>
		/// Equal-width classes. The number of decimals is max(floor(2−log10(width)),1), clamped to
		/// 0..15. Example: 0..100 in 4 classes gives width 25, one decimal, bounds 0, 25, 50, 75,
		/// 100. A width of 0.03 gives three decimals. A zero width gives one class. A count of 0
		/// empties the list without raising Changed.
		/// </summary>
		public int GenAequidistant(int nKlassen, double dMin, double dMax)
		{
			m_klassen.Clear();
			this.m_lastGenmode = GenModes.Äquidistant;
			this.m_lastIntendedKlassen = nKlassen;
			if (nKlassen == 0) return 0;

			double splitSizeD = ((double)(dMax - dMin)) / nKlassen;


			double oVon = dMin;
			double log = Math.Log10(Math.Abs(splitSizeD));
			int nDezimalen = splitSizeD == 0 ? 0 : (int)Math.Max(Math.Floor(-log + 2f), 1);
			if (nDezimalen < 0) nDezimalen = 0;
			if (nDezimalen > 15) nDezimalen = 15;
			if (splitSizeD == 0) nKlassen = 1;



			BeginInit();
			try
			{
				this.m_klassenlosMode = KlassenlosModes.None;
				for (int nLev = 0; nLev < nKlassen; nLev++)
				{
					Werteklasse wk = new Werteklasse(this);
					wk.von = Math.Round(oVon, nDezimalen);
					oVon += splitSizeD;

					double dVal = 0;
					if (nLev == nKlassen - 1)
					{
						// The last bound is raised by half a unit of the last kept decimal before
						// rounding, so rounding to the nearest value cannot put it below dMax.
						dVal = Math.Round(oVon + Math.Pow(10, -nDezimalen) / 2, nDezimalen);
					}
					else
					{
						dVal = Math.Round(oVon, nDezimalen);
					}
					wk.bis = BriveVik.Common.Conversion.LTConvert.ChangeTypeOrReturnNull(dVal, DataType) as IComparable;
					m_klassen.Add(wk);
				}

				if (m_bGenerateOpenBounds)
				{
					this[0].von = ForceMin;
					this[nKlassen - 1].bis = ForcedMax;
				}
			}
			finally
			{
				EndInit();
			}
			RaiseChanged();
			return nKlassen;
		}

		/// <summary>
		/// Interpolates each character code of the lower bound between sMin and sMax over their
		/// common length; each class's bis is the next class's von. Example: "a" to "e" in 2
		/// classes gives lower bounds "a" and "c".
		/// </summary>
		protected int GenAequidistant(int nKlassen, string sMin, string sMax)
		{
			m_klassen.Clear();
			this.m_lastGenmode = GenModes.Äquidistant;
			m_lastIntendedKlassen = nKlassen;
			if (nKlassen == 0) return 0;
			int nLength = Math.Min(sMin.Length, sMax.Length);
			this.m_klassenlosMode = KlassenlosModes.None;

            


			BeginInit();
			for (int i = 0; i < nKlassen; i++)
			{
				Werteklasse wk = new Werteklasse(this);
				string sWrk = "";

				for (int n = 0; n < nLength; n++)
				{
					int x = MathEx.MulDiv(sMax[n] - sMin[n], i, nKlassen) + sMin[n];
					sWrk += ((char)(x)).ToString();
				}
				wk.von = sWrk;
				if (i > 0)
					this[i - 1].bis = wk.von;
				m_klassen.Add(wk);
			}

			if (m_bGenerateOpenBounds)
			{
				this[0].von = ForceMin;
				this[nKlassen - 1].bis = ForcedMax;
			}
			EndInit();
			RaiseChanged();
			return nKlassen;
		}

		/// <summary>
		/// Samples the sorted list at positions n·Count/k and counts the runs of distinct values,
		/// which is how many classes a k-way quantile split yields once duplicates merge. Example:
		/// [1,1,1,1,2,3] with k=3 samples 1, 1, 2 and gives 2.
		/// </summary>
		private static int CheckResultingKlassen(ArrayList al, int nTriedKlassen)
		{
			IComparable cLast = null;
			int nKlassen = 0;
			for (int n = 0; n < nTriedKlassen; n++)
			{
				IComparable cHere = (IComparable)al[MathEx.MulDiv(n, al.Count, nTriedKlassen)];
				if (!Object.Equals(cHere, cLast)) nKlassen++;
				cLast = cHere;
			}
			return nKlassen;
		}

		/// <summary>
		/// A split between values exists only for float and double; other types, or a missing lower
		/// neighbour, use the upper value itself.
		/// </summary>
		protected IComparable FindSplitterVal(ArrayList list, int indexLower, int indexHigher)
		{
			if (indexLower < 0 || ((m_datentyp != typeof(float) && m_datentyp != typeof(double)))) return list[indexHigher] as IComparable;
			double d1 = Convert.ToDouble(list[indexLower]);
			double d2 = Convert.ToDouble(list[indexHigher]);
			return FindSplitterVal(d1, d2);
		}

		/// <summary>
		/// Tells whether splitVal separates d1 from d2. A split equal to d1 counts only with
		/// INKLUSIV_BIS, and one equal to d2 only with INKLUSIV_VON, so each endpoint stays on its
		/// own side.
		/// </summary>
		private bool Splits(double d1, double d2, double splitVal)
		{
			if (d1 > d2) throw new ArgumentException("d1>d2");
			if (d1 == d2) return false;
			if (splitVal > d1 && splitVal < d2) return true;
			if (splitVal < d1 || splitVal > d2) return false;
			if (splitVal == d1)
				return (CmpMode == CmpModes.INKLUSIV_BIS);
			if (splitVal == d2) return (CmpMode == CmpModes.INKLUSIV_VON);
			return false;
		}

		/// <summary>
		/// Looks for the roundest split value by cutting d2 to fewer and fewer decimals while the
		/// result still splits. Example: 12 and 18.5 try 18.5 (splits), then 18 (splits), then 10
		/// (does not), and return 18. Adjacent integers 4 and 5 under INKLUSIV_VON return 5 at
		/// once, and no gap returns d2.
		/// </summary>
		protected IComparable FindSplitterVal(double d1, double d2)
		{
			double delta = d2 - d1;
			if (delta <= 0)
				return (IComparable)Convert.ChangeType(d2, m_datentyp);

			if (delta == 1 && m_cmpMode == CmpModes.INKLUSIV_VON && Math.Floor(d2) == d2)
				return (IComparable)Convert.ChangeType(d2, m_datentyp);

			int decimal_ = (int)-Math.Log10(Math.Abs(delta)) + 1;
			double dback = d2;

			while (true)
			{
				double f = Math.Pow(10, decimal_);
				double sb = Math.Floor(d2 * f) / f;
				bool bs = Splits(d1, d2, sb);
				if (!bs || decimal_ < -10)
					return (IComparable)Convert.ChangeType(dback, m_datentyp);
				dback = sb;
				decimal_--;
			}
		}

		/// <summary>
		/// Leaves one class with no bounds set. The mode fields stay as they are and no Changed is
		/// raised.
		/// </summary>
		protected int GenEineOffeneKlasse()
		{
			m_klassen.Clear();
			Werteklasse wk = new Werteklasse(this);
			m_klassen.Add(wk);
			return 1;
		}

		/// <summary>
		/// Quantile classes: usable, converted, in-range values are sorted and split at positions
		/// n·Count/k. Duplicates can merge samples, so it first searches nearby trial counts for
		/// the one whose real class count is closest to the request: downward from k−1, then upward
		/// with growing steps (k+1, k+2, k+4, k+7, …).
		/// </summary>
		public int GenGleichverteilt(int nKlassen, IEnumerable daten)
		{
			m_klassen.Clear();
			this.m_lastGenmode = GenModes.Gleichverteilt;
			m_lastIntendedKlassen = nKlassen;
			if (nKlassen == 0) return 0;
			if (daten == null) return GenEineOffeneKlasse();
			this.m_klassenlosMode = KlassenlosModes.None;

			if (nKlassen == 0) return 0;
			int nInitialSize = GetEnumSize(daten);
			IEnumerator e = daten.GetEnumerator();
			ArrayList al = new ArrayList();
			while (e.MoveNext())
			{
				try
				{
					object c = e.Current;
					if (CanAnalyse(c))
					{
						c = LTConvert.ChangeTypeOrReturnNull(c, DataType);
						if (c == null) continue;
						if (!IsInAnalyseIntervall(c)) continue;
						al.Add(c);
					}
				}
				catch
				{
				}
			}
			// With no usable values, a single class without bounds is produced and no Changed is
			// raised.
			if (al.Count == 0) return GenEineOffeneKlasse();
			nKlassen = Math.Min(nKlassen, al.Count);
			al.Sort();

			int nRealNKlassen = CheckResultingKlassen(al, nKlassen);
			if (nRealNKlassen != nKlassen)
			{
				int ntkOpt = nKlassen;
				int nKlassencntkOpt = nRealNKlassen;
				for (int ntk = nKlassen - 1; ntk >= 1; ntk--)
				{
					if (nKlassencntkOpt == nKlassen) break;
					int nKlassen2 = CheckResultingKlassen(al, ntk);

					if (Math.Abs(nKlassen2 - nKlassen) < Math.Abs(nKlassencntkOpt - nKlassen))
					{
						ntkOpt = ntk;
						nKlassencntkOpt = nKlassen2;
					}
				}
				int step = 1;
				for (int ntk = nKlassen + 1; ntk < al.Count; ntk += step, step++)
				{
					if (nKlassencntkOpt == nKlassen) break;
					int nKlassen2 = CheckResultingKlassen(al, ntk);

					if (Math.Abs(nKlassen2 - nKlassen) < Math.Abs(nKlassencntkOpt - nKlassen))
					{
						ntkOpt = ntk;
						nKlassencntkOpt = nKlassen2;
					}
				}
				nKlassen = ntkOpt;
			}
			TraceHelper.Assert(nKlassen > 0);
			Werteklasse wk = new Werteklasse(this);

			m_klassen.Add(wk);
			BeginInit();

			try
			{
				// Starts at the smallest value, so a sample equal to the minimum adds no class.
				IComparable cLast = (IComparable)al[0];
				for (int nDest = 1; nDest < nKlassen; nDest++)
				{
					int n = MathEx.MulDiv(nDest, al.Count, nKlassen);


					IComparable cHere = (IComparable)al[n];
					if (!Object.Equals(cHere, cLast))
					{
						cLast = cHere;
						Werteklasse wk2 = new Werteklasse(this);
						// Steps back to the first occurrence of the sampled value, so all equal
						// values stay in the same class.
						int d = n;
						for (; d > 0 && al[d].Equals(al[d - 1]); d--)
						{
						}
						IComparable cSplit = FindSplitterVal(al, d - 1, d);

						// The split must lie above the previous distinct value and not above the
						// first occurrence.
						TraceHelper.Assert(cSplit.CompareTo(al[d]) <= 0);
						TraceHelper.Assert((d == 0 || cSplit.CompareTo(al[d - 1]) > 0));
						wk2.von = cSplit;
						this[m_klassen.Count - 1].bis = wk2.von;

						m_klassen.Add(wk2);
					}
				}
			}
			catch (Exception e1)
			{
				throw e1;
			}
			nKlassen = m_klassen.Count;
			if (m_bGenerateOpenBounds)
			{
				this[0].von = ForceMin;
				this[nKlassen - 1].bis = ForcedMax;
			}
			EndInit();
			RaiseChanged();
			return nKlassen;
		}

                /// <summary>
                /// Creates k classes without bounds; no colors or sizes are applied here.
                /// </summary>
                public int GenSchema(int nKlassen)
		{
			m_klassen.Clear();
			this.m_lastGenmode = GenModes.Benutzerdefiniert;
			this.m_klassenlosMode = KlassenlosModes.None;
			m_lastIntendedKlassen = nKlassen;

			if (nKlassen == 0) return 0;

			BeginInit();
			for (int n = 0; n < nKlassen; n++)
			{
				Werteklasse wk = new Werteklasse(this);

				m_klassen.Add(wk);
			}
			EndInit();
			RaiseChanged();
			return nKlassen;
		}

		public int GenWithLastGenMode(IEnumerable daten)
		{
			return GenWithMode(LastIntendedCount, daten, LastGenMode);
		}

		/// <summary>
		/// The whole regeneration runs in one init block: the generators' own Changed calls are
		/// only counted, the saved colors are reapplied to the new classes, and EndInit(true)
		/// raises one Changed. Unknown modes such as Benutzerdefiniert keep the classes and return
		/// nKlassen.
		/// </summary>
		public int GenWithMode(int nKlassen, IEnumerable daten, GenModes gm)
		{
			int ret = 0;
			BeginInit();
			this.SaveColors();
			switch (gm)
			{
				case GenModes.Äquidistant:
					ret = GenAequidistant(nKlassen, daten);
					break;

				case GenModes.Gleichverteilt:
					ret = GenGleichverteilt(nKlassen, daten);
					break;

				case GenModes.Merkmal:
					ret = GenDiskret(daten);
					break;

				case GenModes.Mittelwert:
					ret = GenMittelwert(daten);
					break;

				case GenModes.Summengleich:
					ret = GenSummengleich(nKlassen, daten);
					break;

				case GenModes.Gauss:
					ret = GenGauss(nKlassen, daten);
					break;
				case GenModes.KlassenlosDirekt:
					ret = GenKlassenlos(null, null, KlassenlosModes.Direkt);
					break;

				case GenModes.KlassenlosInterval:
					ret = GenKlassenlos(daten, KlassenlosModes.Interval);
					break;

				case GenModes.KlassenlosProportionalLinear:
				case GenModes.KlassenlosProportionalSqrt:

					// Starts from the stored range. With MaintainMaximumSize the maximum is taken
					// from the data and forced limits, while the stored minimum stays.
					IComparable cMin = (IComparable)this.KlassenlosMin;
					IComparable cMax = (IComparable)this.KlassenlosMax;
					IComparable cIgnoreMin=null;
                    if (KlassenlosProportionalDataChangeMode == KlassenlosProportionalDataChangeModes.MaintainMaximumSize) //current intended behavior
						GetMinMaxForced(daten, out cIgnoreMin, out cMax);
						
					ret = GenKlassenlos(cMin,cMax,gm.ToKlassenlosMode());
					break;
                default:
				{
					ret = nKlassen;
				}
				break;
			}
			this.RestoreColors();
			EndInit(true);
			return ret;
		}



		#region gendiskret

		/// <summary>
		/// One class per distinct value, with von = bis = value and the value's text as label; the
		/// intended count is set to 20. Without usable values a single class without bounds is
		/// produced and no Changed is raised.
		/// </summary>
		public int GenDiskret(IEnumerable daten)
		{
			m_klassen.Clear();
			TraceHelper.Assert(this.m_klassen.Count == 0);
			this.m_klassenlosMode = KlassenlosModes.None;
			this.m_lastGenmode = GenModes.Merkmal;
			m_lastIntendedKlassen = 20;
			IEnumerator e = daten.GetEnumerator();
			ArrayList al = new ArrayList();
			while (e.MoveNext())
			{
				try
				{
					object c = e.Current;
					if (CanAnalyse(c))
					{
						c = LTConvert.ChangeTypeOrReturnNull(c, DataType);
						if (c == null) continue;
						if (!IsInAnalyseIntervall(c)) continue;
						al.Add(c);
					}
				}
				catch (Exception)
				{
				}
			}
			TraceHelper.Assert(m_klassen.Count == 0);
			if (al.Count == 0) return GenEineOffeneKlasse();
			al.Sort();
			BeginInit();
			for (int n = 0; n < al.Count; n++)
			{
				// Non-comparable entries are skipped; equal neighbours in the sorted list produce
				// only one class.
				if (!(al[n] is IComparable)) continue;
				IComparable c = (IComparable)al[n];
				if (n == 0 || c.CompareTo(al[n - 1]) != 0)
				{
					Werteklasse wk = new Werteklasse(this);
					wk.von = c;
					wk.bezeichnung = al[n].ToString();
					TraceHelper.Assert(wk.von != null);
					this.m_klassen.Add(wk);
				}
			}
			for (int n = 0; n < m_klassen.Count; n++)
			{
				this[n].bis = this[n].von;
			}
			EndInit();
			RaiseChanged();
			return this.m_klassen.Count;
		}

		#endregion


		/// <summary>
		/// Compares only the count, the type and the bounds pair by pair, not colors or labels; any
		/// exception during comparison counts as unequal.
		/// </summary>
		public bool EqualsVerteilung(Klassifizierung k2)
		{
			if (Count != k2.Count) return false;
			if (this.DataType != k2.DataType) return false;
			for (int nLev = 0; nLev < Count; nLev++)
			{
				try
				{
					if (!Helper.ComparableHelper.Equals(this[nLev].von, k2[nLev].von)) return false;
					if (!Helper.ComparableHelper.Equals(this[nLev].bis, k2[nLev].bis)) return false;
				}
				catch
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Only clears the flags; the colors change at the next ApplyColors.
		/// </summary>
		public void RemoveExplicitColors()
		{
			for (int n = 0; n < m_klassen.Count; n++)
			{
				Werteklasse wkx = (Werteklasse)m_klassen[n];
				wkx.FarbeExplizit = false;
			}
		}

		/// <summary>
		/// Replaces each non-solid brush with an opaque solid brush of its representative color;
		/// solid brushes keep their alpha.
		/// </summary>
		public void RemoveColorEffects()
		{
            for (int n = 0; n < m_klassen.Count; n++)
            {
                var wkx = (Werteklasse)m_klassen[n];
				if (wkx.farbe != null && !(wkx.farbe is SolidBrush))
                {
                    Color c = wkx.farbe.GetRepresentativeColor();
                    wkx.farbe = new SolidBrush(Color.FromArgb(255, c));
                }
            }
		}

		/// <summary>
		/// Sorts the caller's gradient in place, requires it to be normalized and stores a copy.
		/// Each class without an explicit color gets the color at position
		/// Interpolation.Anteil(Count, l); ReplaceColor keeps an existing brush's kind. The
		/// Restklasse is left alone.
		/// </summary>
		public void ApplyColors(Verlauf<Color> stp)
		{
			stp.Sort();
			if (!stp.IsNormalized)
				throw new ArgumentException("Verlauf ist nicht normalisiert. Verlauf=" + stp.ToString(), "stp");
			m_farbverlauf = (Verlauf<Color>)stp.Clone();
			BeginInit();
			int l;
			for (l = 0; l < Count; l++)
			{
				Werteklasse wk = this[l];
				if (wk.FarbeExplizit) continue;
				float fl = Interpolation.Anteil(Count, l);
				Color frbVal = SpecialVerlaufInterpolation.GetColorInVerlauf(stp, fl);
				if (wk.farbe == null)
					wk.farbe = new SolidBrush(frbVal);
				else
					wk.farbe = wk.farbe.ReplaceColor(frbVal);
			}
			EndInit();
			RaiseChanged();
		}

		public void ApplyColors(Color c1, Color c2)
		{
			Verlauf<Color> l = new Verlauf<Color>(c1, c2);
			ApplyColors(l);
		}

		public void ApplyColors(Color c1, Color cM, Color c2)
		{
			Verlauf<Color> l = new Verlauf<Color>(c1, cM, c2);
			ApplyColors(l);
		}

		public void ApplyColors(Color c1, Color cM, Color c2, int iM)
		{
			// The middle color sits at iM/(Count−1). Example: 5 classes with iM=1 give stops at 0,
			// 0.25 and 1. At either end, a two-stop gradient is used instead.
			float m = ((float)iM / ((float)Count - 1));
			Verlauf<Color> l;
			if (iM == 0)
				l = new Verlauf<Color>(cM, c2);
			else
				if (iM == Count - 1)
					l = new Verlauf<Color>(c1, cM);
				else
				{
					l = new Verlauf<Color>();
					l.Add(new Stuetzpunkt<Color>(0, c1));
					l.Add(new Stuetzpunkt<Color>((float)m, (Color)cM));
					l.Add(new Stuetzpunkt<Color>(1, (Color)c2));
				}
			ApplyColors(l);
		}

		public void RemoveExplicitSizes()
		{
			for (int n = 0; n < m_klassen.Count; n++)
			{
				Werteklasse wk = (Werteklasse)m_klassen[n];
				wk.SymbolsizeExplizit = false;
			}
		}

		/// <summary>
		/// Same procedure as ApplyColors for symbol sizes; explicitly sized classes keep their
		/// size.
		/// </summary>
		public void ApplySizes(Verlauf<double> stp)
		{
			stp.Sort();
			if (!stp.IsNormalized)
				throw new ArgumentException("Verlauf ist nicht normalisiert. Verlauf=" + stp.ToString(), "stp");
			m_groessenverlauf = (Verlauf<double>)stp.Clone();
			BeginInit();
			for (int l = 0; l < Count; l++)
			{
				Werteklasse wk = this[l];
                if (wk.SymbolsizeExplizit) continue;
				float fl = Interpolation.Anteil(Count, l);
				wk.Symbolsize = SpecialVerlaufInterpolation.GetSizeInVerlauf(stp, fl);
			}
			EndInit();
			RaiseChanged();
		}

		public void ApplySizes(double size1, double size2)
		{
			Verlauf<double> l = new Verlauf<double>(size1, size2);
			ApplySizes(l);
		}

		public void ApplySizes(double size1, double sizeM, double size2)
		{
			Verlauf<double> l = new Verlauf<double>(size1, sizeM, size2);
			ApplySizes(l);
		}

		/// <summary>
		/// Rounds the class upper bounds to round numbers. Starting at the largest power of ten not
		/// above the range, it rounds each bis and goes ten times finer while neighbours collide,
		/// up to 21 tries. Example: bis 23.7, 48.2, 100: step 100 collides; step 10 gives 20, 50,
		/// 100. The last bis is kept and each von takes the previous bis. Fewer than three classes
		/// return true unchanged.
		/// </summary>
		public bool Glaetten()
		{
			int n = Count;
			double[] aNew = new double[n];
			bool ok = false;
			if (Count < 3) return true;
			if (!LTComponentHelper.IsNumericType(this.DataType)) return false;
			
			

			double dMin = double.MaxValue;
			double dMax = double.MinValue;
			try
			{
				for (int l = 0; l < Count; l++)
				{
					if (this[l].von != null) dMin = Math.Min(dMin, Convert.ToDouble(this[l].von));
					if (this[l].bis != null) dMax = Math.Max(dMax, Convert.ToDouble(this[l].bis));
				}
			}
			catch (Exception)
			{
				return false;
			}

			double delta = (dMax - dMin);
			if (delta <= 0) return false;
			int decim = (int)Math.Floor(Math.Log10(delta));
			double dVal = Math.Pow(10, decim);
			double nStep = 1;
			int n2 = 0;
			do
			{
				ok = true;
				for (int l = 0; l < Count; l++)
				{
					Werteklasse wk = this[l];

					double d2 = Convert.ToDouble(wk.bis) / dVal * nStep;
					d2 = (int)((int)(d2 + 0.5));
					aNew[l] = (d2 / nStep) * dVal;
					if (ok && l > 0 && aNew[l] == aNew[l - 1]) ok = false;
				}
				if (!ok)
				{
					dVal /= 10;
				}
				n2++;
			} while (n2 <= 20 && !ok);

			if (!ok) return false;

			BeginInit();
			for (int l = 0; l < Count; l++)
			{
				Werteklasse wk = this[l];
				if (l > 0)
					wk.von = this[l - 1].bis;
				if (l != Count - 1)
					wk.bis = Convert.ChangeType(aNew[l], m_datentyp) as IComparable;
			}
			EndInit();
			RaiseChanged();
			return true;
		}

		#endregion

		/// <summary>
		/// Deep-copies classes, inactive classes, the Restklasse, gradients and the snapshot; Tag
		/// is shared, not copied. DataType is set first so the forced limits convert to the same
		/// type. Everything happens in dst's init block and ends with one RaiseChanged. The Guid is
		/// not copied, and dst keeps its own inactive list when src has none.
		/// </summary>
		public static void CopyInto(Klassifizierung src, Klassifizierung dst)
		{
			if (src == dst) return;

			dst.BeginInit();
            dst.DataType = src.DataType;
			dst.m_klassen.Clear();
			for (int i = 0; i < src.m_klassen.Count; i++)
				dst.m_klassen.Add((Werteklasse)src.m_klassen[i].Clone());
            if (src.m_inaktiveKlassen != null)
            {
                dst.m_inaktiveKlassen = new List<Werteklasse>();
                for (int i = 0; i < src.m_inaktiveKlassen.Count; i++)
                    dst.m_inaktiveKlassen.Add((Werteklasse)src.m_inaktiveKlassen[i].Clone());
            }
			dst.m_restklasse = (Werteklasse)src.m_restklasse.Clone();
			dst.SetKlassifizierungInWerteklassen();
            dst.ForcedMax = (IComparable)src.ForcedMax;
            dst.ForceMin = (IComparable)src.ForceMin;
            dst.Tag = src.Tag;
            dst.m_dKlassenlosMax = src.m_dKlassenlosMax;
            dst.m_dKlassenlosMin = src.m_dKlassenlosMin;
			dst.m_klassenlosProportionalDataChangeMode = src.m_klassenlosProportionalDataChangeMode;
			dst.ExtendedPropertiesString = src.ExtendedPropertiesString;
			dst.ExtendedFlags = src.ExtendedFlags;
			dst.FormatString = src.FormatString;
			dst.m_lastGenmode = src.LastGenMode;
			dst.m_lastIntendedKlassen = src.LastIntendedCount;
            
            if (src.m_savedClassProps != null)
                dst.m_savedClassProps = (SavedClassProps)src.m_savedClassProps.Clone();     
            
            if (src.m_farbverlauf!= null)
                    dst.m_farbverlauf = (Verlauf<Color>)src.m_farbverlauf.Clone();
        
			if (src.m_groessenverlauf!= null)
                    dst.m_groessenverlauf = (Verlauf<double>)src.m_groessenverlauf.Clone();

            dst.m_klassenlosMode = src.m_klassenlosMode;
			dst.EndInit();
			dst.RaiseChanged();
		}

		/// <summary>
		/// The live dictionary; it is serialized through ExtendedPropertiesString.
		/// </summary>
		public Dictionary<string, string> ExtendedProperties
		{
			get
			{
				return m_extendedProperties;
			}
		}

        /// <summary>
        /// Format key=value;… . Parsing splits on both separators and pairs the tokens: "a=1;b=2;"
        /// gives a, 1, b, 2 and an empty trailing token, which the Length/2 loop drops. A repeated
        /// key makes Dictionary.Add throw.
        /// </summary>
        private string ExtendedPropertiesString
		{
			set
			{
				m_extendedProperties.Clear();
				var kvs = value.Split(new char[] { ';', '=' });
				for (int i = 0; i < kvs.Length / 2; i++)
				{
                    m_extendedProperties.Add(kvs[i * 2], kvs[i * 2 + 1]);
                }

			}
			get
			{
				var sb = new StringBuilder(m_extendedProperties.Count);
				foreach (var k in m_extendedProperties.Keys)
				{
					sb.Append(k + "=" + m_extendedProperties[k]);
					sb.Append(";");
				}
				return sb.ToString();
			}
		}

		[Flags]
		public enum ExtendedFlagValues
		{
			None = 0,
			ForceAnalysisToKlassenlosMin = 1,
			ForceAnalysisToKlassenlosMax = 2,

		}
		private ExtendedFlagValues m_extendedFlags = 0;
		public ExtendedFlagValues ExtendedFlags { get { return m_extendedFlags; } set { m_extendedFlags = value; } }
		/// <summary>
		/// True only when every bit of f is set; None is always true.
		/// </summary>
		private bool HasExtendedFlag(ExtendedFlagValues f) { return (ExtendedFlags & f) == f; }

		#region ICloneable Members

        /// <summary>
        /// Clone, typed.
        /// </summary>
        public Klassifizierung CloneTyped()
        {
            return (Klassifizierung)Clone();
        }

        /// <summary>
        /// Creates a fresh instance with defaults and lets CopyInto overwrite it. The clone keeps
        /// its own Guid and has no Changed handlers.
        /// </summary>
        public object Clone()
        {
            Klassifizierung c = new Klassifizierung();
			c.BeginInit();
            try
            {
                CopyInto(this, c);
            }
            finally
            {
                c.EndInit();
            }
			TraceHelper.Assert(c.m_nInitializing==0);

            return c;
        }

		#endregion

		/// <summary>
		/// Multiplies the Restklasse, class, inactive class and size gradient values by the factor,
		/// with one Changed at the end; reading InaktiveKlassen may create an empty list.
		/// </summary>
		public void ScaleSizes(double faktor)
		{
			BeginInit();
			try
			{
				Restklasse.Symbolsize *= faktor;
				foreach (Werteklasse wk in this.Klassen)
					wk.Symbolsize *= faktor;
				foreach (Werteklasse wk in this.InaktiveKlassen)
					wk.Symbolsize *= faktor;
				foreach (Stuetzpunkt<double> p in this.Groessenverlauf)
					p.Wert *= faktor;
			}
			finally
			{
				EndInit();
			}
			RaiseChanged();
		}

		#region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Points each class and the Restklasse back at this instance; inactive classes are not
        /// rebound.
        /// </summary>
        protected void SetKlassifizierungInWerteklassen()
        {
            foreach (Werteklasse wk in m_klassen)
            {
                wk.Klassifizierung = this;
            }
            m_restklasse.Klassifizierung = this;
        }

        /// <summary>
        /// Reads the attributes first, mostly with current values as defaults, then the child
        /// elements. fMin/fMax are converted with m_datentyp, which has been read from DatenTyp at
        /// this point. The new gradient format uses custom element handlers; the old one reads
        /// numbered support points after the classes. FixIt runs at the end.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper xr = new LTXmlReaderHelper(reader);
            m_datentyp			= xr.GetAttribute("DatenTyp", m_datentyp);
            m_cmpMode			= xr.GetEnumValue<CmpModes>("CmpMode", m_cmpMode);

			m_dKlassenlosMin	= xr.GetAttribute("klMin", 0d);
			m_dKlassenlosMax	= xr.GetAttribute("klMax", 0d);
			m_klassenlosMode	= xr.GetEnumValue<KlassenlosModes>("KlassenlosMode");
			m_klassenlosProportionalDataChangeMode = xr.GetEnumValue<KlassenlosProportionalDataChangeModes>("KlassenlosProportionalDataChangeMode");
			
			m_lastGenmode		= xr.GetEnumValue<GenModes>("LastGenMode", LastGenMode);
			ExtendedPropertiesString = xr.GetAttribute("ExtendedProperties", String.Empty);


			ExtendedFlags = xr.GetEnumValue<ExtendedFlagValues>("ExtendedFlags", ExtendedFlags);

			int nAnz = xr.GetAttribute("AnzKlassen",0);
            int nAnzInaktiv = xr.GetAttribute("AnzKlassenInaktiv", 0);
			m_lastIntendedKlassen=xr.GetAttribute("LastIntendedKlassen",nAnz);
			bool verlaufSpeicherungNeu = xr.GetAttribute("VerlaufSpeicherungNeu", false);
			int nFarbverlauf = xr.GetAttribute("Farbverlauf_Count",0);
            int nGroessenverlauf = xr.GetAttribute("Groessenverlauf_Count",0);
			if (verlaufSpeicherungNeu)
			{
				m_farbverlauf = new Verlauf<Color>();
				xr.AddCustomHandler("Farbverlauf", m_farbverlauf.ReadFromXml);
				m_groessenverlauf = new Verlauf<double>();
				xr.AddCustomHandler("Groessenverlauf", m_groessenverlauf.ReadFromXml);
			}

            xr.ReadDelayed("fMin", (IConvertible c) =>
                {
                    m_forcedMin = LTConvert.ChangeTypeOrReturnNull(c, m_datentyp) as IComparable;
                }, (IConvertible)m_forcedMin);

            xr.ReadDelayed("fMax", (IConvertible c) =>
                {
                    m_forcedMax = LTConvert.ChangeTypeOrReturnNull(c, m_datentyp) as IComparable;
                }, (IConvertible)m_forcedMax);

            xr.ReadElements(null);
            // Assigned through the property, so the Restklasse is rebound to this instance and
            // Changed is raised.
            Restklasse = xr.Read("Restklasse", Restklasse) as Werteklasse;
            m_klassen.Clear();
            for (int n = 0; n < nAnz; n++)
            {
                m_klassen.Add(xr.Read("Klasse_" + n.ToString(), null) as Werteklasse);
            }
			SetKlassifizierungInWerteklassen();
            if (nAnzInaktiv > 0)
            {
                m_inaktiveKlassen = new List<Werteklasse>();
                for (int n = 0; n < nAnzInaktiv; n++)
                {
                    m_inaktiveKlassen.Add(xr.Read("KlasseInaktiv_" + n.ToString(), null) as Werteklasse);
                }
            }

			if (!verlaufSpeicherungNeu)
			{
				if (nFarbverlauf != 0)
				{
					m_farbverlauf = new Verlauf<Color>();
					for (int n = 0; n < nFarbverlauf; n++)
					{
						m_farbverlauf.Add(xr.Read("Farbverlauf_" + n.ToString(), new Stuetzpunkt<Color>()) as Stuetzpunkt<Color>);
					}
				}
				if (nGroessenverlauf != 0)
				{
					m_groessenverlauf = new Verlauf<double>();
					for (int n = 0; n < nGroessenverlauf; n++)
					{
						m_groessenverlauf.Add(xr.Read("Groessenverlauf_" + n.ToString(), new Stuetzpunkt<double>()) as Stuetzpunkt<double>);
					}
				}
			}
			FixIt();
        }

        /// <summary>
        /// Repairs both gradients. A single class in a non-klassenlos classification also gets a
        /// middle stop with its current color and size unless they are explicit, so reapplying the
        /// gradients keeps its look.
        /// </summary>
        private void FixIt()
		{
			Farbverlauf.CheckAndFix();
			Groessenverlauf.CheckAndFix();
			if (Klassenlos) return;
			if (Count != 1) return;
			if (!this[0].FarbeExplizit)
			{
				Farbverlauf.AddStuetzpunkt(0.5f, this[0].farbe.GetRepresentativeColor());
			}
			if (!this[0].SymbolsizeExplizit)
			{
				Groessenverlauf.AddStuetzpunkt(0.5f, this[0].Symbolsize);
			}
		}

        /// <summary>
        /// Writes attributes in the names ReadXml expects and always marks the gradients as new
        /// format; inactive classes are cleaned up before their count is written.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            if (m_inaktiveKlassen != null)
            {
                KlassifizierungHelper.CleanUpInaktiveKlassen(this);
            }
            LTXmlWriterHelper h = new LTXmlWriterHelper(writer);
            h.WriteAttributeString("DatenTyp",      m_datentyp);
            h.WriteEnumValue<CmpModes>("CmpMode",   m_cmpMode);

			h.WriteAttributeString("klMin",			m_dKlassenlosMin);
			h.WriteAttributeString("klMax",			m_dKlassenlosMax);
			h.WriteEnumValue<KlassenlosModes>("KlassenlosMode", m_klassenlosMode);
			h.WriteEnumValue<KlassenlosProportionalDataChangeModes>("KlassenlosProportionalDataChangeMode", KlassenlosProportionalDataChangeMode);
			h.WriteEnumValue<GenModes>("LastGenMode",	LastGenMode);
			h.WriteAttributeString("LastIntendedKlassen", LastIntendedCount);

			h.WriteAttributeString("ExtendedProperties", ExtendedPropertiesString);
			h.WriteEnumValue<ExtendedFlagValues>("ExtendedFlags", ExtendedFlags);
            h.WriteAttributeString("AnzKlassen",    Count);
            h.WriteAttributeString("AnzKlassenInaktiv", m_inaktiveKlassen == null ? 0 : m_inaktiveKlassen.Count);
            h.WriteAttributeString("VerlaufSpeicherungNeu", true);
            h.WriteConvertible("fMin", (IConvertible)m_forcedMin);
            h.WriteConvertible("fMax", (IConvertible)m_forcedMax);
			h.Write("Restklasse", Restklasse);
            for (int n = 0; n < Count; n++)
            {
                h.Write("Klasse_" + n.ToString(), this[n]);
            }
            if (m_inaktiveKlassen != null)
            {
                for (int n = 0; n < m_inaktiveKlassen.Count; n++)
                {
                    h.Write("KlasseInaktiv_" + n.ToString(), this.m_inaktiveKlassen[n]);
                }
            }
			m_farbverlauf.WriteToXml (writer,       "Farbverlauf" );
			m_groessenverlauf.WriteToXml(writer,    "Groessenverlauf" );
        }


		#endregion

		#region IEnumerable Members

		/// <summary>
		/// Enumerates the live list, so changing the classes during enumeration makes List&lt;T&gt;
		/// throw InvalidOperationException.
		/// </summary>
		public IEnumerator<Werteklasse> GetEnumerator()
		{
			return m_klassen.GetEnumerator();
		}


		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_klassen.GetEnumerator();
		}


		#endregion

		/// <summary>
		/// Klassenlos modes show a fixed text; otherwise the class count followed by a resource
		/// text.
		/// </summary>
		public override string ToString()
		{
			if (Klassenlos)
				return Klassifizierung_Resources.Klassenlos;
			return string.Format("{0} {1}", Count, Klassifizierung_Resources.Werteklassen);
		}
	}
}
