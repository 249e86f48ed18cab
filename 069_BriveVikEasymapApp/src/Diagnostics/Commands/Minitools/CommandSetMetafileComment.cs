/*
 * Lets the user choose an enhanced metafile and edit the description stored in it, using a
 * two-page wizard. Filename is set when the file page is left and read when the input page is
 * entered, so the current description is prefilled. The file is rewritten through a temporary file
 * that then replaces the original. The stored description is read back and shown.
 */
using System;
using System.IO;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Controls.Wizard.Special;
using BriveVik.Common.Logging;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.Winforms;
using BriveVik.GDI.Interop;
using IDrawingFactory = BriveVik.Drawing.IDrawingFactory;

namespace BriveVik.Easymap.App.Diagnostics.Commands.Minitools
{
	internal class CommandSetMetafileComment : Command
	{
		public CommandSetMetafileComment()
			: base("Metafile-Kommentar setzen")
		{
		}

		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			WizardDialog wd = new WizardDialog();
			wd.Caption = "Metafile-Kommentar setzen";
			wd.ApplyPageCaption = false;
			wd.Description = "Klassennamen der Klasse setzen, die bei HardcodedGraphicsOutputFactory.GetHardcodedGraphicsOutput als Ersatz für das Zeichnen des Metafiles verwendet wird.";

			FileSaveWizardPage fd = new FileSaveWizardPage();
			if (s_lastFilename != null)
			{
				fd.Filename = s_lastFilename;
			}
			fd.PageDeactivating += new System.EventHandler(pageDescription_PageDeactivating);
			wd.Pages.Add(fd);

			PageInputBox pageDescription = new PageInputBox();
			pageDescription.Description = "Klassenname der IHardcodedGraphicsOutput-Implementation";
			pageDescription.PageActivating += new System.EventHandler(pageDescription_PageActivating);
			wd.Pages.Add(pageDescription);

			if (wd.ShowDialog(executeArgs.GetParentWindow()) != DialogResult.OK)
			{
				return;
			}

			// The path is remembered only on OK.
			s_lastFilename = Filename;
			// Value holds the edited text, or the prefilled description if the user left it
			// unchanged.
			ApplyDescription(executeArgs.GetParentWindow(), pageDescription.Value);
		}

		private string Filename { get; set; }

		private void pageDescription_PageDeactivating(object sender, System.EventArgs e)
		{
			Filename = ((FileChooseWizardPage)sender).Filename;
		}

		/// <summary>
		/// Any read failure is swallowed, and the input box keeps its previous value.
		/// </summary>
		private void pageDescription_PageActivating(object sender, System.EventArgs e)
		{
			try
			{
				using (IMetafile mf = WinformsFactory.Default.CreateMetafile(Filename))
				{
					mf.AutoDispose = true;
					PageInputBox pageDescription = (PageInputBox)sender;
					pageDescription.Value = MetafileDescription.GetDescription(mf);
				}
			}
			catch (System.Exception)
			{
			}
		}

		private void ApplyDescription(IWin32Window parent, string newValue)
		{
			// For a.emf the temporary file is a.emftmp.emf in the same folder.
			string filetmp = Filename + "tmp.emf";
			try
			{
				IDrawingFactory df = WinformsFactory.Default;
				using (IMetafile mf = df.CreateMetafile(Filename))
				{
					mf.AutoDispose = true;
					// SetDescription yields a new metafile. The stream is closed by its using
					// block before the temporary file is moved.
					using (IMetafile newMf = MetafileDescription.SetDescription(mf, newValue, df))
					{
						newMf.AutoDispose = true;
						using (FileStream fs = new FileStream(filetmp, FileMode.Create))
						{
							newMf.SaveEnhMetafileToStream(fs);
						}
					}
				}

				// File.Move fails when the target exists, so the original is deleted first. If
				// either call throws, the error is shown and the read-back is skipped.
				File.Delete(Filename);
				File.Move(filetmp, Filename);
			}
			catch (System.Exception ex)
			{
				parent.ToIWindow().DisplayError(ex, true);
				return;
			}
			// This read-back sits outside the try and runs only after a successful write; it
			// reports the description the file now holds.
			string newDscr = null;
			using (IMetafile mf = WinformsFactory.Default.CreateMetafile(Filename))
			{
				mf.AutoDispose = true;
				newDscr = MetafileDescription.GetDescription(mf);
			}
			MessageBox.Show(string.Format("Neue Description für {0}:\n{1}", Filename, newDscr));
		}

		/// <summary>
		/// Shared by all instances, so the path is offered again on every later run in the same
		/// process.
		/// </summary>
		private static string s_lastFilename;
	}
}
