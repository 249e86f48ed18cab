/*
 * An export destination with a text-file caption and a target filename that can be set.
 */
using System.IO;
using System.Windows.Forms;

using BriveVik.WindowlessComponents.Special.ImportExport;

namespace BriveVik.Export
{
	public class TxtFileExportDestination : IExportDestination
	{
		public string Caption
		{
			get
			{
				return Resources.Textdatei;
			}
		}

		/// <summary>
		/// m_filename has no initializer, so Filename is null until it is assigned.
		/// </summary>
		string m_filename;
		public string Filename
		{
			get { return m_filename; }
			set { m_filename = value; }
		}

		public bool WriteData(Stream str)
		{
			return false;
		}
	}
}
