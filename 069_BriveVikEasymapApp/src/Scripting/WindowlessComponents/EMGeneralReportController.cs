using System;
using System.Collections.Generic;
using BriveVik.Common.Interfaces;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Reporting;
using BriveVik.Easymap.App.Reporting.IterationController;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;

namespace BriveVik.Easymap.App.Scripting.WindowlessComponents
{
	/// <summary>
	/// Wraps the iteration controller of the report being produced: hands every call on to it,
	/// reports the progress of the page production ("Seite n von m") and, with ResetAnalysefilter,
	/// resets the tables the controller filtered once a page is restored, so the analyses built on
	/// them show all rows again.
	/// </summary>
	public class EMGeneralReportController : IIterationController
	{
		private readonly IIterationController m_Inner;

		public EMGeneralReportController(IIterationController inner)
		{
			if (inner == null)
			{
				throw new ArgumentNullException(nameof(inner));
			}
			m_Inner = inner;
			ResetAnalysefilter = true;
		}

		/// <summary>
		/// The wrapped controller.
		/// </summary>
		public IIterationController InnerController => m_Inner;

		public EMDocument Document { get; set; }

		/// <summary>
		/// Reset the filtered tables after each page (true unless a preview keeps them).
		/// </summary>
		public bool ResetAnalysefilter { get; set; }

		public event EventHandler<ProgressEventArgs> ProgressChanged;

		#region IIterationController

		public bool IsValid => m_Inner.IsValid;

		public int Count => m_Inner.Count;

		public int LastPreparedPageIndex => m_Inner.LastPreparedPageIndex;

		public bool IsPageDisplayable(int n)
		{
			return m_Inner.IsPageDisplayable(n);
		}

		public string GetPageCaption(int n)
		{
			return m_Inner.GetPageCaption(n);
		}

		public string GetPageTag(int n)
		{
			return m_Inner.GetPageTag(n);
		}

		public IOuputState PreparePage(PreparePageArgs args)
		{
			int count = m_Inner.Count;
			if (args != null && count > 0)
			{
				string text = string.Format("Seite {0} von {1}", args.PageIndex + 1, count);
				RaiseProgress(new ProgressEventArgs(this, text, 100f * args.PageIndex / count, false, m_ActionID));
			}
			return m_Inner.PreparePage(args);
		}

		public void RestorePage(RestorePageArgs args)
		{
			m_Inner.RestorePage(args);

			if (ResetAnalysefilter)
			{
				IExportsTables exports = m_Inner as IExportsTables;
				if (exports != null)
				{
					foreach (var table in exports.GetExportedTables())
					{
						table?.ToDataSource()?.Reset();
					}
				}
			}
		}

		#endregion

		private readonly Guid m_ActionID = Guid.NewGuid();

		private void RaiseProgress(ProgressEventArgs e)
		{
			ProgressChanged?.Invoke(this, e);
		}

		/// <summary>
		/// True when combining candidate into report would make a report contain itself: the
		/// candidate is the report, or (through combined reports) contains it.
		/// </summary>
		public static bool WouldHaveRecursion(EMReportComponent report, EMReportComponent candidate)
		{
			return WouldHaveRecursion(report, candidate, new HashSet<EMReportComponent>());
		}

		private static bool WouldHaveRecursion(EMReportComponent report, EMReportComponent candidate, HashSet<EMReportComponent> visited)
		{
			if (report == null || candidate == null)
			{
				return false;
			}
			if (ReferenceEquals(report, candidate))
			{
				return true;
			}
			if (!visited.Add(candidate))
			{
				return false;
			}
			EMCombinedIterationController combined = candidate.IterationController as EMCombinedIterationController;
			if (combined == null)
			{
				return false;
			}
			return WouldHaveRecursion(report, combined.OuterReport, visited)
				|| WouldHaveRecursion(report, combined.InnerReport, visited);
		}
	}
}
