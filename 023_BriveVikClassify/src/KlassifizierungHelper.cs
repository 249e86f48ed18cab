/*
 * Extension and static helpers that inspect and edit the value classes of a Klassifizierung and
 * its Restklasse. They read a uniform colour, size or tag, reverse or scale the colour and size
 * ramps (Farbverlauf, Groessenverlauf), and switch classes between explicit values and
 * ramp-derived values. Data-bound and unbound state is toggled through a marker key in
 * ExtendedProperties. They also detect which generation mode reproduces the current distribution.
 * Edits spanning several classes are wrapped in BeginInit/EndInit and followed by RaiseChanged.
 */
using System;
using BriveVik.Common.ComponentModel;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections;
using BriveVik.Classify.Comparison;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using System.Linq;
using BriveVik.Classify.Helper;


namespace BriveVik.Classify
{
	public static class KlassifizierungHelper
	{
		public static bool IsSupportedType(Type t)
		{
			// A null type or object passes without checks; any other type must match both
			// IComparable and IConvertible.
			if ((t == null) || (t == typeof(object)))
				return true;
			var bIsSupported = t.MatchType(typeof(IComparable));
			bIsSupported &= t.MatchType(typeof(IConvertible));
			return bIsSupported;
		}
		public static bool IsValueOfSupportedValue(object value)
		{
			// Null, DBNull and empty strings pass; other values must implement both interfaces.
			if (value.IsNullOrDBNullOrEmptyString())
				return true;
			var bIsSupported = value is IComparable;
			bIsSupported &= value is IConvertible;
			return bIsSupported;
		}
		[Description("Zählt die Restklasse und alle Werteklassen (die nicht null sind) auf")]
		public static IEnumerable<Werteklasse> GetKlassenUndRestklasse(this Klassifizierung k)
		{
			// A null classification yields nothing; otherwise the Restklasse comes first, then the
			// non-null Klassen in list order.
			if (k == null)
				yield break;
			yield return k.Restklasse;
			foreach (var wk in k.Klassen)
			{
				if (wk == null)
					continue;
				yield return wk;
			}
		}
		[Description("Liefert null, wenn kein einheitlicher Brush verwendet wird")]
		public static BriveVik.Drawing.Brush GetUniformBrush(this Klassifizierung k)
		{
			// Empty or klassenlos classifications have no uniform brush; otherwise class 0's brush
			// is compared with each later class, and the first mismatch returns null.
			if (k.Count == 0)
				return null;

			if (k.Klassenlos)
				return null;

			BriveVik.Drawing.Brush? brsh0 = k[0].farbe;

			for (var i = 1; i < k.Count; i++)
			{
				if (!CommonBrush.Equals(k[i].farbe, brsh0))
					return null;
			}

			return brsh0;
		}//func

		[Description("Liefert null, wenn kein einheitlicher Tag verwendet wird")]
		public static object? GetUniformTag(this Klassifizierung k)
		{
			if (k.Count == 0)
				return null;

			if (k.Klassenlos)
				return null;

			// Tags are compared with object.Equals, so all-null tags count as uniform, and the
			// null returned then looks the same as "no uniform tag".
			object? obTag0 = k[0].Tag;
			
			for (var i = 1; i < k.Count; i++)
			{
				if (!object.Equals(obTag0, k[i].Tag))
					return null;
			}

			return obTag0;

		}//func

		[Description("Liefert float.NaN, wenn keine einheitliche Symbolgröße verwendet wird")]
		public static double GetUniformSize(this Klassifizierung k)
		{
			// NaN covers empty, klassenlos and mismatching cases alike; sizes are compared
			// exactly, so nearly equal sizes count as different.
			if (k.Count == 0)
				return float.NaN;

			if (k.Klassenlos)
				return float.NaN;

			var size0 = k[0].Symbolsize;

			for (var i = 1; i < k.Count; i++)
			{
				if (size0 != k[i].Symbolsize)
					return float.NaN;
			}

			return size0;
		}

		public static void InitKlassifizierungTags(this Klassifizierung k, Type tCustomTagType, bool bClone)
		{

			// Nothing happens when no default tag is registered for the type.
			if (!KlassifizierungDefaults.Current.CustomDefaults.TryGetValue(tCustomTagType, out var tag))
				return;

			if (bClone)
			{
				// With bClone each class gets its own Clone() copy, so the type must be
				// ICloneable; the check runs before any tag is assigned.
				if (!tCustomTagType.MatchType(typeof(ICloneable)))
				{
					throw new Exception("InitKlassifizierungTags: tCustomTagType muss ICloneable sein, wenn bClone=true.");
				}
			}

			k.SetKlassifizierungEmptyTags(tag, bClone);
			return;
		}

		public static object? GetDefaultCustumTag( Type tCustomTagType)
		{
			//Gibt es überhaupt Werte, die gesetzt werden sollen, wenn ein Tag null ist?
			if (tCustomTagType == null)
				return null;

			if (!KlassifizierungDefaults.Current.CustomDefaults.TryGetValue(tCustomTagType, out var tag))
				return null; 

			return tag;
		}


		public static void SetKlassifizierungEmptyTags(this Klassifizierung k, object obj, bool bClone)
		{
			// A clone is made for every class even when its Tag is already set; only classes whose
			// Tag is null receive it.
			foreach (var wk in k.GetKlassenUndRestklasse().ToArray())
			{
				var tagFuerKlasse = obj;
				if (bClone)
				{
					tagFuerKlasse = ((ICloneable) obj).Clone();
				}

				if (wk.Tag == null)
					wk.Tag = tagFuerKlasse;
			}
		}
		//func
		public static void ReverseColors(this Klassifizierung k)
		{
			// The copy is taken before RemoveExplicitColors so the loop still reads the old
			// explicit flags and brushes.
			var klassifizierungKopie = new Klassifizierung();
			Klassifizierung.CopyInto(k, klassifizierungKopie);

			k.BeginInit();
			k.RemoveExplicitColors();
			for (var i = 0; i < k.Klassen.Count; i++)
			{
				// Class i takes the explicit state of class Count-1-i; with 4 classes, class 0
				// receives old class 3's brush, and non-explicit classes are coloured from the
				// reversed ramp by ApplyColors.
				var wkAlt = klassifizierungKopie.Klassen[klassifizierungKopie.Klassen.Count - i - 1];
				var wkNeu = k.Klassen[i];

				wkNeu.FarbeExplizit = wkAlt.FarbeExplizit;
				if (wkNeu.FarbeExplizit)
				{
					wkNeu.farbe = wkAlt.farbe;
				}
			}

			k.Farbverlauf.Reverse();
			k.ApplyColors(k.Farbverlauf);
			k.EndInit();

			k.RaiseChanged();
		}//func

		public static void ReverseSizes(this Klassifizierung k)
		{
			var klassifizierungKopie = new Klassifizierung();
			Klassifizierung.CopyInto(k, klassifizierungKopie);

			k.BeginInit();
			k.RemoveExplicitSizes();
			for (var i = 0; i < k.Klassen.Count; i++)
			{
				// Mirrors ReverseColors for symbol sizes: explicit sizes are taken in reverse
				// order and the rest follow the reversed Groessenverlauf.
				var wkAlt = klassifizierungKopie.Klassen[klassifizierungKopie.Klassen.Count - i - 1];
				var wkNeu = k.Klassen[i];

				wkNeu.SymbolsizeExplizit = wkAlt.SymbolsizeExplizit;
				if (wkNeu.SymbolsizeExplizit)
				{
					wkNeu.Symbolsize = wkAlt.Symbolsize;
				}
			}

			k.Groessenverlauf.Reverse();
			k.ApplySizes(k.Groessenverlauf);
			k.EndInit();

			k.RaiseChanged();
		}//func


		public static void ScaleSizes(this Klassifizierung k, float f)
		{
			//Werte der Größenverlaufspunkte skalieren; Anteile übernehmen
			var listeVerlaufspunkte = new List<Stuetzpunkt<double>>();
			foreach (var stip in k.Groessenverlauf)
			{
				// Each ramp point keeps its position and scales its value; with f = 2 a point
				// (0.5, 3) becomes (0.5, 6).
				listeVerlaufspunkte.Add(new Stuetzpunkt<double>(stip.Anteil, stip.Wert * f));
			}
			var verlaufNeu = new Verlauf<double>(listeVerlaufspunkte);
			k.ApplySizes(verlaufNeu);

			// Explicit sizes are multiplied here as well.
			foreach (var v in k.Klassen)
			{
				if (v.SymbolsizeExplizit)
					v.Symbolsize = v.Symbolsize * f;
			}

		}//func



		public static void CopyFirstKlass0ToRestklasse(this Klassifizierung k)
		{
			// Needs at least one class; the Restklasse receives class 0's brush (cloned), size,
			// tag (cloned when cloneable) and label.
			if (k.Klassen.Count < 1)
				return;

			var wkRest = k.Restklasse;
			var wk = k.Klassen[0];

			wkRest.farbe = wk.farbe == null ? null : wk.farbe.CloneTyped<BriveVik.Drawing.Brush>();
			wkRest.Symbolsize = wk.Symbolsize;

			wkRest.Tag = wk.Tag?.CloneIfClonable();

			wkRest.bezeichnung = wk.bezeichnung;
		}//func

		public static bool IsRestklasseGleichKlasse0(Klassifizierung k, EditedFeature ef)
		{
			var wk0 = k.GetKlasse(0);
			var wkRest = k.Restklasse;

			switch (ef)
			{
				case EditedFeature.Color:
					{
						var comp = CommonBrushComparer.Instance;
						return comp.Compare(wk0.farbe, wkRest.farbe) == 0;
					}
				case EditedFeature.Size:
					{
						// Sizes are compared exactly.
						return wk0.Symbolsize == wkRest.Symbolsize;
					}
				case EditedFeature.Custom:
					{
						return object.Equals(wk0.Tag, wkRest.Tag);
					}
				case EditedFeature.Combi:
					{
						// Combi holds only when colour, size and tag all match.
						return (IsRestklasseGleichKlasse0(k, EditedFeature.Color)
							&& IsRestklasseGleichKlasse0(k, EditedFeature.Size)
							&& IsRestklasseGleichKlasse0(k, EditedFeature.Custom));
					}
				// Any value not listed, such as None, gives false.
				default:
					return false;
			}
		}//func

		public static void ResetRestklasse(this Klassifizierung k, Type customTagType, EditedFeature ef)
		{
			var wk = k.Restklasse;
			// Features are tested as bit flags, so several can be reset in one call; the label is
			// reset whatever ef is.
			if ((ef & EditedFeature.Color) != 0)
			{
				wk.farbe = new SolidBrush(KlassifizierungDefaults.Current.ColorRest);
			}
			if ((ef & EditedFeature.Size) != 0)
			{
				wk.Symbolsize = KlassifizierungDefaults.Current.SizeCmRest;
			}
			if ((ef & EditedFeature.Custom) != 0)
			{
				// The tag falls back to null when no type is given or no default is registered for
				// it.
				if (customTagType != null && KlassifizierungDefaults.Current.CustomDefaults.ContainsKey(customTagType))
				{
					wk.Tag = KlassifizierungDefaults.Current.CustomDefaults[customTagType];
				}
				else
				{
					wk.Tag = null;
				}
			}

			wk.bezeichnung = Klassifizierung_Resources.NichtKlassifiziert;
		}//func

		public static bool IsDataBound(this Klassifizierung k)
		{
			// Only the presence of the marker key matters; its stored value is never read.
			return !k.ExtendedProperties.ContainsKey(DataUnboundMarker);
		}

		public static string DataUnboundMarker = "NotDataBound";

		public static void SetDataBound(this Klassifizierung k, bool b, Type customTagType, EditedFeature ef)
		{
			// No-op when the requested state already holds.
			if (b == k.IsDataBound())
				return;


			//Bei UnbounData sollte nur 1 Werteklasse existieren. Im Falle einer Anzahl größer 1 muss eine Veränderung sowohl bei Anzahl 1 als auch bei DataBound passieren

			//Fall: bisher: 1 Klasse -> 1 Klasse
			if (k.Klassenlos || k.Klassen.Count > 1)
			{
				// Klassenlos or multi-class classifications are reduced to one uniformly generated
				// class; SavedClassProps captures the class properties before GenGleichverteilt
				// and reapplies them afterwards.
				var ss = new SavedClassProps();
				ss.Create(k);
				k.GenGleichverteilt(1, null);
				ss.Apply(k);
			}

			if (b) //bound data
			{
				if (k.ExtendedProperties.ContainsKey(DataUnboundMarker))
					k.ExtendedProperties.Remove(DataUnboundMarker);


				//reset restklasse: Rest-Werteklasse wieder auf Standardwerte setzen
				k.ResetRestklasse(customTagType, ef);
			}
			else
			{
				//copy value class 0 klasse to restklasse 
				k.CopyFirstKlass0ToRestklasse();

				// Stores the string form of true; IsDataBound tests only whether the key exists.
				k.ExtendedProperties[DataUnboundMarker] = true.ToString();
			}

		}


		//bereinigt die Inaktive Klassen Liste auf max KlassifizierungDefaults.Current.MaxKlassen Elemente
		public static void CleanUpInaktiveKlassen(this Klassifizierung k)
		{
			if(k == null || k.InaktiveKlassen.Count==0)
				return;
			// Removes entries from the end down to index MaxKlassen, keeping the first MaxKlassen;
			// with 12 entries and MaxKlassen 10, indices 11 and 10 are removed.
			for(var i= k.InaktiveKlassen.Count-1; i >= KlassifizierungDefaults.Current.MaxKlassen; i--)
			{
				k.InaktiveKlassen.RemoveAt(i);
			}
		}

		public static void ClearInaktiveKlassen(this Klassifizierung k)
		{
			if(k == null || k.InaktiveKlassen.Count==0)
				return;
			k.InaktiveKlassen.Clear();
		}

		public static int InaktiveKlassenCount(this Klassifizierung k)
		{
			// A null classification counts as 0.
			if(k == null || k.InaktiveKlassen.Count==0)
				return 0;
			return k.InaktiveKlassen.Count;
		}

		public static void SetWerteklassenExplizit(Klassifizierung k, EditedFeature ef)
		{
			// Color and Size are tested as whole flags; only the chosen features are flagged
			// explicit, and no colour or size value changes.
			var bFarbe = (ef & EditedFeature.Color) == EditedFeature.Color;
			var bSize = (ef & EditedFeature.Size) == EditedFeature.Size;

			k.BeginInit();

			foreach (var wk in k.Klassen)
			{
				if (bFarbe)
				{
					wk.FarbeExplizit = true;
				}
				if (bSize)
				{
					wk.SymbolsizeExplizit = true;
				}

			}

			k.EndInit();
			k.RaiseChanged();
		}

		public static void SetWerteklassenNotExplizit(Klassifizierung k, EditedFeature ef)
		{
			var bFarbe = (ef & EditedFeature.Color) == EditedFeature.Color;
			var bSize = (ef & EditedFeature.Size) == EditedFeature.Size;

			// A clone with every flag cleared and recoloured from the ramps supplies each class's
			// ramp-derived value.
			var kClean = k.CloneTyped<Klassifizierung>();
			kClean.BeginInit();

			foreach (var wk in kClean.Klassen)
			{
				wk.FarbeExplizit = false;
				wk.SymbolsizeExplizit = false;
			}

			kClean.ApplyColors(k.Farbverlauf);
			kClean.ApplySizes(k.Groessenverlauf);
			kClean.EndInit();


			k.BeginInit();

			// kClean is indexed by i, relying on the clone having the same class count as k.
			for (var i = 0; i < k.Klassen.Count; i++)
			{
				var wk = k.Klassen[i];
				var wkExpected = kClean.Klassen[i];

        // The explicit flag is dropped only when the current value is similar to the ramp value,
        // so visibly different edits stay explicit.
        if (bFarbe && SimilarComparison.IsSimilar(wk.farbe, wkExpected.farbe))
        {
          wk.FarbeExplizit = false;
        }
        if (bSize && SimilarComparison.IsSimilar(wk.Symbolsize, wkExpected.Symbolsize))
				{
					wk.SymbolsizeExplizit = false;
				}
			} //for

			k.EndInit();
			k.RaiseChanged();
		}

		public static void ResetWerteklassenToVerlauf(Klassifizierung k, EditedFeature ef)
		{
			var bFarbe = (ef & EditedFeature.Color) == EditedFeature.Color;
			var bSize = (ef & EditedFeature.Size) == EditedFeature.Size;

			k.BeginInit();

			// Unlike SetWerteklassenNotExplizit, the flags are cleared unconditionally, and
			// reapplying the ramp replaces the explicit values.
			for (var i = 0; i < k.Klassen.Count; i++)
			{
				var wk = k.Klassen[i];
				if (bFarbe)
				{
					wk.FarbeExplizit = false;
				}
				if (bSize)
				{
					wk.SymbolsizeExplizit = false;
				}
			}

			if (bFarbe)
			{
				k.ApplyColors(k.Farbverlauf);
			}
			if (bSize)
			{
				k.ApplySizes(k.Groessenverlauf);
			}
			k.EndInit();
			k.RaiseChanged();
		}

		public static bool CalcMustWerteklassenBeExplizit(Klassifizierung k, int i, EditedFeature ef)
		{
			if (i >= k.Klassen.Count)
				return false;
			var wk = k.Klassen[i];
			// The ramp position is i/(Count-1); class 2 of 5 gives 0.5, and a single class also
			// gives 0.5.
			var f = Interpolation.Anteil(k.Count, i);

			var bMustBeExplicit = false;
			// Only a feature that is flagged explicit and differs from the ramp value at f yields
			// true; non-explicit features never do.
			if (((ef & EditedFeature.Color) != 0) && wk.FarbeExplizit)
			{
				var c = SpecialVerlaufInterpolation.GetColorInVerlauf(k.Farbverlauf, f);

				// The temporary brush is disposed once the comparison is done.
				using (var sb = new SolidBrush(c))
				{
					bMustBeExplicit |= !SimilarComparison.IsSimilar(wk.farbe, sb);
				}
			}

			if (((ef & EditedFeature.Size) != 0) && wk.SymbolsizeExplizit)
			{
				var d = SpecialVerlaufInterpolation.GetSizeInVerlauf(k.Groessenverlauf, f);

				bMustBeExplicit |= !SimilarComparison.IsSimilar(wk.Symbolsize, d);
			}

			return bMustBeExplicit;
		}

		private static IEnumerable<GenModes> GetCheckedModes(Klassifizierung k)
		{
			// Mittelwert is tried only for exactly two classes and Merkmal only for discrete data;
			// the order decides which mode wins when several reproduce the distribution.
			if (k.Count == 2)
				yield return GenModes.Mittelwert;

			yield return GenModes.Gleichverteilt;
			yield return GenModes.Äquidistant;
			yield return GenModes.Gauss;
			yield return GenModes.Summengleich;

			var diskret = k.Diskret;

			if (diskret)
				yield return GenModes.Merkmal;
		}



		/// <summary>
		/// Stellt fest, welcher letzte Methoden die Daten noch herstellen können. Kann dies nicht GenModes.Benutzerdefiniert
		/// </summary>
		/// <returns>Letzte Methode, die eine Verteilung gemäß Datenquelle und daraus abgelesener Klassenzahl liefert.</returns>
		public static GenModes DetectVerteilung(Klassifizierung k, IEnumerable daten, bool onlyCheckLastMode)
		{
			if(daten == null)
				throw new Exception("Die Daten müssen zuvor gesetzt werden.");

			if(k.Klassenlos)
			{
				// Klassenlos classifications report their mode with the Stufenlos bit set, without
				// regenerating anything.
				return k.KlassenlosMode.ToGenMode();
			}

			//Klassenanzahl
			var n = k.LastIntendedCount;
			// Without an intended class count, LastGenMode is returned unchecked.
			if(n <= 0)
				return k.LastGenMode;

			// Regeneration runs on a clone and is compared against k with EqualsVerteilung.
			var kc = k.CloneTyped<Klassifizierung>();
			if(k.LastGenMode != GenModes.Benutzerdefiniert)
			{
				//Das Problem: Die letzte Generierungsmethode stellt zwar eine Verteilung ein. Diese kann aber auch ungleich ist den verteilungs-Methoden nachgelagert sein.
				kc.GenWithLastGenMode(daten);
				//shortcut: Erster Versuch ist erfolgreich
				if(kc.EqualsVerteilung(k))
					return kc.LastGenMode;
			}

			// Reached when the last mode was Benutzerdefiniert or did not reproduce k.
			if(onlyCheckLastMode)
				return GenModes.Benutzerdefiniert;

			//Modi auswerten.
			var enumCheckedModes = GetCheckedModes(k);
			foreach(var genMode in enumCheckedModes)
			{
				// The same clone is regenerated with n classes for each candidate mode, and the
				// first match is returned.
				kc.GenWithMode(n, daten, genMode);
				if(kc.EqualsVerteilung(k))
					return genMode;
			}

			//Der kein Modus paßt, dann handelt es sich um "Benutzerdefiniert"
			return GenModes.Benutzerdefiniert;
		}

		public static void GenWithLastModeMinimalMinimalChange(this Klassifizierung k, IEnumerable daten)
		{
			var ec = KlassifizierungEqualityComparer.InstanceMinimal;

			//Variant 2: Old and New Classification can be machted with minimal constraints
			//-> no action
			var kc = k.CloneTyped<Klassifizierung>();
			// k is overwritten only when the regenerated clone differs under the minimal comparer;
			// otherwise k keeps its current state.
			kc.GenWithMode(k.LastIntendedCount, daten, k.LastGenMode);
			if(ec.Equals(k, kc))
				return;

			//Variant 3: Old and New classification cannot be mached with minimal constraints
			//-> use new classification
			Klassifizierung.CopyInto(kc, k);
		}
	}
}
