using System;
using System.IO;
using System.Text;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
using BriveVik.Common.UIServices;

namespace BriveVik.Maps.Providers.SHP.Physical.Commands
{
	/// <summary>
	/// Switches the code page of the attribute table (.dbf) of a shapefile between UTF-8 and the
	/// Windows ANSI code page, by writing the .cpg file beside the .shp file. Checked while the
	/// .cpg file names UTF-8. The change takes effect when the file is opened again.
	/// </summary>
	public class CmdSetShpCodepage : Command
	{
		private const string Utf8 = "UTF-8";
		private const string Ansi = "1252";

		private readonly string m_filename;

		public CmdSetShpCodepage(string filename)
			: base("Geodaten\\Zeichensatz UTF-8", "Zeichensatz UTF-8")
		{
			m_filename = filename;
		}

		private string CpgFilename => Path.ChangeExtension(m_filename, ".cpg");

		/// <summary>
		/// Code page named in the .cpg file, or null without one.
		/// </summary>
		private string ReadCodepage()
		{
			try
			{
				if (!File.Exists(CpgFilename))
					return null;
				return File.ReadAllText(CpgFilename).Trim();
			}
			catch (IOException)
			{
				return null;
			}
			catch (UnauthorizedAccessException)
			{
				return null;
			}
		}

		private static bool IsUtf8(string codepage)
		{
			return codepage != null
				&& (codepage.Equals("UTF-8", StringComparison.OrdinalIgnoreCase)
					|| codepage.Equals("UTF8", StringComparison.OrdinalIgnoreCase)
					|| codepage == "65001");
		}

		protected override void OnUpdate(CommandUpdateArgs updateArgs)
		{
			base.OnUpdate(updateArgs);

			// Only a shapefile that exists on disk can get a code page file.
			Visible = !string.IsNullOrEmpty(m_filename);
			Enabled = Visible && File.Exists(m_filename);
			Checked = IsUtf8(ReadCodepage());
		}

		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			string newCodepage = IsUtf8(ReadCodepage()) ? Ansi : Utf8;
			File.WriteAllText(CpgFilename, newCodepage, Encoding.ASCII);

			IMessageBox ms = executeArgs.ExecutionContext?.GetService(typeof(IMessageBox)) as IMessageBox;
			if (ms != null && executeArgs.AllowUI && executeArgs.ExecutionContext.GetCallingWindow() != null)
			{
				ms.ShowMessageBox(executeArgs.ExecutionContext.GetCallingWindow(),
					"Der Zeichensatz wurde geändert. Die Änderung wird wirksam, wenn die Geodaten erneut geöffnet werden.", "",
					MBButtons.OK, MBIcon.Information);
			}
		}
	}
}
