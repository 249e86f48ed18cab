/*
 * Imports the structures of a saved map file into the current document. The user picks a file,
 * which is opened through the shared document pool and refused if its ForbidImport property is
 * true. Otherwise the names of its non-deleted structures are packed into a multi-component data
 * object by the clipboard helper and pasted into the target document inside one undo container.
 * After the file is opened, the source document is closed on every exit path. The remembered
 * directory, shared with the export page, is updated only after a paste.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.Aggregation.Kartenformat;
using BriveVik.Easymap.Aggregation.Kartenformat.Physical;
using BriveVik.Easymap.Aggregation.UI.Dialogs.Kartenformat;
using BriveVik.Easymap.App.ClipboardFormats;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.Aggregation.Commands {
	/// <summary>
	/// Übernimmt die Ebenen einer gespeicherten Gebietsorganisation (*.refx2) in das Dokument. Dateien,
	/// die beim Speichern als nicht importierbar markiert wurden (ForbidImport), werden abgelehnt.
	/// </summary>
	[Category("Struktur")]
	public class CommandImportierenStukturContext : XamlCommand {
		/// <summary>
		/// Target document. OnExecuteAsync throws InvalidOperationException while it is null.
		/// </summary>
		private EMDocument m_doc;

		public CommandImportierenStukturContext(EMDocument doc) : base(Description) {
			this.Name = DefaultName;
			m_doc = doc;
			this.Text = Description;
			this.ToolTipText = this.Text;
		}

		public static string DefaultName {
			get { return "CommandImportierenStukturContext"; }
		}

		public static string Description {
			get { return Command_Resources.CommandImportierenStukturContextDesc; }
		}

		public EMDocument Document {
			get { return m_doc; }
			set { m_doc = value; }
		}

		/// <summary>
		/// Description without "...", used as the warning title and as the name of the undo step.
		/// </summary>
		private string SolidCaption {
			get { return Description.Replace("...", string.Empty); }
		}

		protected override async Task OnExecuteAsync(CommandExecuteArgs executeArgs) {
			if (Document == null)
				throw new InvalidOperationException();

			IWin32Window parent = executeArgs.GetParentWindow();
			string filename;
			using (var dlg = new OpenFileDialog()) {
				dlg.Filter = Kartenformat_Resources.Refx2Filefilter;
				dlg.InitialDirectory = PageSaveKartenformat.LastDirectory;
				if (dlg.ShowDialog(parent) != DialogResult.OK)
					return;
				filename = dlg.FileName;
			}

			EMDocument srcDoc = EMDocumentPool.Instance.OpenDoc(filename);
			// If the pool could not open the file, the command ends silently.
			if (srcDoc == null)
				return;
			try {
				object forbid = srcDoc.DocumentProperties.PropertyBag["ForbidImport"];
				// The property value is converted to a string and parsed as an XML boolean, so
				// "true" or "1" block the import. A value that is not a valid XML boolean makes
				// XmlConvert throw.
				if (forbid != null && XmlConvert.ToBoolean(Convert.ToString(forbid))) {
					MessageBox.Show(parent, Command_Resources.ImportNichtErlaubt, SolidCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}

				var names = new List<string>();
				foreach (ILTComponent c in srcDoc.AggregationStructureManager.Items) {
					if (c != null && !c.Deleted)
						names.Add(c.Name);
				}
				// A file with only null or deleted components imports nothing and leaves no undo
				// step.
				if (names.Count == 0)
					return;

				// The container makes the whole paste a single undo step. The finally block closes
				// it even if the paste throws.
				Document.UndoManager.BeginContainer(SolidCaption, null);
				try {
					IDataObject data = ClipboardHelper.GetMultiComponentDataObject(srcDoc, names);
					ClipboardHelper.PasteComponent(Document, data);
				} finally {
					Document.UndoManager.EndContainer();
				}
				PageSaveKartenformat.LastDirectory = System.IO.Path.GetDirectoryName(filename);
				AggregationPluginState.ShowDistriktverwaltung(Document, true);
			} finally {
				// Also runs on the early returns for ForbidImport and for an empty name list, so
				// the pooled source document is always released.
				EMDocumentPool.Instance.CloseDoc(srcDoc);
			}
			await Task.CompletedTask;
		}
	}
}
