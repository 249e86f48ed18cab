/*
 * Builds a legend description as JSON and saves it to disk. OnUpdate enables the command only when
 * a legend was passed to the constructor. OnExecute requests the JSON, asks for a target file with
 * a name suggested from the legend caption, and writes it. Errors from building, the dialog or
 * writing are shown in the parent window instead of propagating.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Export.Legendenbeschreibung;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents
{
	/// <summary>
	/// Writes the description of a legend (ExportLegendenbeschreibung, JSON) to a file the user
	/// chooses.
	/// </summary>
	public class CommandExportLegendenbeschreibung : Command
	{
		public CommandExportLegendenbeschreibung(LegendComponent legendComponent)
			: base(ControlUI_WindowlessComponents_Resources.LegendenbeschreibungExportieren)
		{
			LegendComponent = legendComponent;
		}

		public LegendComponent LegendComponent { get; private set; }

		public EMDocument Document { get; set; }

		protected override void OnUpdate(CommandUpdateArgs updateArgs)
		{
			base.OnUpdate(updateArgs);
			Enabled = LegendComponent != null;
		}

		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			base.OnExecute(executeArgs);
			// Without UI permission nothing is exported, since the target path can only come from
			// the dialog.
			if (LegendComponent == null || !executeArgs.AllowUI)
				return;

			try
			{
				string json = ExportLegendenbeschreibung.Instance.GetLegendDescriptionJson(new ExportLegendenbeschreibungArgs { LegendComponent = LegendComponent });
				// Null when the legend supplies no description; then there is nothing to write.
				if (json == null)
					return;

				using (var dlg = new SaveFileDialog())
				{
					dlg.Filter = ControlUI_WindowlessComponents_Resources.LegendenbeschreibungFilter;
					dlg.DefaultExt = "json";
					// Invalid file-name characters become separators: caption "Nord/Süd" splits
					// into "Nord" and "Süd" and gives "Nord_Süd.json", while a null caption gives
					// "Legende.json".
					dlg.FileName = string.Join("_", (LegendComponent.Caption ?? "Legende").Split(Path.GetInvalidFileNameChars())) + ".json";
					if (dlg.ShowDialog(executeArgs.GetParentWindow()) != DialogResult.OK)
						return;
					// Written as UTF-8 without a byte order mark, replacing any existing file of
					// that name.
					File.WriteAllText(dlg.FileName, json, new UTF8Encoding(false));
				}
			}
			catch (Exception ex)
			{
				TraceHelper.DisplayError(executeArgs.GetParentIWindow(), ex);
			}
		}
	}
}
