namespace System.Windows.Forms
{
	public static class ToolStripItemsUpdater
	{
		/// <summary>
		/// Lays out and repaints the items of every ToolStrip in c and its child controls, e.g.
		/// after a new renderer was applied.
		/// </summary>
		public static void UpdateToolStripItemsRecursive(this Control c)
		{
			ToolStrip ts = c as ToolStrip;
			if (ts != null)
			{
				foreach (ToolStripItem item in ts.Items)
					item.Invalidate();
				ts.PerformLayout();
				ts.Invalidate();
			}
			foreach (Control child in c.Controls)
				UpdateToolStripItemsRecursive(child);
		}
	}
}
