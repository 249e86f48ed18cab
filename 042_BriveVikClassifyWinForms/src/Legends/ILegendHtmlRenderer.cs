/*
 * A contract that renders a Klassifizierung and a caption as an HTML legend string.
 */
namespace BriveVik.Classify.WinForms.Legends
{
	public interface ILegendHtmlRenderer
	{
		string RenderLegendAsHtml(Klassifizierung k, string caption);
	}
}
