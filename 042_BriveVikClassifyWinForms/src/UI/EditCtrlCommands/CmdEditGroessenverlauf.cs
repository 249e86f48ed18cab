/*
 * Edits the size gradient of the classification through a dialog that takes a start size and an
 * end size. The initial values come either from the class-less value range or from the two ends of
 * the gradient. After confirmation, explicit sizes are discarded and the new range is applied to
 * the classes. CaptionMode only switches the command text between two resource strings.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Classify.WinForms.UI.EditCtrlCommands
{
	public class CmdEditGroessenverlauf : EditCtrlCommand
	{
		CaptionModes m_captionMode;

		public CmdEditGroessenverlauf(EditCtrl editCtrl) : base(editCtrl)
		{
		}

		public CmdEditGroessenverlauf(IContainer c) : base(c)
		{
		}

		public CaptionModes CaptionMode
		{
			get
			{
				return m_captionMode;
			}
			set
			{
				m_captionMode = value;
				// Text is reassigned because CommandText depends on the mode, so the visible
				// caption follows the new mode at once.
				this.Text = CommandText;
			}
		}

		protected override string CommandText
		{
			get
			{
				if (CaptionMode == CaptionModes.EditSizes)
					return Command_Resources.CmdNameGroessenverlaufBearbeiten;
				else
					return Command_Resources.CmdNameGroessenverlaufBearbeitenAlt;
			}
		}

		protected override string GetXamlImageContent()
		{
			return Common.Resources.Properties;
		}

		protected override bool CalcEnabled()
		{
			if (base.CalcEnabled() == false)
				return false;

			return (EditCtrl.EditedFeature & EditedFeature.Sizes) != 0;
		}

		public enum CaptionModes
		{
			EditSizes,
			EditWidths,
		}

		protected override System.Threading.Tasks.Task OnExecuteAsync(IExecutionContext executionContext)
		{
			using DlgSizes dlg = new DlgSizes();
			if (EditCtrl.GetSizeTypeConverter() != null)
				dlg.Converter = EditCtrl.GetSizeTypeConverter();

			Klassifizierung k = EditCtrl.Klassifizierung;
			// In class-less mode, the start and end sizes are the symbol sizes the classification
			// gives its minimum and maximum values. Otherwise they are read from the gradient at
			// relative positions 0 and 1.
			if (k.Klassenlos)
			{
				Werteklasse wkMin = k.Analyse(k.KlassenlosMin);
				Werteklasse wkMax = k.Analyse(k.KlassenlosMax);

				dlg.SizeVon = wkMin.Symbolsize;
				dlg.SizeBis = wkMax.Symbolsize;

				dlg.ShowKlassenlosTexts();
			}
			else
			{
				dlg.SizeVon = SpecialVerlaufInterpolation.GetSizeInVerlauf(k.Groessenverlauf, 0);
				dlg.SizeBis = SpecialVerlaufInterpolation.GetSizeInVerlauf(k.Groessenverlauf, 1);
			}

			// Only Cancel aborts; any other dialog result applies the sizes.
			if (dlg.ShowDialog(EditCtrl) == DialogResult.Cancel)
				return System.Threading.Tasks.Task.CompletedTask;

			EditCtrl.Klassifizierung.RemoveExplicitSizes();

			EditCtrl.Klassifizierung.ApplySizes(dlg.SizeVon, dlg.SizeBis);
			EditCtrl.UpdateKlassen();

			return System.Threading.Tasks.Task.CompletedTask;
		}
	}
}
