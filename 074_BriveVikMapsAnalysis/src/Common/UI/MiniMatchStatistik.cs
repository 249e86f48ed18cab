namespace BriveVik.Maps.Analysis.Common.UI
{
	/// <summary>
	/// The small match statistic the pages and dialogs place beside their key column choice: the
	/// filtered statistic (visible areas only, DBNull keys ignored) whose result the callers show
	/// as a traffic light (VisualMode, AutoSizeAmpel).
	/// </summary>
	[System.ComponentModel.ToolboxItem(true)]
	public class MiniMatchStatistik : FilteredMatchStatistik
	{
		public MiniMatchStatistik()
		{
		}
	}
}
