/*
 * An export destination that places the written stream on the Windows Forms clipboard under a
 * settable data format, which defaults to plain text.
 */
using System.IO;
using System.Windows.Forms;

using BriveVik.WindowlessComponents.Special.ImportExport;

namespace BriveVik.Export
{
	public class ClipboardExportDestination : IExportDestination
	{
		public string Caption
		{
			get
			{
				return Resources.Zwischenablage;
			}
		}

		string m_format = DataFormats.Text;
		public string Format
		{
			get { return m_format; }
			set { m_format = value; }
		}
		public bool WriteData(Stream stm)
		{
			// The Stream object itself is passed to the clipboard under m_format; true is returned
			// once SetData comes back.
			Clipboard.SetData(m_format, stm);
			return true;
		}
	}
}
