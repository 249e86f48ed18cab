/*
 * Lets drag-over handling skip repeated work while the pointer stays still. SetData stores the
 * position and effect of the last handled event. HasMouseMoved compares the coordinates and can
 * copy the stored effect back, and Reset clears the state.
 */
namespace BriveVik.Easymap.Aggregation.Assignment.DragDrop
{
	using Drawing = System.Drawing;
	using Windows = System.Windows.Forms;

	internal class MouseMoveDetection
	{
		private Windows.DragDropEffects m_ddeLast;
		private BriveVik.Drawing.Point m_ptLast = BriveVik.Drawing.Point.Empty;

		public bool HasMouseMoved(Windows.DragEventArgs e, bool copyLastResult)
		{
			// After Reset the stored point is Empty, so an event at those coordinates counts as
			// not moved.
			if (e.X == m_ptLast.X && e.Y == m_ptLast.Y)
			{
				if (copyLastResult)
					e.Effect = m_ddeLast;
				return false;
			}
			return true;
		}

		public void SetData(Windows.DragEventArgs e)
		{
			m_ptLast = new BriveVik.Drawing.Point(e.X, e.Y);
			m_ddeLast = e.Effect;
		}

		public void Reset()
		{
			m_ptLast = BriveVik.Drawing.Point.Empty;
			m_ddeLast = Windows.DragDropEffects.None;
		}
	}
}
