/*
 * Multiplies two page sequences by running through every inner page for each outer page. For
 * example, outer 3 and inner 4 give 12 pages, and page 9 is outer page 2 with inner page 1.
 * Preparing a page prepares the outer controller first and then the inner one, each with arguments
 * re-indexed to its own page. Restoring undoes the inner controller first and the outer one last.
 */
using System;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers
{
	/// <summary>
	/// Runs an inner controller once for every page of an outer controller: page n is inner page
	/// n % inner.Count of outer page n / inner.Count.
	/// </summary>
	public class CombinedIterationController : IIterationController
	{
		public CombinedIterationController()
		{
		}

		public CombinedIterationController(IIterationController outerController, IIterationController innerController)
		{
			OuterController = outerController;
			InnerController = innerController;
		}

		public IIterationController OuterController { get; set; }

		public IIterationController InnerController { get; set; }

		/// <summary>
		/// A missing inner controller counts as zero pages.
		/// </summary>
		private int InnerCount => InnerController?.Count ?? 0;

		public virtual bool IsValid =>
			OuterController != null && InnerController != null && OuterController.IsValid && InnerController.IsValid;

		/// <summary>
		/// An invalid combination reports zero pages, so callers never iterate it.
		/// </summary>
		public virtual int Count => IsValid ? OuterController.Count * InnerCount : 0;

		public int GetOuterControllerPageIndex(int pageIndex)
		{
			int inner = InnerCount;
			// With no inner pages the division is skipped and -1 is returned. The same applies to
			// the inner index below.
			return inner > 0 ? pageIndex / inner : -1;
		}

		public int GetInnerControllerPageIndex(int pageIndex)
		{
			int inner = InnerCount;
			return inner > 0 ? pageIndex % inner : -1;
		}

		public virtual bool IsPageDisplayable(int n)
		{
			// A page is displayable only if it is in range and both its outer and inner pages are
			// displayable.
			if (!IsValid || n < 0 || n >= Count)
				return false;
			return OuterController.IsPageDisplayable(GetOuterControllerPageIndex(n))
				&& InnerController.IsPageDisplayable(GetInnerControllerPageIndex(n));
		}

		/// <summary>The state of both controllers; restored inner first.</summary>
		private class CombinedOutputState : IOuputState
		{
			public IOuputState Outer;
			public IOuputState Inner;
		}

		private class IndexedPreparePageArgs : PreparePageArgs
		{
			/// <summary>
			/// The original arguments are kept so each child controller resolves its report through
			/// the caller's lookup, even though the page index is replaced.
			/// </summary>
			private readonly PreparePageArgs _original;

			public IndexedPreparePageArgs(PreparePageArgs original, int pageIndex)
				: base(pageIndex)
			{
				_original = original;
			}

			protected override IReport GetReportForController(IIterationController controller)
			{
				return _original.GetReport(controller);
			}
		}

		private int m_nLastPreparedPageIndex = -1;
		public int LastPreparedPageIndex => m_nLastPreparedPageIndex;

		public IOuputState PreparePage(PreparePageArgs args)
		{
			if (args == null)
				throw new ArgumentNullException(nameof(args));
			if (!IsValid)
				throw new InvalidOperationException("CombinedIterationController: äußerer oder innerer Controller fehlt.");

			var state = new CombinedOutputState();
			// The outer controller is prepared first. Its state is needed to undo it if preparing
			// the inner controller fails.
			state.Outer = OuterController.PreparePage(new IndexedPreparePageArgs(args, GetOuterControllerPageIndex(args.PageIndex)));
			try
			{
				state.Inner = InnerController.PreparePage(new IndexedPreparePageArgs(args, GetInnerControllerPageIndex(args.PageIndex)));
			}
			catch
			{
				// The outer preparation is released before the exception propagates, so the outer
				// controller is not left with an outstanding preparation.
				OuterController.RestorePage(new RestorePageArgs(state.Outer));
				throw;
			}
			m_nLastPreparedPageIndex = args.PageIndex;
			return state;
		}

		public void RestorePage(RestorePageArgs args)
		{
			// A state that did not come from this controller is ignored rather than rejected.
			var state = args?.OuputState as CombinedOutputState;
			if (state == null)
				return;
			try
			{
				InnerController?.RestorePage(new RestorePageArgs(state.Inner));
			}
			finally
			{
				// The finally block ensures the outer controller is restored and the index reset
				// even when restoring the inner controller throws.
				OuterController?.RestorePage(new RestorePageArgs(state.Outer));
				m_nLastPreparedPageIndex = -1;
			}
		}

		public virtual string GetPageCaption(int n)
		{
			if (!IsValid)
				return string.Empty;
			// Captions are joined as "outer - inner"; for example, "Berlin" and "Sheet 2" give
			// "Berlin - Sheet 2".
			return string.Format("{0} - {1}",
				OuterController.GetPageCaption(GetOuterControllerPageIndex(n)),
				InnerController.GetPageCaption(GetInnerControllerPageIndex(n)));
		}

		public virtual string GetPageTag(int n)
		{
			if (!IsValid)
				return string.Empty;
			// Tags are joined with an underscore, for example "A_3".
			return string.Format("{0}_{1}",
				OuterController.GetPageTag(GetOuterControllerPageIndex(n)),
				InnerController.GetPageTag(GetInnerControllerPageIndex(n)));
		}
	}
}
