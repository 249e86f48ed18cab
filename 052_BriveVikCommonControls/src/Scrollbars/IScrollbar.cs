using System.Windows.Forms;

namespace BriveVik.Common.Controls.Scrollbars
{
	/// <summary>
	/// A scroll bar as views drive it, whatever control draws it (system or custom scroll bar).
	/// </summary>
	public interface IScrollbar
	{
		bool Visible { get; set; }
		bool Enabled { get; set; }
		int Value { get; set; }
		int LargeChange { get; set; }
		int Maximum { get; set; }
		int Minimum { get; set; }
		int SmallChange { get; set; }

		event ScrollEventHandler Scroll;
	}
}
