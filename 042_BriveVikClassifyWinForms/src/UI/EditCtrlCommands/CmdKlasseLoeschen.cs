/*
 * Deletes the selected classes and then selects a class near them. Deletion runs between BeginInit
 * and EndInit, with colours saved before and restored after, and the generation mode is first set
 * to user-defined. Once the changes reach the control, the ApplyChangesToEditCtrl override also
 * resets the distribution display from the last generation mode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Classify.WinForms.UI;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Localization;

namespace BriveVik.Classify.WinForms.UI.EditCtrlCommands
{
	/// <summary>
	/// Command löscht die selektierten Klassen.
	/// </summary>
	public class CmdKlasseLoeschen : EditCtrlCommand
	{
		private LocalizedText localizedTextDelWerteklasse;
		private IContainer components;

		public CmdKlasseLoeschen(EditCtrl editCtrl) : base(editCtrl)
		{
			InitializeComponent();
		}

		public CmdKlasseLoeschen(IContainer c) : base(c)
		{
			InitializeComponent();
		}

		protected override string CommandText
		{
			get
			{
				return Command_Resources.CmdNameWerteklasseLoeschen;
			}
		}

		protected override string GetXamlImageContent()
		{
			return BriveVik.Common.Resources.Delete;
		}

		protected override bool CalcEnabled()
		{
			if (base.CalcEnabled() == false)
				return false;

			if (SelektierteKlassen.Count() < 1)
				return false;

			// Deleting every class is refused; at least one class must remain.
			if (SelektierteKlassen.Count() == EditCtrl.Klassifizierung.Count)
				return false;

			return true;
		}

		protected override async System.Threading.Tasks.Task OnExecuteAsync(IExecutionContext executionContext)
		{
			await base.OnExecuteAsync(executionContext);
			if (EditCtrl == null)
				return;

			List<Werteklasse> list = new List<Werteklasse>(SelektierteKlassen);
			EditCtrl.Klassifizierung.BeginInit();
			EditCtrl.Klassifizierung.SetLastGenModeToBenutzerdefiniert();
			EditCtrl.Klassifizierung.SaveColors();

			// Holds the smallest index deleted, and stays int.MaxValue if nothing was deleted.
			int posTopKlasse = int.MaxValue;
			try
			{
				foreach (Werteklasse wk in list)
				{
					// The loop stops before the last class would be removed, even if more classes
					// are selected.
					if (EditCtrl.Klassifizierung.Count <= 1)
						break;

					// The index is looked up again on each pass, because earlier deletions shift
					// later classes down.
					int n = wk.Klassifizierung.Klassen.IndexOf(wk);
					if (n < posTopKlasse)
						posTopKlasse = n;

					EditCtrl.Klassifizierung.DeleteKlasse(n);
				}
			}
			finally
			{
				EditCtrl.Klassifizierung.RestoreColors();
				EditCtrl.Klassifizierung.EndInit();
				EditCtrl.Klassifizierung.RaiseChanged();
			}

			ApplyChangesToEditCtrl();

			// selektiere irgendwas
			Werteklasse wkSel = EditCtrl.Klassifizierung.Restklasse;
			// Example with five classes: deleting indices 1 and 3 leaves three classes and selects
			// the class now at index 1. Deleting only index 4 gives posTopKlasse 4, which equals
			// the new count, so the new last class is chosen. Otherwise Restklasse is selected.
			if (posTopKlasse >= 0 && posTopKlasse < EditCtrl.Klassifizierung.Klassen.Count)
				wkSel = EditCtrl.Klassifizierung.Klassen[posTopKlasse];
			if (posTopKlasse == EditCtrl.Klassifizierung.Klassen.Count && EditCtrl.Klassifizierung.Klassen.Count > 0)
				wkSel = EditCtrl.Klassifizierung.Klassen[EditCtrl.Klassifizierung.Klassen.Count - 1];

			EditCtrl.SelektierteKlassen = new Werteklasse[] { wkSel };
		}

		protected override void ApplyChangesToEditCtrl()
		{
			base.ApplyChangesToEditCtrl();
			EditCtrl.SetVerteilungByLastGenMode();
		}

		/// <summary>
		/// Takes a one-based class number, so nKlasse 1 deletes index 0. Colours are saved and
		/// restored around the deletion.
		/// </summary>
		public void DeleteKlasse(int nKlasse)
		{
			EditCtrl.Klassifizierung.SaveColors();
			EditCtrl.Klassifizierung.DeleteKlasse(nKlasse - 1);
			EditCtrl.Klassifizierung.RestoreColors();

			ApplyChangesToEditCtrl();
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CmdKlasseLoeschen));
			this.localizedTextDelWerteklasse = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			// 
			// localizedTextDelWerteklasse
			// 
			resources.ApplyResources(this.localizedTextDelWerteklasse, "localizedTextDelWerteklasse");
		}
	}
}
