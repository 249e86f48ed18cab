using System;

using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Common.Internal;
using BriveVik.Maps.Aggregation.UI.TypeConverters;

namespace BriveVik.Easymap.Aggregation.Sperrung
{
	/// <summary>
	/// Diese Struktur verwaltet alle Sperrungsinformationen zu einem Gebiet.
	/// </summary>
	//	Eigenschaft PreventAll: sperrt den Distrikt (also die Struktur UND den Schlüssel)
	//		"ExplicitPreventAll": "Gesperrt; nur manuell aufhebbar"
	//		"!ExplicitPreventAll", "PreventBorderChange": "Gesperrt; aufhebbar durch Flächenschutz"

	//	Eigenschaft PreventBorderChange: Gebiet verliert seine Ausdehnung nicht; "Flächenschutz", bzw. "Verlorene-Flächen-Schutz"
	//	Eigenschaft PreventKeyChange: Der Schlüssel erhält sich, auch wenn neue Gebiete eingefügt oder geschoben werden; Die Fläche ändert sich aber.
	//	Eigenschaft PreventDelete: Ein Schlüssel kann selbst bei einem tiefer liegenden Gebiet nicht gelöscht werden. (bisher gibt's nur "PreventKeyChange | PreventDelete" als einchecken und die Fälle Absenken / Einfügen springen übergeht dies dann direkt in "PreventAll")
	//	Eigenschaft PreventShrinking: Die Fläche kann nicht schrumpfen.
	//	Eigenschaft PreventGrowing: Die Fläche kann nicht wachsen.

	//	Die Flagge ExplicitPreventAll zeigt an, ob eine direkte Sperrung auf dieser Aggregationsebene vorliegt, oder PreventAll von einem darunterlegenden Layer so ungefiltert an diese Ebene weitergilt
	//		(In letzterem Fall würde nämlich an derselben Stelle die Flagge PreventDelete gesetzt sein.)
	public class EMDistrictLockStates : DistrictLockStates
	{
		/// <summary>
		/// The static constructor installs the converters only once this type is first touched;
		/// before that, DistrictLockStatesConverter uses its own text.
		/// </summary>
		static EMDistrictLockStates()
		{
			DistrictLockStatesConverter.HandleConvertFromString = EMConvertFromString;
			DistrictLockStatesConverter.HandleConvertToString = EMConvertToString;
		}

		/// <summary>
		/// Leerer Konstruktor.
		/// </summary>
		public EMDistrictLockStates() : base()
		{
		}

		/// <summary>
		/// Konstruktor, der den neuen Wert mit einem DistrictLockStates-Wert füllt. Idee dahinter ist, dass DistrictLockStates implizit nach EMDistrictLockStates konvertiert werden kann. 
		/// So kann wohl der ToString ausgeführt werden.
		/// </summary>
		/// <param name="dls"></param>
		public EMDistrictLockStates(DistrictLockStates dls) : base()
		{
			// Copies all flags through the ushort value; null gives no flags at all.
			base.FromUshort(dls == null ? (UInt16)0 : ((UshortConvertible)dls).ToUshort());
		}

		/// <summary>
		/// Erweiterte Eigenschaft.
		/// </summary>
		public bool EMExplicitPreventAll
		{
			get
			{
				return GetFlag((UInt16)FLAGS.FLAGPOS_EX_EM_CONFLICTING_SPERRUNG);
			}
			set
			{
				SetFlag((UInt16)FLAGS.FLAGPOS_EX_EM_CONFLICTING_SPERRUNG, value);
			}
		}

		/// <summary>
		/// Erweiterte Eigenschaft.
		/// </summary>
		public bool EMPreventBorderChange
		{
			get
			{
				return GetFlag((UInt16)FLAGS.FLAGPOS_EX_PREVENT_BORDERCHANGE);
			}
			set
			{
				SetFlag((UInt16)FLAGS.FLAGPOS_EX_PREVENT_BORDERCHANGE, value);
			}
		}

		/// <summary>
		/// Gibt an, ob der Distrikt und alle dazugehörigen Punkte, Werte etc. gesperrt sind.
		/// </summary>
		public bool EMPreventAll
		{
			get
			{
				// PreventAll is read as all four flags together, matching what the setter writes.
				return PreventDelete & PreventGrowing & PreventShrinking & PreventKeyChange;
			}
			set
			{
				SetPreventAll(value);
			}
		}

        public static implicit operator EMDistrictLockStates(UInt16 s)
        {
			EMDistrictLockStates dls = new EMDistrictLockStates();
			dls.FromUshort(s);
			return dls;
        }

        public override string ToString()
		{
            // PreventDelete is tested first: an indirect lock shows as locked even when border
            // protection is also set.
            if (PreventDelete)
            {
				if (this.EMExplicitPreventAll)
				{
					return Sperrung_Resources.Gesperrt;
				}
				else
				{
					return Sperrung_Resources.IndirektGesperrt;
				}
            }
			else if (this.EMPreventBorderChange)
			{
				return Sperrung_Resources.Flaechenschutz;
			}

			// Dann sieht man, wie die restlichen Sperrungszustände so heißen, also: Nangerfrei, Schrumpffrei, notgenannthintergeordnetgesperrt usw.
			return base.ToString();

		}

		/// <summary>
		/// Wandelt einen <see cref="DistrictLockStates"/>-Wert in einen EMDistrictLockStates-Wert um.
		/// </summary>
		/// <param name="dls"></param>
		/// <returns></returns>
		static string EMConvertToString(DistrictLockStates dls)
        {
			return dls.ToEMLockStates().ToString();
        }

		/// <summary>
		/// Wandelt einen EMDistrictLockStates-Wert in einen <see cref="DistrictLockStates"/>-Wert um.
		/// Aufgrund der EMDistrictLockStates-Eigenschaften hat man nur sehr wenige Freiräume für die Konvertierung.
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		static DistrictLockStates EMConvertFromString(string s)
        {
            // Only the two texts Gesperrt and Flaechenschutz can be parsed; any other text gives
            // null, including IndirektGesperrt and the base names.
            if (s == Sperrung_Resources.Gesperrt)
            {
				var dls = new EMDistrictLockStates();
				// PreventAll is set before the explicit flag, so the combination is written as the
				// full locked state.
				dls.EMPreventAll = true;
				dls.EMExplicitPreventAll = true;
				return dls;
			}

			if (s == Sperrung_Resources.Flaechenschutz)
			{
				var dls = new EMDistrictLockStates();
				dls.EMPreventBorderChange = true;
				return dls;
			}


			return null;
        }
    }


	/// <summary>
	/// Erweitert <see cref="DistrictLockStates"/> um Methoden und Zusatzinformationen, die ein Benutzer wirklich zur Sicht bekommt.
	/// </summary>
	public static class EMDistrictLockStatesExtensionMethods
    {
		/// <summary>
		/// Konvertiert einen <see cref="DistrictLockStates"/>-Wert in einen EMDistrictLockStates-Wert.
		/// </summary>
		/// <param name="dls"></param>
		/// <returns></returns>
		public static EMDistrictLockStates ToEMLockStates(this DistrictLockStates dls)
        {
            return new EMDistrictLockStates(dls);
        }
    }
}
