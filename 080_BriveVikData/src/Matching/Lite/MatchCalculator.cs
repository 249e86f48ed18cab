using System;
using System.Collections.Generic;
using BriveVik.Common.Comparison;

namespace BriveVik.Data.Matching.Lite
{
	public class MatchCalculator
	{
		private IComparer<Object> m_comparer = Comparer<Object>.Default;
		public IComparer<Object> Comparer
		{
			get { return m_comparer; }
			set { m_comparer = value; }
		}
		private IEnumerable<Object> m_masterRecords;
		/// <summary>
		/// Gibt die Liste an Objekte an, bei der die Anzahl der zugeordneten Datensätze der Testdaten
		/// statistisch erfasst werden soll.
		/// </summary>
		public IEnumerable<Object> MasterRecords
		{
			get { return m_masterRecords; }
			set { m_masterRecords = value; }
		}

		private static WirbelComparer<Object> s_wirbelComparer = new WirbelComparer<object>();

		public Object GetBestMatching(IEnumerable<IEnumerable<Object>> testedSets, BestMatchingModes bmm)
		{
			TestDirections ml;
			// Any mode other than FullTest takes the quick combination, which includes the sorted
			// binary-search pass over the master values.
			if (bmm == BestMatchingModes.FullTest)
				ml = TestDirections.CalcTestToMasterMatch | TestDirections.CalcMasterToTestMatch;
			else
				ml = TestDirections.CalcTestToMasterMatch | TestDirections.CalcTargetedRecordCount;
			return GetBestMatching(testedSets, ml);
		}

		public Object GetBestMatching(IEnumerable<IEnumerable<Object>> testedSets, TestDirections td)
		{
			// MasterRecords must be set before this call. Its contents are copied, so the sorting
			// here never reorders the caller's sequence.
			if (MasterRecords == null)
			{
				throw new InvalidOperationException("MasterRecords nicht gesetzt.");
			}

			List<Object> masterValues = new List<Object>(MasterRecords);
			Boolean masterValuesAreSorted = false;
			Object result = null;
			MatchStatistik ms = null;
			IComparer<MatchStatistik> sc = new DefaultStatistikComparer();
			foreach (IEnumerable<Object> testedSet in testedSets)
			{
				List<Object> testedValues = new List<Object>(testedSet);
				Boolean testedValuesAreSorted = false;
				// Both sorted flags are passed by ref, so the master list is sorted at most once
				// per GetBestMatching call, however many sets are tested.
				MatchStatistik currentMs = CalcMatchStatistikInternal(testedValues, ref testedValuesAreSorted, masterValues, ref masterValuesAreSorted, td);
				// A later set replaces the current best only when it compares strictly greater, so
				// on a tie the earlier set wins. With no sets at all the result is null.
				if (result == null || sc.Compare(currentMs, ms) > 0)
				{
					result = testedSet;
					ms = currentMs;
				}
			}
			return result;
		}

		public MatchStatistik CalcMatchStatistik(IEnumerable<Object> testedSet, TestDirections td)
		{
			if (MasterRecords == null)
			{
				throw new InvalidOperationException("MasterRecords nicht gesetzt.");
			}

			List<Object> masterValues = new List<Object>(MasterRecords);
			List<Object> testValues = new List<Object>(testedSet);
			Boolean testedValuesAreSorted = false;
			Boolean masterValuesAreSorted = false;
			MatchStatistik result = CalcMatchStatistikInternal(testValues, ref testedValuesAreSorted, masterValues, ref masterValuesAreSorted, td);
			return result;
		}

		private MatchStatistik CalcMatchStatistikInternal(List<Object> testedValues, ref Boolean testedValuesAreSorted, List<Object> masterValues, ref Boolean masterValuesAreSorted, TestDirections td)
		{
			MatchStatistik result = new MatchStatistik();

			// This flag only controls whether hit indices are collected. Despite its name it is
			// the same bit that enables the second block.
			Boolean matchMasterRecords = (td & TestDirections.CalcTestToMasterMatch) == TestDirections.CalcTestToMasterMatch;
			// Die folgende if-Anweisung wird nur einmal ausgeführt, weil eine Liste nur
			// sortiert werden muss, wenn BinarySearch verwendet wird.
			if ((td & TestDirections.CalcTargetedRecordCount) == TestDirections.CalcTargetedRecordCount)
			{
				if (!masterValuesAreSorted)
				{
					// Sorting first with the static comparer and then with m_comparer means the
					// final order, and so every BinarySearch below, depends only on m_comparer.
					// List.Sort is not stable, so the first pass does not fix the order of
					// elements that m_comparer ranks as equal.
					masterValues.Sort(s_wirbelComparer);
					masterValues.Sort(m_comparer);
					masterValuesAreSorted = true;
				}

				HashSet<Int32> matchedMasterIndizes = new HashSet<Int32>();
				foreach (Object testValue in testedValues)
				{
					// BinarySearch needs masterValues to be ordered by this same comparer. With
					// duplicate values any one matching index may come back, so
					// TargetedMasterRecords counts distinct hit positions and may undercount
					// duplicates.
					Int32 index = masterValues.BinarySearch(testValue, m_comparer);
					Boolean foundValue = index >= 0;
					if (foundValue)
						result.MatchedTestedRecords++;
					else
						result.UnmatchedTestedRecords++;

					if (matchMasterRecords)
					{
						if (foundValue)
						{
							matchedMasterIndizes.Add(index);
						}
					}
				}
				result.TargetedMasterRecords = matchedMasterIndizes.Count;
			}

			if ((td & TestDirections.CalcTestToMasterMatch) == TestDirections.CalcTestToMasterMatch)
			{
				if (!testedValuesAreSorted)
				{
					testedValues.Sort(s_wirbelComparer);
					testedValues.Sort(m_comparer);
					testedValuesAreSorted = true;
				}

				HashSet<Int32> matchedTestIndizes = new HashSet<Int32>();
				foreach (Object masterValue in masterValues)
				{
					// The search goes from master to test values, so MatchedMasterRecords counts
					// master entries found in the test set. For example, master {1,2,3} against
					// test {2,2,5} gives 1 matched and 2 unmatched, and TargetedTestedRecords is
					// 1.
					Int32 index = testedValues.BinarySearch(masterValue, m_comparer);
					Boolean foundValue = index >= 0;
					if (foundValue)
						result.MatchedMasterRecords++;
					else
						result.UnmatchedMasterRecords++;

					if (matchMasterRecords)
					{
						if (foundValue)
						{
							matchedTestIndizes.Add(index);
						}
					}
				}
				result.TargetedTestedRecords = matchedTestIndizes.Count;
			}
			return result;
		}

		#region Innere Klasse MatchStatistik
		/// <summary>
		/// Statistik über Übereinstimmungen zwischen den Werte in der Stammdatentabelle 
		/// und in der Testdatentabelle
		/// </summary>
		public class MatchStatistik
		{
			/// <summary>
			/// Anzahl der Testdatensätze, die keine Übereinstimmung mit Stammdatensätzen haben.
			/// </summary>
			public Int32 UnmatchedTestedRecords
			{
				get;
				set;
			}
			/// <summary>
			/// Anzahl der Testdatensätze, die eine Übereinstimmung mit Stammdatensätzen haben.
			/// </summary>
			public Int32 MatchedTestedRecords
			{
				get;
				set;
			}
			/// <summary>
			/// Anzahl der Stammdatensätze, die keine Übereinstimmung mit Testdatensätzen haben.
			/// </summary>
			public Int32 UnmatchedMasterRecords
			{
				get;
				set;
			}
			/// <summary>
			/// Anzahl der Stammdatensätze, die eine Übereinstimmung mit Testdatensätzen haben.
			/// </summary>
			public Int32 MatchedMasterRecords
			{
				get;
				set;
			}

			public Int32 TargetedTestedRecords
			{
				get;
				set;
			}

			public Int32 TargetedMasterRecords
			{
				get;
				set;
			}

			/// <summary>
			/// Anzahl aller Testdatensätze.
			/// </summary>
			public Int32 AllTestedRecords
			{
				get { return MatchedTestedRecords + UnmatchedTestedRecords; }
			}

			/// <summary>
			/// Anzahl aller Stammdatensätze
			/// </summary>
			public Int32 AllMasterRecords
			{
				get { return MatchedMasterRecords + UnmatchedMasterRecords; }
			}

			/// <summary>
			/// Prozentsatz der Testdatensätze, die eine Übereinstimmung mit Stammdatensätzen haben.
			/// </summary>
			public Single MatchedTestedRecordsPercent
			{
				get
				{
					if (AllTestedRecords != 0)
					{
						// For example, 3 matched out of 4 gives 75.0. An empty test set gives 0
						// rather than a division by zero.
						return (MatchedTestedRecords * 100.0f) / AllTestedRecords;
					}
					return 0.0f;
				}
			}

			/// <summary>
			/// Prozentsatz der Stammdatensätze, die eine Übereinstimmung mit Testdatensätzen haben.
			/// </summary>
			public Single MatchedMasterRecordsPercent
			{
				get
				{
					if (AllMasterRecords != 0)
					{
						return (MatchedMasterRecords * 100.0f) / AllMasterRecords;
					}
					return 0.0f;
				}
			}
		}
		#endregion

		#region Innere Klasse DefaultStatistikComparer
		/// <summary>
		/// Vergleicht zwei <see cref="MatchStatistik"/>-Instanzen.
		/// </summary>
		public class DefaultStatistikComparer : IComparer<MatchStatistik>
		{
			/// <summary>
			/// Vergleicht die beiden Übergabeparameter:
			/// Je höher der Anteil der zugeordneten Testdatensätze und je höher der Anteil der
			/// zugeordneten Stammdatensätze, desto "größer" ist das Ergebnis.
			/// <para>Wenn ein Vergleich nur darin besteht, welcher Testdatensatz am ehesten der
			/// Struktur der Stammdaten entspricht, sollten beide Übergaben dasselbe sein.</para>
			/// </summary>
			public Int32 Compare(MatchStatistik x, MatchStatistik y)
			{
				Int32 result;
				// The keys are compared in order: test match share, then master match share, then
				// targeted master count, then targeted test count. Each later key only breaks ties
				// in the earlier ones.
				result = x.MatchedTestedRecordsPercent.CompareTo(y.MatchedTestedRecordsPercent);
				if (result != 0)
					return result;
				result = x.MatchedMasterRecordsPercent.CompareTo(y.MatchedMasterRecordsPercent);
				if (result != 0)
					return result;
				result = x.TargetedMasterRecords.CompareTo(y.TargetedMasterRecords);
				if (result != 0)
					return result;
				return x.TargetedTestedRecords.CompareTo(y.TargetedTestedRecords);
			}
		}
		#endregion

		#region Innere Enumeration BestMatchingModes
		public enum BestMatchingModes
		{
			/// <summary>
			/// Alle Testdatensätze werden gegen alle Stammdatensätze geprüft.
			/// Das ist der langsamste Durchgang, aber der zuverlässigste.
			/// </summary>
			FullTest = 0x01,

			/// <summary>
			/// Es wird nur geprüft, wie viele Datensätze den Stammdatensätzen entsprechen und
			/// umgekehrt. 
			/// </summary>
			QuickTest = 0x02,
		}
		#endregion

		#region Innere Enumeration TestDirections
		/// <summary>
		/// These are flag bits and can be combined. GetBestMatching always builds a combination of
		/// them.
		/// </summary>
		[Flags]
		public enum TestDirections
		{
			CalcTestToMasterMatch = 0x01,

			CalcMasterToTestMatch = 0x02,

			CalcTargetedRecordCount = 0x04,
		}
		#endregion

	}
}
