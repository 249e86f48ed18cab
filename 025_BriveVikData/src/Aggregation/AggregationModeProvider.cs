/*
 * Holds one static instance of each aggregation implementation and maps AggregationMode values
 * onto them, so every lookup of the same mode returns the same object. GetAggregationModeObject is
 * the central switch used by the other methods and by the extension methods;
 * GetAggregationModeObjects filters the instances by data type, and GetAggModeByDescription goes
 * the other way, from a caption back to an enum value. The only shared mutable state touched is
 * Aggregation_Resources.Culture, which the description lookup changes temporarily under a lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using BriveVik.Common.Logging;
using BriveVik.Common.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using BriveVik.Data.Common.Aggregation;

namespace BriveVik.Data.Aggregation
{
	public static class AggregationModeProvider
	{
		/// <summary>
		/// Shared instances handed to every caller; each aggregation kind exists once per process.
		/// </summary>
		static Sum s_sum = new Sum();
		static Average s_avg = new Average();
		static Minimum s_min = new Minimum();
		static Maximum s_max = new Maximum();
		static First s_first = new First();
		static Last s_last = new Last();
		static Median s_median = new Median();
		static Often s_often = new Often();
		static CountRecords s_countRec = new CountRecords();
		static CountValues s_countVal = new CountValues();
		static SeparatedList s_sepList = new SeparatedList();
		static ObjectList s_objList = new ObjectList();
		static CountDistinct s_countDistinct = new CountDistinct();
		static KommaSeparatedList s_kommaSeparatedList = new KommaSeparatedList();
		/// <summary>
		/// Guards the temporary culture switch in GetAggModeByDescription; it serializes only calls
		/// of that method, not other readers of Aggregation_Resources.Culture.
		/// </summary>
		static readonly object s_cultureLock = new object();
		/// <summary>
		/// Returns true only when the enum member carries a BrowsableAttribute whose Browsable is
		/// false; a member without the attribute, or with Browsable(true), counts as public.
		/// </summary>
		public static bool IsInternalAggregationMode(AggregationMode am)
		{
			// GetMember by name should find exactly one member, which the assert checks before
			// info[0] is read.
			MemberInfo[] info = typeof(AggregationMode).GetMember(am.ToString());
			TraceHelper.Assert((info != null) && (info.Length == 1), false);
			object[] customAttributes = info[0].GetCustomAttributes(typeof(BrowsableAttribute), false);
			if (customAttributes == null)
			{
				return false;
			}
			foreach (object customAttribute in customAttributes)
			{
				BrowsableAttribute attribute = customAttribute as BrowsableAttribute;
				if ((attribute != null) && !attribute.Browsable)
				{
					return true;
				}
			}
			return false;
		}

		public static IAggregationMode GetAggregationModeObject(AggregationMode am)
		{
			// Several enum values share one object: Tightest and DropDoubles get the First
			// instance, LastWins the Last instance. Sum and any value not listed fall through to
			// the Sum instance, so the method never returns null.
			switch (am)
			{
				case AggregationMode.Average:
					return AggregationModeProvider.s_avg;

				case AggregationMode.Minimum:
					return AggregationModeProvider.s_min;

				case AggregationMode.Maximum:
					return AggregationModeProvider.s_max;

				case AggregationMode.First:
				case AggregationMode.Tightest:
				case AggregationMode.DropDoubles:
					return AggregationModeProvider.s_first;

				case AggregationMode.Last:
				case AggregationMode.LastWins:
					return AggregationModeProvider.s_last;

				case AggregationMode.Median:
					return AggregationModeProvider.s_median;

				case AggregationMode.MostOften:
					return AggregationModeProvider.s_often;

				case AggregationMode.Count:
					return AggregationModeProvider.s_countRec;

				case AggregationMode.CountValues:
					return AggregationModeProvider.s_countVal;

				case AggregationMode.CountDistinct:
					return AggregationModeProvider.s_countDistinct;
				case AggregationMode.SeparatedList:
					return AggregationModeProvider.s_sepList;

				case AggregationMode.ObjectList:
					return AggregationModeProvider.s_objList;

				case AggregationMode.KommaSeparatedList:
					return AggregationModeProvider.s_kommaSeparatedList;
			}
			return AggregationModeProvider.s_sum;
		}

		/// <summary>
		/// Returns a new array on each call, in a fixed display order starting with First;
		/// Tightest, DropDoubles and LastWins are not in it.
		/// </summary>
		public static AggregationMode[] GetAggregationModes()
		{
			return new AggregationMode[]
				{
				  AggregationMode.First,
				  AggregationMode.Sum,
				  AggregationMode.Average,
				  AggregationMode.Minimum,
				  AggregationMode.Maximum,
				  AggregationMode.Last,
				  AggregationMode.Median,
				  AggregationMode.MostOften,
				  AggregationMode.Count,
				  AggregationMode.CountValues,
				  AggregationMode.CountDistinct,
				  AggregationMode.SeparatedList,

				  AggregationMode.ObjectList,
				  AggregationMode.KommaSeparatedList
				};
		}

		/// <summary>
		/// First is always added without a type check; every other candidate is added only when
		/// dataType is null or its CanUseFor accepts the type, and ObjectList is never added.
		/// Example: with dataType null all thirteen objects appear, First leading, in the order of
		/// the checks below.
		/// </summary>
		public static IAggregationMode[] GetAggregationModeObjects(Type dataType)
		{
			List<IAggregationMode> result = new List<IAggregationMode>();
			result.Add(AggregationModeProvider.s_first);
			if (dataType == null || AggregationModeProvider.s_sum.CanUseFor(dataType))
				result.Add(AggregationModeProvider.s_sum);
			if (dataType == null || AggregationModeProvider.s_avg.CanUseFor(dataType))
				result.Add(AggregationModeProvider.s_avg);
			if (dataType == null || AggregationModeProvider.s_countVal.CanUseFor(dataType))
				result.Add(AggregationModeProvider.s_countVal);
			if (dataType == null || AggregationModeProvider.s_countRec.CanUseFor(dataType))
				result.Add(AggregationModeProvider.s_countRec);
			if (dataType == null || AggregationModeProvider.s_countDistinct.CanUseFor(dataType))
				result.Add(AggregationModeProvider.s_countDistinct);
			if (dataType == null || AggregationModeProvider.s_last.CanUseFor(dataType))
				result.Add(AggregationModeProvider.s_last);

			if (dataType == null || AggregationModeProvider.s_min.CanUseFor(dataType))
				result.Add(AggregationModeProvider.s_min);
			if (dataType == null || AggregationModeProvider.s_max.CanUseFor(dataType))
				result.Add(AggregationModeProvider.s_max);
			if (dataType == null || AggregationModeProvider.s_median.CanUseFor(dataType))
				result.Add(AggregationModeProvider.s_median);
			if (dataType == null || AggregationModeProvider.s_often.CanUseFor(dataType))
				result.Add(AggregationModeProvider.s_often);

			if (dataType == null || AggregationModeProvider.s_sepList.CanUseFor(dataType))
				result.Add(AggregationModeProvider.s_sepList);
			if (dataType == null || AggregationModeProvider.s_kommaSeparatedList.CanUseFor(dataType))
				result.Add(AggregationModeProvider.s_kommaSeparatedList);

			return result.ToArray();
		}

		/// <summary>
		/// Compares the text exactly, case-sensitively, against each mode's Description, first with
		/// the resource culture set to de-DE and then to en-US. The first enum value in
		/// Enum.GetValues order that matches wins, so aliases sharing one object resolve to the
		/// lowest value; unmatched text yields First.
		/// </summary>
		[SuppressMessage("Microsoft.Globalization", "CA1300:SpecifyMessageBoxOptions")]
		public static AggregationMode GetAggModeByDescription(string sAggMode)
		{
			Array aggModes = Enum.GetValues(typeof(AggregationMode));

			lock (s_cultureLock)
			{
			// Saved so the finally block can restore the caller's culture, even when a match
			// returns from inside a loop.
			System.Globalization.CultureInfo ci = Aggregation_Resources.Culture;
			try
			{
				//Zunächst wird nach deutschen Kombinationen gesucht.
				Aggregation_Resources.Culture = new System.Globalization.CultureInfo("de-DE");
				foreach (AggregationMode aggMode in aggModes)
				{
					IAggregationMode modeObject = AggregationModeProvider.GetAggregationModeObject(aggMode);
					if (modeObject.Description == sAggMode)
						return aggMode;
				}

				//Fehlanzeige: jetzt wird nach englischen Kombinationen gesucht.
				Aggregation_Resources.Culture = new System.Globalization.CultureInfo("en-US");
				foreach (AggregationMode aggMode in aggModes)
				{
					IAggregationMode modeObject = AggregationModeProvider.GetAggregationModeObject(aggMode);
					if (modeObject.Description == sAggMode)
						return aggMode;
				}
			}
			finally
			{
				Aggregation_Resources.Culture = ci;
			}
			}
			//nichts gefunden, es wird der Wert First genommen.
			return AggregationMode.First;
		}
	}
}
