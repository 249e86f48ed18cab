/*
 * Creates new empty districts on the base layer below the structure of the selected map element
 * and assigns each one to a selected district. A small WinForms dialog asks how many districts to
 * create per selected district. Then, inside one ComplexActionAutoWrapper, each selected key gets
 * that many districts, each with the next free key and a default name, and each new district's
 * reference is set to that parent while progress is reported. CalcEnabled checks the preconditions
 * execution relies on: a writable base layer whose key metadata can be modified, and a writable
 * reference on the structure.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Commands.LayerElementCommands;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Commands
{
	/// <summary>
	/// Legt unter den gewählten Distrikten neue, leere Distrikte der Ebene darunter an und ordnet sie ihnen zu. Die
	/// Anzahl je Distrikt wird erfragt. Alles ist ein Undo-Schritt.
	/// </summary>
	[CommandOrdinal(30), System.ComponentModel.Category("04a_Bearbeiten_Distrikte")]
	public class CommandUnterdistrikteErzeugen : LayerElementCommand
	{
		public static string DefaultName => "MapObjectWrapper.CommandUnterdistrikteErzeugen";

		public CommandUnterdistrikteErzeugen(ILayerElement mow, EMDocument doc)
			: base(mow, doc, DefaultName, Command_Resources.CommandUnterdistrikteErzeugenDesc)
		{
		}

		/// <summary>
		/// Returns null when the structure is null or its base layer is not an
		/// AggregationStructure. CalcEnabled then reports false, and OnDoCommand returns without
		/// changes.
		/// </summary>
		private static AggregationStructure GetBaseStructure(AggregationStructure ast)
		{
			return ast == null ? null : ast.BaseLayer as AggregationStructure;
		}

		protected override bool CalcEnabled
		{
			get
			{
				if (!base.CalcEnabled)
					return false;
				var ast = StructureOfMapObjectWrapper;
				var baseAst = GetBaseStructure(ast);
				var wr = ast == null ? null : ast.Reference as IWritableReference;
				return baseAst != null && !baseAst.ReadOnly && baseAst.DistrictPropertyStore != null
				       && baseAst.DistrictPropertyStore.CanModify(DistrictMetadataCategories.Key)
				       && wr != null && wr.CanModifyReference;
			}
		}

		protected override void OnDoCommand(IExecutionContext executionContext, AggregationStructure ast, IEnumerable<object> keysAffected)
		{
			var baseAst = GetBaseStructure(ast);
			var wr = ast == null ? null : ast.Reference as IWritableReference;
			if (baseAst == null || wr == null || keysAffected == null)
				return;
			// Null and DBNull keys are dropped. If none remain, the dialog is not shown.
			var keys = keysAffected.Where(k => k != null && !(k is DBNull)).ToList();
			if (keys.Count == 0)
				return;

			int count = AskAnzahlNeueDistrikte(executionContext.GetParentWindow(), baseAst, this, SolidCaption, Command_Resources.CommandUnterdistrikteErzeugenDesc.Replace("...", string.Empty));
			// AskAnzahlNeueDistrikte returns -1 on cancel, and the command then ends with no
			// changes.
			if (count <= 0)
				return;

			// total is used only for progress. For example, 3 selected districts with 4 each gives
			// 12 creations, with percentages 0, 8.33, and so on up to 91.67.
			int idx = 0, total = keys.Count * count;
			using (new ComplexActionAutoWrapper(Document, SolidCaption))
			{
				foreach (object parentKey in keys)
				{
					for (int i = 0; i < count; i++)
					{
						// NextFreeKey is read again for each district, after the previous one has
						// been added to the store.
						var adp = new AutoDistrictProperties(baseAst.NextFreeKey);
						adp.Name = AggregationStructure.GetDefaultAggregateName(baseAst, adp.Key);
						// A district the store rejects raises an exception that combines the
						// resource text with the store's last error reason. The exception ends the
						// loop and leaves the wrapper's using block.
						if (!baseAst.DistrictPropertyStore.AddDistrictData(adp))
							throw new Exception(string.Format("{0}:\r\n{1}", Command_Resources.DistriktKonnteNichtAngelegtWerden, baseAst.DistrictPropertyStore.GetLastErrorReason));
						// ReplaceExisting makes parentKey the only parent of the new district.
						wr.SetReference(adp.Key, new[] { parentKey }, ReferenceUpdateMode.ReplaceExisting);
						// The cast to float comes before the multiplication and division, so the
						// percentage keeps its fraction instead of being truncated as an integer.
						GetProgressArgs().Percent = (float)idx++ * 100 / total;
						FireProgress();
					}
				}
			}
			// This line runs only after every district was created, because an exception from the
			// loop skips it.
			EndProgress();
		}

		/// <summary>
		/// Fragt, wie viele neue Distrikte der Ebene <paramref name="ast"/> angelegt werden sollen. Liefert -1, wenn der
		/// Anwender abbricht; ohne Fenster wird nicht gefragt und 1 geliefert.
		/// </summary>
		public static int AskAnzahlNeueDistrikte(IWin32Window parentWindow, AggregationStructure ast, object sender, string caption, string description)
		{
			// Without a parent window, as in non-interactive runs, no prompt is shown and one
			// district per selected district is created.
			if (parentWindow == null)
				return 1;
			using (var dlg = new Form())
			using (var label = new Label())
			using (var countUpDown = new NumericUpDown())
			using (var ok = new Button())
			using (var cancel = new Button())
			{
				dlg.Text = caption;
				dlg.FormBorderStyle = FormBorderStyle.FixedDialog;
				dlg.MinimizeBox = false;
				dlg.MaximizeBox = false;
				dlg.ShowInTaskbar = false;
				dlg.StartPosition = FormStartPosition.CenterParent;
				dlg.ClientSize = new Size(320, 110);

				label.Text = string.IsNullOrEmpty(description) ? Command_Resources.AnzahlNeueDistrikte : description;
				label.SetBounds(10, 10, 300, 34);
				// The range 1 to 10000 ensures that a confirmed dialog never returns zero or a
				// negative count.
				countUpDown.Minimum = 1;
				countUpDown.Maximum = 10000;
				countUpDown.Value = 1;
				countUpDown.SetBounds(10, 46, 100, 23);
				ok.Text = "OK";
				ok.DialogResult = DialogResult.OK;
				ok.SetBounds(150, 78, 75, 23);
				cancel.Text = "Abbrechen";
				cancel.DialogResult = DialogResult.Cancel;
				cancel.SetBounds(235, 78, 75, 23);
				dlg.Controls.AddRange(new Control[] { label, countUpDown, ok, cancel });
				// Enter and Escape trigger OK and Abbrechen. Any result other than OK, including
				// closing the window, returns -1.
				dlg.AcceptButton = ok;
				dlg.CancelButton = cancel;

				if (dlg.ShowDialog(parentWindow) != DialogResult.OK)
					return -1;
				// The decimal Value of the up-down control is converted to int.
				return (int)countUpDown.Value;
			}
		}
	}
}
