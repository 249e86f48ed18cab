/*
 * Writes a semicolon-separated report of every LtPropertySpecPropertyDescriptor found on the
 * exported types of loaded assemblies outside the GAC. Each entry is flagged by whether its
 * display name or category looks untranslated. The user first picks the output path, and
 * cancelling writes nothing. Assemblies whose types cannot be listed, and types whose properties
 * cannot be read, are reported in a message box and skipped, so one failure does not stop the run.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Controls.Wizard.Special;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Diagnostics.Commands.Forms;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories.Kopieren;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Melrania.Customizing;
using BriveVik.Undo;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.IO.Ports;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows.Forms;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
namespace BriveVik.Easymap.App.Diagnostics.Commands
{
	internal class CommandTesteLtProperties : Command
	{
		#region construction
		public CommandTesteLtProperties()
			: base("LtProperties überprüfen...")
		{

		}
		#endregion
		#region private methods
		/// <summary>
		/// True when the whole string matches either pattern. Both regexes are anchored, so only a
		/// two-character string can match: "aB" or "ue" returns true, while "someName" returns
		/// false.
		/// </summary>
		private static bool IsPossibleRawResource(string s)
		{
			if (s_GroßerBuchstabeMittendrin.IsMatch(s))
			{
				return true;
			}
			if (s_Umlaut.IsMatch(s))
			{
				return true;
			}
			return false;
		}
		#endregion
		#region Command overrides
		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			SaveFileDialog sfd = new SaveFileDialog();
			// The suggested default is in the per-user local app data folder; the user may pick
			// any other path.
			sfd.FileName = System.IO.Path.Combine(System.Windows.Forms.Application.LocalUserAppDataPath, "properties.csv");
			sfd.Filter = "Protokolldateien (*.csv)|*.csv";
			sfd.Title = "Pfad der Protokolldatei angeben";
			if (sfd.ShowDialog(executeArgs.GetParentWindow()) != DialogResult.OK)
			{
				return;
			}
			// Append is false, so an existing file is overwritten; Encoding.Default determines the
			// byte encoding.
			StreamWriter sw = new StreamWriter(sfd.FileName, false, Encoding.Default);
			foreach (Assembly assembly in assemblies)
			{
				// Assemblies loaded from the global assembly cache are left out of the scan.
				if (!assembly.GlobalAssemblyCache)
				{
					Type[] exportedTypes;
					try
					{
						// GetExportedTypes can throw, for example for dynamic assemblies or
						// unresolvable dependencies; the assembly is then skipped after a message.
						exportedTypes = assembly.GetExportedTypes();
					}
					catch (Exception ex)
					{
						MessageBox.Show(string.Format("Beim Auswerten der Assembly {0} ist folgender Fehler aufgetreten:\n{1}", assembly, ex.Message));
						continue;
					}
					foreach (Type t in exportedTypes)
					{
						try
						{
							var typeDescriptorProvider = TypeDescriptor.GetProvider(t);
							var customTypeDescriptor = typeDescriptorProvider.GetTypeDescriptor(t);
							PropertyDescriptorCollection col = TypeDescriptor.GetProperties(t);
							foreach (PropertyDescriptor pd in col)
							{
								if (pd is LtPropertySpecPropertyDescriptor)
								{
									// Starts true and stays true only if none of the four checks
									// hits: a "***" prefix, or a raw-resource pattern, in the
									// display name or the category. The first CSV column is
									// therefore True for entries that passed every check.
									bool fehler = true;
									fehler &= !pd.DisplayName.StartsWith("***");
									fehler &= !pd.Category.StartsWith("***");

									fehler &= !IsPossibleRawResource(pd.DisplayName);
									fehler &= !IsPossibleRawResource(pd.Category);
									string x = fehler ? " " : "x";
									// Columns are result, type, property name, category, display
									// name and description.
									sw.WriteLine(fehler.ToString() + ";" + t + ";" + pd.Name + ";" + pd.Category + ";" + pd.DisplayName + ";" + pd.Description);
								}
							}
						}
						catch (Exception ex)
						{
							string text = string.Format("Beim Auswerten des Typs {0} ist folgender Fehler aufgetreten:\n{1}", t, ex.Message);
							MessageBox.Show(text);
						}
					}
				}
			}
			// The writer is flushed and closed before the confirmation, so the file is complete
			// when the message appears.
			sw.Flush();
			sw.Close();
			MessageBox.Show("Protokolldatei wurde erstellt.");
		}
		#endregion
		#region private members
		/// <summary>
		/// Matches a whole string of exactly one lowercase then one uppercase ASCII letter.
		/// </summary>
		static Regex s_GroßerBuchstabeMittendrin = new Regex("^[a-z][A-Z]$");
		/// <summary>
		/// Matches a whole string that is exactly one of these six two-letter spellings.
		/// </summary>
		static Regex s_Umlaut = new Regex("^(ae|oe|ue|Ae|Oe|Ue)$");
		#endregion
	}
}
