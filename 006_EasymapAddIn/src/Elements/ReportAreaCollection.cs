/*
 * Presents the pages of a report's iteration controller as a COM-visible, enumerable list of
 * string tags. Count and the indexer read the controller live on each call. Add and Remove work
 * only when the controller is an InseldarstellungIterationController; otherwise they throw
 * NotSupportedException.
 */
using Lt = BriveVik;

namespace Easymap.AddIn.Elements
{
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	using Easymap.AddIn.COM;
	using Lt.Easymap.App.Reporting;
	using Lt.Easymap.App.Reporting.IterationController;
	using Lt.WindowlessComponents.Special.Predefined.Reporting;
	using Lt.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;

	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IReportAreaCollection))]
	public class ReportAreaCollection : Common.BaseObject, IReportAreaCollection, IEnumerable<string>
	{
		/// <summary>
		/// The report whose iteration controller is read on every call; it is set once at
		/// construction.
		/// </summary>
		EMReportComponent m_rep;

		internal ReportAreaCollection(EMReportComponent rep)
		{
			m_rep = rep;
		}

		public int Count => m_rep.IterationController.Count;

		public string this[int index] => m_rep.IterationController.GetPageTag(index);

		public void Add(string key)
		{
			var ri = m_rep.IterationController as InseldarstellungIterationController;
			if(ri == null)
				throw new System.NotSupportedException("Nur bei Inseldarstellungsreports möglich.");

			// Add needs an existing Gebietsfilter and throws ArgumentException when there is none.
			if(ri.Gebietsfilter == null)
				throw new System.ArgumentException();

			ri.Gebietsfilter.Add(key);
		}

		public void Remove(string key)
		{
			var ri = m_rep.IterationController as InseldarstellungIterationController;
			if(ri == null)
				throw new System.NotSupportedException("Nur bei Inseldarstellungsreports möglich.");

			// Without a Gebietsfilter, Remove calls FilterAllExcept with the key instead of
			// removing it.
			if(ri.Gebietsfilter != null)
				ri.Gebietsfilter.Remove(key);
			else
				ri.FilterAllExcept(key);
		}

		// Declare the enumerator function
		#region IEnumerable Members

		public IEnumerator<string> GetEnumerator()
		{
			// Count is read again on each pass, so changes to the controller during enumeration
			// change how many tags are yielded.
			for(int i = 0; i < Count; i++)
				yield return this[i];
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
	}
}
