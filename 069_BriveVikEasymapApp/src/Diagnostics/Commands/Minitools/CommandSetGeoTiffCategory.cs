/*
 * Lets the user choose a GeoTIFF file in a two-page wizard and edit its category in a property
 * page. The category consists of a hierarchy id plus German and English descriptions, stored as
 * metadata tags in the file. The file page's PageDeactivating handler stores Filename, and the
 * property page's PageActivating handler reads it, so the file page must come first. The last
 * chosen path is kept in a static field and offered again on the next run. After writing, the tags
 * are read back and shown.
 */
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Controls.Wizard.Special;
using BriveVik.Common.Logging;
using BriveVik.OGRWrapper.GeoTiff;

namespace BriveVik.Easymap.App.Diagnostics.Commands.Minitools
{
	internal class CommandSetGeoTiffCategory : Command
	{
		public CommandSetGeoTiffCategory()
			: base("Kartenkategorie für ein Geo-Tiff setzen")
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

			PageProperties pageDescription = new PageProperties();
			pageDescription.Description = "Klassenname der IHardcodedGraphicsOutput-Implementation";
			pageDescription.PageActivating += new System.EventHandler(pageDescription_PageActivating);
			wd.Pages.Add(pageDescription);

			if (wd.ShowDialog(executeArgs.GetParentWindow()) != DialogResult.OK)
			{
				return;
			}

			// The path is remembered only on OK, so a cancelled run keeps the previous one.
			s_lastFilename = Filename;
			// SelectedObject is null when reading the settings failed, and ApplyCategory then
			// writes nothing.
			ApplyCategory(executeArgs.GetParentWindow(), (GeoTiffSettings)pageDescription.SelectedObject);
		}

		private string Filename { get; set; }

		private void pageDescription_PageDeactivating(object sender, System.EventArgs e)
		{
			Filename = ((FileChooseWizardPage)sender).Filename;
		}

		private void pageDescription_PageActivating(object sender, System.EventArgs e)
		{
			try
			{
				GeoTiffSettings gts = GetCurrentSettings(Filename);

				PageProperties pp = (PageProperties)sender;
				pp.SelectedObject = gts;
			}
			catch (System.Exception ex)
			{
				((PageProperties)sender).SelectedObject = null;
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Setting HierarchyID first matters: its setter fills both descriptions from Geolevels,
		/// and non-empty description tags then override them. An id of 0 equals the field's initial
		/// value, so the setter returns early and the descriptions come only from the tags.
		/// </summary>
		private static GeoTiffSettings GetCurrentSettings(string filename)
		{
			GeoTiffSettings gts = new GeoTiffSettings();

			// uint.TryParse sets id to 0 on failure, which is why the else branch assigns the
			// default again explicitly.
			uint id = GEOLEVEL_GEOTIFF;
			string content_id = GeoTiff.GetMetadata(filename, TagContentID);
			if (!string.IsNullOrEmpty(content_id) == true && uint.TryParse(content_id, out id) == true)
			{
				gts.HierarchyID = id;
			}
			else
			{
				gts.HierarchyID = GEOLEVEL_GEOTIFF;
			}

			string de = GeoTiff.GetMetadata(filename, TagContentDe);
			if (!string.IsNullOrEmpty(de) == true)
			{
				gts.HierarchyDescriptionDe = de;
			}

			string en = GeoTiff.GetMetadata(filename, TagContentEn);
			if (!string.IsNullOrEmpty(en) == true)
			{
				gts.HierarchyDescriptionEn = en;
			}

			return gts;
		}

		/// <summary>
		/// Writes the id as a decimal string, then the English and German texts. It reads the tags
		/// back for the confirmation, and any exception is shown through the parent window.
		/// </summary>
		private void ApplyCategory(IWin32Window parent, GeoTiffSettings newValue)
		{
			if (newValue == null)
			{
				return;
			}

			try
			{
				GeoTiff.SetMetadata(Filename, TagContentID, newValue.HierarchyID.ToString());
				GeoTiff.SetMetadata(Filename, TagContentEn, newValue.HierarchyDescriptionEn);
				GeoTiff.SetMetadata(Filename, TagContentDe, newValue.HierarchyDescriptionDe);

				GeoTiffSettings gts = GetCurrentSettings(Filename);
				MessageBox.Show(string.Format("Neue Kategorie für {0}:\nID:{1}\nHierarchiebeschreibung deutsch:{2}\nHierarchiebeschreibung englisch:{3}", Filename, gts.HierarchyID, gts.HierarchyDescriptionDe, gts.HierarchyDescriptionEn));
			}
			catch (System.Exception ex)
			{
				parent.ToIWindow().DisplayError(ex, true);
			}
		}

		/// <summary>
		/// Metadata keys shared by reading and writing.
		/// </summary>
		private static string TagContentID = "BRIVEVIK_CONTENTID";
		private static string TagContentDe = "BRIVEVIK_CONTENT_DE";
		private static string TagContentEn = "BRIVEVIK_CONTENT_EN";
		private static string s_lastFilename;
		/// <summary>
		/// Hierarchy id used when the file has no parseable content id tag.
		/// </summary>
		private const uint GEOLEVEL_GEOTIFF = 83;
	}
}
