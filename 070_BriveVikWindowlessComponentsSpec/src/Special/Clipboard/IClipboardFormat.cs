/*
 * Handler for one clipboard format: it describes the format, says whether an IDataObject supports
 * it, and supplies an element factory for it.
 */
using System.Windows.Forms;

namespace BriveVik.WindowlessComponents.Special.Special.Clipboard
{
	public interface IClipboardFormat
	{
		string GetFormatDescription(string Format, IDataObject obj);
		bool FormatSupported(string Format, IDataObject obj);
		ElementFactory GetFactory(IDataObject obj, string Format);
	}
}
