namespace BriveVik.Common.Controls.FileDialogs.Properties
{
	/// <summary>
	/// Icons of the file dialogs: XAML image definitions, here blank placeholders of 16 x 16.
	/// </summary>
	internal static class Resources
	{
		public static string up => "<Canvas xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Width=\"16\" Height=\"16\" />";
	}
}
