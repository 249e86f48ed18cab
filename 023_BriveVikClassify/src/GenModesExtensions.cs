/*
 * Decides which generation modes (GenModes) a value type permits, lists the modes offered for
 * public selection, and converts between GenModes and KlassenlosModes. The conversion sets or
 * clears the Stufenlos flag bit, so klassenlos modes live inside GenModes as Stufenlos plus their
 * own bits.
 */
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;
using BriveVik.Classify.Comparison;
using System;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Classify
{
	public static class GenModesExtensions
	{
		public static bool IsAllowedFor(this GenModes gm, Type t)
		{
			// Enums and bool are removed from the numeric set whatever IsNumericType reports, so a
			// bool or enum column fails every number-only mode.
			bool bTypeIsAnyNumber = LTComponentHelper.IsNumericType(t);
			bTypeIsAnyNumber &= t != typeof(bool);//bool ist numerisch? -> Nanu??!
			bTypeIsAnyNumber &= !t.IsEnum;

			// Modes not tested below, such as Benutzerdefiniert or Merkmal, stay allowed for every
			// type.
			bool bOK = true;

			//äquidistant, Mittelwert und Summengleich sind für alle numerische Typen möglich
			if ((gm == GenModes.Äquidistant)
				|| (gm == GenModes.Mittelwert)
				|| (gm == GenModes.Summengleich)
				|| (gm == GenModes.Gauss))
			{
				bOK = bTypeIsAnyNumber;
			}

			if ((gm == GenModes.Gleichverteilt))
			{
				bOK = bTypeIsAnyNumber
					|| t == typeof(string)
					|| t == typeof(DateTime);
			}

			return bOK;
		}

		public static IEnumerable<GenModes> PublicGenModes
		{
			get
			{
				yield return GenModes.Benutzerdefiniert;
				yield return GenModes.Gleichverteilt;
				yield return GenModes.Äquidistant;
				yield return GenModes.Merkmal;

				yield return GenModes.Mittelwert;
				yield return GenModes.Summengleich;
				yield return GenModes.Gauss;

			}
		}

		public static KlassenlosModes ToKlassenlosMode(this GenModes gm)
		{
			if ((gm & GenModes.Stufenlos) == 0)
				return KlassenlosModes.None;
			// Clearing the Stufenlos bit leaves the klassenlos bits, which are cast directly;
			// ToGenMode below ORs the bit back in, so both enums must share these bit values.
			var klassenlosGenModesIntValue = (int)gm & ~(int)GenModes.Stufenlos;
			return (KlassenlosModes)klassenlosGenModesIntValue;
		}

		public static GenModes ToGenMode(this KlassenlosModes km)
		{
			var klassenlosGenModesIntValue = (int) GenModes.Stufenlos | (int)km;
			return (GenModes)klassenlosGenModesIntValue;
		}

	}//class
}//namespace
