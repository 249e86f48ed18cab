/*
 * Estimates how large a control must be to show its content without scrollbars, and can move
 * SplitContainer splitters to match. The extension GetScrollFreeMinimumSize picks an estimate by
 * control type. Grids sum visible column minimum widths and row heights. Trees and list boxes
 * multiply a clamped text length by a letter width taken from the font height. Tab controls and
 * split containers run a child-based calculation on their selected tab or panels.
 * SetSplitterToFitScrollFreeMinimumSize walks the control tree and reuses the split-container
 * estimate with splitter placement turned on.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

using BriveVik.Common.Logging;


namespace BriveVik.Common.Controls.Containers
{
	using DataGridView = System.Windows.Forms.DataGridView;

	public static class MinimumSizeExExtentions
	{
		/// <summary>
		/// Upper bound on the characters counted per text, so one very long item cannot make the
		/// estimate huge.
		/// </summary>
		public static int MaxProbedTextLen { get; set; } = 60;

		/// <summary>
		/// A null text counts as 0. A 100-character text with the default limit counts as 60.
		/// </summary>
		private static int GetTextLen(string s)
		{
			return Math.Min(s?.Length ?? 0, MaxProbedTextLen);
		}

		public static Size GetScrollFreeMinimumSize(DataGridView dgv)
		{
			// The summing below is only meaningful under these sizing modes.
			TraceHelper.Assert(dgv.AutoSizeColumnsMode == DataGridViewAutoSizeColumnsMode.Fill || dgv.AutoSizeColumnsMode == DataGridViewAutoSizeColumnsMode.None);
			TraceHelper.Assert(dgv.AutoSizeRowsMode == DataGridViewAutoSizeRowsMode.AllCells || dgv.AutoSizeRowsMode == DataGridViewAutoSizeRowsMode.None || dgv.AutoSizeRowsMode == DataGridViewAutoSizeRowsMode.DisplayedCells);

			// Hidden columns and rows are skipped. Columns contribute their minimum width rather
			// than their current width.
			int sumw = dgv.Columns.Cast<DataGridViewColumn>().Where(_col => _col.Visible).Select(_col2 => _col2.MinimumWidth).Sum();
			int sumh = dgv.Rows.Cast<DataGridViewRow>().Where(_row => _row.Visible).Select(_row2 => _row2.Height).Sum();

			if (dgv.RowHeadersVisible)
				sumw += dgv.RowHeadersWidth;
			if (dgv.ColumnHeadersVisible)
				sumh += dgv.ColumnHeadersHeight;

			// Fixed extra space is added on each axis beyond the headers.
			sumw += 40;
			sumh += 10;

			return new Size(sumw, sumh);
		}

		/// <summary>
		/// Walks the nodes recursively and grows s in place. Every visited node adds one
		/// ItemHeight, and the widest indented text sets the width. Collapsed subtrees are not
		/// visited.
		/// </summary>
		private static void CollectPreferredSize(TreeView tv, TreeNodeCollection tnc, ref Size s, Size avgLetterSize, int currentTextLeft)
		{
			foreach (TreeNode tn in tnc)
			{
				s.Height += tv.ItemHeight;
				// For example, with a font height of 20 the letter width is 20*4/10 = 8, so
				// "Documents" (9 chars) at left 16 needs 9*8+16 = 88.
				int nodeWidth = GetTextLen(tn.Text) * avgLetterSize.Width + currentTextLeft;
				s.Width = Math.Max(s.Width, nodeWidth);
				if (tn.IsExpanded)
					CollectPreferredSize(tv, tn.Nodes, ref s, avgLetterSize, currentTextLeft + tv.Indent);
			}
		}

		public static Size GetScrollFreeMinimumSize(TreeView tv)
		{
			Size precalcsize = Size.Empty;
			Size avgLetterSize = new Size(tv.Font.Height * 4 / 10, tv.Font.Height * 2 / 11);
			int currentTextLeft = tv.Indent;
			// The text starts after the indent, plus any image and state-image widths that are
			// drawn before it.
			if (tv.ImageList != null)
				currentTextLeft += tv.ImageList.ImageSize.Width;
			if (tv.CheckBoxes && tv.StateImageList != null)
				currentTextLeft += tv.StateImageList.ImageSize.Width;

			CollectPreferredSize(tv, tv.Nodes, ref precalcsize, avgLetterSize, currentTextLeft);

			int padding = tv.GetDpiAware(3);
			precalcsize.Width += padding + SystemInformation.VerticalScrollBarWidth;
			precalcsize.Height += padding + SystemInformation.HorizontalScrollBarHeight;
			return precalcsize;
		}

		public static Size GetScrollFreeMinimumSize(ListBox lb)
		{
			// With no items there is nothing to measure, so the control's own preferred size is
			// used.
			if (lb.Items.Count == 0)
				return lb.PreferredSize;

			Size precalcsize = Size.Empty;
			Size avgLetterSize = new Size(lb.Font.Height * 4 / 10, lb.Font.Height * 2 / 11);
			precalcsize.Height = lb.ItemHeight * lb.Items.Count;
			// Only the longest item text, clamped by GetTextLen, sets the width.
			int mw = lb.Items.Cast<object>().Select(_itm => GetTextLen(lb.GetItemText(_itm))).MaxOrDefault(0);
			precalcsize.Width = mw * avgLetterSize.Width;

			int padding = lb.GetDpiAware(3);
			precalcsize.Width += padding + SystemInformation.VerticalScrollBarWidth;
			precalcsize.Height += padding + SystemInformation.HorizontalScrollBarHeight;
			return precalcsize;
		}

		public static Size GetScrollFreeMinimumSize(TabControl tc)
		{
			// With no tabs, only the tab item size is returned.
			if (tc.TabCount == 0)
				return tc.ItemSize;

			Size precalcsize = Size.Empty;

			// Only the selected tab's content is measured. Other tabs are not considered.
			if (tc.SelectedTab != null)
			{
				precalcsize = PreferredSizeCalculations.CalcScrollFreeMinimumSizeFromChilds(tc.SelectedTab);
			}

			precalcsize.Height += tc.ItemSize.Height;
			// The tab strip must fit every tab. For example, an item width of 80 with 3 tabs gives
			// at least 240.
			precalcsize.Width = Math.Max(precalcsize.Width, tc.ItemSize.Width * tc.TabCount);

			int padding = tc.GetDpiAware(10);
			precalcsize.Height += padding;
			precalcsize.Width += padding;
			return precalcsize;
		}


		/// <summary>
		/// The 100x10 value is passed to GetPreferredSize as the proposed size, and the result is
		/// returned unchanged.
		/// </summary>
		public static Size GetScrollFreeMinimumSizeByPreferredSize(Control c)
		{
			Size pluspadding = new Size(100, 10);
			Size precalcsize = c.GetPreferredSize(pluspadding);
			return precalcsize;
		}

		private static Size GetScrollFreeMinimumSize(SplitContainer sc, bool setSplitter)
		{
			Size precalcsize1 = PreferredSizeCalculations.CalcScrollFreeMinimumSizeFromChilds(sc.Panel1);
			// If the children give no estimate, the panel's current size is used instead.
			if (precalcsize1.IsEmpty)
				precalcsize1 = sc.Panel1.Size;
			Size precalcsize2 = PreferredSizeCalculations.CalcScrollFreeMinimumSizeFromChilds(sc.Panel2);
			if (precalcsize2.IsEmpty)
				precalcsize2 = sc.Panel2.Size;

			// A collapsed panel contributes nothing, even after the fallback above.
			if (sc.Panel1Collapsed)
				precalcsize1 = Size.Empty;

			if (sc.Panel2Collapsed)
				precalcsize2 = Size.Empty;

			Size mysize = sc.MinimumSize;
			// In horizontal orientation the panels are stacked vertically. Heights add up with the
			// splitter, and the width is the widest of MinimumSize and the two panels.
			if (sc.Orientation == Orientation.Horizontal)
			{
				int textPaddingTotal = 0; // we use this to enforce a minimum width that helps sometimes with compound controls
				int splitterWidth = sc.SplitterWidth;
				mysize.Width = Math.Max(mysize.Width, precalcsize1.Width + textPaddingTotal);
				mysize.Width = Math.Max(mysize.Width, precalcsize2.Width + textPaddingTotal);
				mysize.Height = precalcsize1.Height + precalcsize2.Height + splitterWidth;
				if (setSplitter)
				{
					int vdist = precalcsize1.Height;
					// The splitter is moved only when the new distance stays within the range
					// allowed by both panels' minimum sizes.
					if (vdist != sc.SplitterDistance && vdist >= sc.Panel1MinSize && vdist <= sc.Height - sc.Panel2MinSize)
						sc.SplitterDistance = vdist;
				}
			}
			else
			{
				int splitterWidth = sc.SplitterWidth;
				int textPaddingTotal = 0; // we use this to enforce a minimum width that helps sometimes with compound controls
				mysize.Height = Math.Max(mysize.Height, precalcsize1.Height + textPaddingTotal);
				mysize.Height = Math.Max(mysize.Height, precalcsize2.Height + textPaddingTotal);
				mysize.Width = precalcsize1.Width + precalcsize2.Width + splitterWidth;
				if (setSplitter)
				{
					int hdist = precalcsize1.Width;
					if (sc.SplitterDistance != hdist)
					{
						if (hdist >= sc.Panel1MinSize && hdist <= sc.Width - sc.Panel2MinSize)
							sc.SplitterDistance = hdist;
					}
				}
			}
			return mysize;
		}

		/// <summary>
		/// The type checks run in order, so the first match decides. A control with a non-empty
		/// MinimumSize, or with no children, returns MinimumSize. An undocked control keeps its
		/// current size.
		/// </summary>
		public static Size GetScrollFreeMinimumSize(this Control c)
		{
			var dgv = c as DataGridView;
			if (dgv != null)
			{
				return GetScrollFreeMinimumSize(dgv);
			}

			var sc = c as SplitContainer;
			if (sc != null)
			{
				return GetScrollFreeMinimumSize(sc, false);
			}

			var tv = c as TreeView;
			if (tv != null)
			{
				return GetScrollFreeMinimumSize(tv);
			}

			var tc = c as TabControl;
			if (tc != null)
			{
				return GetScrollFreeMinimumSize(tc);
			}

			var lb = c as ListBox;
			if (lb != null)
			{
				return GetScrollFreeMinimumSize(lb);
			}

			if (c is ListBox || c is ComboBox || c is ListView || c is ToolStrip)
			{
				return GetScrollFreeMinimumSizeByPreferredSize(c);
			}

			var msc = c as IMinimumSizeEx;
			if (msc != null)
			{
				return msc.GetScrollFreeMinimumSize();
			}

			if (!c.MinimumSize.IsEmpty || c.Controls.Count == 0)
				return c.MinimumSize;

			if (c.Dock == DockStyle.None)
				return c.Size;

			return PreferredSizeCalculations.CalcScrollFreeMinimumSizeFromChilds(c);
		}

		/// <summary>
		/// The SplitContainer is adjusted first, then every child is processed recursively, so
		/// outer splitters move before inner ones.
		/// </summary>
		public static void SetSplitterToFitScrollFreeMinimumSize(this Control c)
		{
			var sc = c as SplitContainer;
			if (sc != null)
			{
				GetScrollFreeMinimumSize(sc, true);
			}

			foreach (Control cc in c.Controls)
			{
				SetSplitterToFitScrollFreeMinimumSize(cc);
			}
		}
	}
}
