using System;
using System.Collections.Generic;
using System.Collections;
using BriveVik.Common.Comparison;

namespace BriveVik.Data.Matching.Lite
{
	/// <summary>
	/// Hilfsklasse, um Daten zu untersuchen. Z.B bei der Ermittlung eines TestColumnSets bzw. einer TestForeignKey-Konstellation
	/// </summary>
	public class MatchCalculator
	{
		[Flags]
		public enum TestDirections
		{
			CalcTestToMasterMatch=0x01, //Führe Test vom geprüften Record auf den Master-Record durch
			CalcMasterToTestMatch=0x02,  //Führe Test von den Master-Records auf den geprüften Record aus.
            CalcTargetedRecordCount=0x04,  //Berechne die Anzahl der anvisierten (kollidierenden) Records
		}

		public enum BestMatchingModes
		{
			FullTest=1, //Beide Tests ausführen (gilt verstärkt für Mastertabellen-Fremdschlüssel)
			QuickTest=2 //Nur Test vom geprüften Record auf den Master-Record, mit Anzahl der anvisierten Records

		}


		private IEnumerable<object> m_masterRecords;
		private IComparer<object> m_comparer=Comparer<object>.Default;
		public IComparer<object> Comparer
		{
			get { return m_comparer; }
			set { m_comparer=value; }
		}
		

		/// <summary>
		/// Gibt die Master-Records an. Davon sind die Besten zu ermitteln. Die zu untersuchenden TestSets werden in GetBestMatching angegeben.
		/// </summary>
		public IEnumerable<object> MasterRecords
		{
			get { return m_masterRecords; }
			set { m_masterRecords = value; }
		}
		

		/// <summary>
		/// Return das Set, welches am besten auf die Master-Records passt
		/// </summary>
		public object GetBestMatching(IEnumerable<IEnumerable<object>> testedSets, BestMatchingModes bmm)
		{
			// FullTest runs both directions with no targeted count; QuickTest runs test-to-master
			// with the targeted count.
			TestDirections td = (TestDirections)(bmm==BestMatchingModes.FullTest ? TestDirections.CalcTestToMasterMatch | TestDirections.CalcMasterToTestMatch : TestDirections.CalcTestToMasterMatch | TestDirections.CalcTargetedRecordCount);
			return GetBestMatching(testedSets, td);
		}
	

		/// <summary>
		/// Return das Set, welches am besten auf die Master-Records passt
		/// </summary>
		public object GetBestMatching(IEnumerable<IEnumerable<object>> testedSets, TestDirections td)
		{
			if (MasterRecords==null)
				throw new InvalidOperationException("MasterRecords nicht gesetzt.");

			// Copied once so that sorting it is shared across every tested set and leaves
			// MasterRecords untouched.
			List<object> refRecord1 = new List<object>(MasterRecords); 
			bool refRecordSorted1=false;

			object _bestMatchingSet=null;
			MatchStatistik _bestMatchingStat=null;
			IComparer<MatchStatistik> comp = new DefaultStatistikComparer();


			foreach (IEnumerable<object> tr in testedSets)
			{
				List<object> testedRecord = new List<object>(tr); 
				bool testedRecordSorted=false;
				MatchStatistik stat = CalcMatchStatistikInternal(testedRecord,ref testedRecordSorted, refRecord1,ref refRecordSorted1, td);
				
				// Only a strictly better result replaces the current best, so on a tie the earlier
				// set wins. An empty testedSets gives null.
				if (_bestMatchingSet==null || comp.Compare(stat,_bestMatchingStat)>0)
				{
					_bestMatchingSet=tr;
					_bestMatchingStat=stat;
				}				
			}

			return _bestMatchingSet;
		}

	
		public class MatchStatistik
		{
			public int UnmatchedTestedRecords {get;set;}
			public int MatchedTestedRecords {get;set;}

			public int UnmatchedMasterRecords{get;set;}
			public int MatchedMasterRecords{get;set;}
			

            public int TargetedTestedRecords { get; set; }
            public int TargetedMasterRecords { get; set; }

			public int AllTestedRecords { get{ return MatchedTestedRecords+UnmatchedTestedRecords;}}
			public int AllMasterRecords { get{ return MatchedMasterRecords+UnmatchedMasterRecords;}}

			public float MatchedTestedRecordsPercent
			{get{return AllTestedRecords!=0 ? (this.MatchedTestedRecords*100f)/this.AllTestedRecords :0;}}
			public float MatchedMasterRecordsPercent
			{get{return AllMasterRecords!=0 ? (this.MatchedMasterRecords*100f)/this.AllMasterRecords :0;}}
		}

		/// <summary>
		/// Ranks by matched-tested percentage first, then matched-master percentage, then targeted
		/// counts; higher values are better.
		/// </summary>
		public class DefaultStatistikComparer: IComparer<MatchStatistik>
		{
			public int Compare(MatchStatistik x, MatchStatistik y)
			{
				int c = x.MatchedTestedRecordsPercent.CompareTo(y.MatchedTestedRecordsPercent);
				if (c!=0)
					return c;

				c = x.MatchedMasterRecordsPercent.CompareTo(y.MatchedMasterRecordsPercent);
				if (c!=0)
					return c;

				c = x.TargetedMasterRecords.CompareTo(y.TargetedMasterRecords);
				if (c!=0)
					return c;

				c = x.TargetedTestedRecords.CompareTo(y.TargetedTestedRecords);
				if (c!=0)
					return c;

				return 0;

			}
		}

		public MatchStatistik CalcMatchStatistik(IEnumerable<object> testedSet, TestDirections td)
		{
			if (MasterRecords==null)
				throw new InvalidOperationException("MasterRecords nicht gesetzt.");

			List<object> refRecord1 = new List<object>(MasterRecords); 
			List<object> testRecord1 = new List<object>(testedSet);

			bool refRecordSorted1=false;
			bool testedRecordSorted=false;

			return CalcMatchStatistikInternal(testRecord1, ref testedRecordSorted, refRecord1, ref refRecordSorted1,td);
		}

		static WirbelComparer<object> s_wirbelComparer=new WirbelComparer<object>(); 

		private MatchStatistik CalcMatchStatistikInternal(List<object> testedValues, ref bool testedValuesAreSorted, List<object> masterValues, ref bool masterValuesAreSorted, TestDirections td)
		{
			MatchStatistik mStat = new MatchStatistik();

            // Despite its name, this flag follows CalcTestToMasterMatch, not
            // CalcTargetedRecordCount.
            bool bCalcTargets = (td & TestDirections.CalcTestToMasterMatch) == TestDirections.CalcTestToMasterMatch;

			//Perform a double sorting with the WirbelComparer and the binary comparer
			//for two reasons:
			//-1st: The Wirbel-Comparer sorts all numbers above the string values --> thus makes sure that the null-values are at the same position 
			//on multiple columns
			//-2nd: The binary Comparer then gives the order on which the binary search works
			if ( (td & TestDirections.CalcTargetedRecordCount) == TestDirections.CalcTargetedRecordCount) 
			{
				// The second sort decides the final order that BinarySearch relies on; List.Sort
				// is not stable, so the first sort only sets a starting order.
				if (!masterValuesAreSorted)
				{
					masterValues.Sort(s_wirbelComparer);
					masterValues.Sort(m_comparer);
					masterValuesAreSorted=true;
				}

                HashSet<int> hsTargetedMR = new HashSet<int>(); //Hashset zum Speichern der MasterRecords, die durch eine DS getroffen wird

				foreach (object o1 in testedValues)
				{
					// With duplicates, BinarySearch returns any one of the equal indices, so the
					// targeted count can be lower than the number of distinct matches.
					int idx = masterValues.BinarySearch(o1,m_comparer);
					
					bool bFound = idx>=0; 
					
					if (bFound)
						mStat.MatchedTestedRecords++;
					else
						mStat.UnmatchedTestedRecords++;

                    if (bCalcTargets && bFound)
                        hsTargetedMR.Add(idx); 

				}
				mStat.TargetedMasterRecords = hsTargetedMR.Count; //Anzahl der angetroffenen MasterRecords
			}

			if ( (td & TestDirections.CalcTestToMasterMatch) == TestDirections.CalcTestToMasterMatch) 
			{
				if (!testedValuesAreSorted)
				{
					testedValues.Sort(s_wirbelComparer);
					testedValues.Sort(m_comparer);
					testedValuesAreSorted=true;
				}

                HashSet<int> hsTargetedTested = new HashSet<int>(); //Hashset zum Speichern der TestedRecords, die beim Testen tangiert wird

				foreach (object o1 in masterValues)
				{
					int idx = testedValues.BinarySearch(o1,m_comparer);
					
					bool bFound = idx>=0; 
					
					if (bFound)
						mStat.MatchedMasterRecords++;
					else
						mStat.UnmatchedMasterRecords++;

                    if (bCalcTargets && bFound)
                        hsTargetedTested.Add(idx);
                }
				mStat.TargetedTestedRecords = hsTargetedTested.Count; //Anzahl der angetroffenen TestedRecords
            }
			 

			return mStat;
		}

	


	}


}
