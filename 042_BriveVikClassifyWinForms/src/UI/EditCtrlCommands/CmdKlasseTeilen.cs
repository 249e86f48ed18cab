/*
 * Splits each selected class into two. The control's data are first sorted into one list per class
 * by AnalyseIndex. Each selected class is then divided by generating a two-class classification
 * over its own values with the chosen generation mode. The mode may be asked for in a dialog
 * before anything changes, and Cancel ends the command. All splits run between BeginInit and
 * EndInit, with colours saved and restored around them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Classify.WinForms.UI.EditCtrlCommands
{
	public class CmdKlasseTeilen : EditCtrlCommand
	{
		GenModes m_genMode = GenModes.DetectEqVertLines;

		public CmdKlasseTeilen(EditCtrl editCtrl) : base(editCtrl)
		{
			AskGenModeUI = true;
		}

		public CmdKlasseTeilen(IContainer c) : base(c)
		{
			AskGenModeUI = true;
		}

		protected override string CommandText
		{
			get
			{
				return Command_Resources.CmdNameWerteklasseTeilen;
			}
		}

		protected override string GetXamlImageContent()
		{
			return Command_Resources.WerteklasseTeilenXaml;
		}

		protected override bool CalcEnabled()
		{
			// The command is disabled when the base check fails or nothing is selected.
			if (base.CalcEnabled() == false || SelektierteKlassen.Count() < 1)
				return false;

			return true;
		}

		public GenModes GenMode
		{
			get
			{
				return m_genMode;
			}
			set
			{
				m_genMode = value;
			}
		}

		public bool AskGenModeUI
		{
			get;
			set;
		}

		/// <summary>
		/// The upper bound of the first generated class becomes the split point. For example, a
		/// class 0..100 with kNew[0].bis = 40 becomes 0..40, and a new class 40..100 is inserted
		/// directly after it. If the generator does not yield exactly two classes, the class stays
		/// as it is.
		/// </summary>
		private void TeileKlasse(Werteklasse wk, GenModes gm, IEnumerable<object> daten)
		{
			Klassifizierung k = wk.Klassifizierung;

			Klassifizierung kNew = new Klassifizierung();
			kNew.GenWithMode(2, daten, gm);

			int pos = k.Klassen.IndexOf(wk);
			if (pos < 0)
				throw new Exception();

			if (kNew.Klassen.Count != 2)
				return;

			IComparable bis = wk.bis;
			wk.bis = kNew[0].bis;

			Werteklasse wkNeu = new Werteklasse(k);
			wkNeu.von = kNew[0].bis;
			wkNeu.bis = bis;
			k.InsertKlasse(pos + 1, wkNeu);
		}

		private bool DoAskGenModeUI()
		{
			if (AskGenModeUI == false)
				return true;

			using DlgAskGenMode dlg = new DlgAskGenMode();

			dlg.HideGenMode(GenModes.EqualIntervalOldGen);
			dlg.HideGenMode(GenModes.UserDefined);

			Type dataType = EditCtrl.Klassifizierung.DataType;
			bool isNumericType = LTComponentHelper.IsNumericType(dataType);
			// Count and homogeneity modes are hidden for non-numeric data. The old equal-interval
			// mode and user-defined mode are always hidden.
			if (isNumericType == false)
			{
				dlg.HideGenMode(GenModes.Count);
				dlg.HideGenMode(GenModes.DetectHomogeneity);
			}
			dlg.GenMode = GenMode;

			if (dlg.ShowDialog(EditCtrl) != DialogResult.OK)
				return false;

			GenMode = dlg.GenMode;
			return true;
		}

		protected override async System.Threading.Tasks.Task OnExecuteAsync(IExecutionContext executionContext)
		{
			await base.OnExecuteAsync(executionContext);
			if (EditCtrl == null)
				return;

			if (DoAskGenModeUI() == false)
				return;

			List<List<object>> listListDaten = new List<List<object>>();

			// Klassen bilden
			for (int n = 0; n < EditCtrl.Klassifizierung.Count; n++)
				listListDaten.Add(new List<object>());

			// Daten einordnen
			foreach (var r in EditCtrl.Daten)
			{
				int n = EditCtrl.Klassifizierung.AnalyseIndex(r);
				// Values with a negative index fall into no class and are skipped; an index beyond
				// the class count throws.
				if (n >= 0)
				{
					if (n >= listListDaten.Count)
						throw new Exception();
					listListDaten[n].Add(r);
				}
			}

			// Indices are recorded before any split, because each insertion shifts later classes
			// while listListDaten stays keyed by the original positions.
			List<Werteklasse> listKl = new List<Werteklasse>(SelektierteKlassen);
			List<Int32> listNum = new List<Int32>();
			foreach (Werteklasse wk in listKl)
				listNum.Add(wk.Klassifizierung.Klassen.IndexOf(wk));

			EditCtrl.Klassifizierung.BeginInit();
			EditCtrl.Klassifizierung.SaveColors();
			try
			{
				for (int n = 0; n < listKl.Count; n++)
					TeileKlasse(listKl[n], GenMode, listListDaten[listNum[n]]);
			}
			finally
			{
				EditCtrl.Klassifizierung.RestoreColors();
				EditCtrl.Klassifizierung.EndInit();
			}

			ApplyChangesToEditCtrl();
		}
	}
}
