namespace BriveVik.Common.Controls.TypeEditors
{
	/// <summary>
	/// default editor for string properties with html tags
	/// </summary>
	public class HtmlTextEditor : MultilineTextEditorWinforms
	{
		/// <summary>
		/// constructor
		/// </summary>
		public HtmlTextEditor()
		{
		}
	}
}
