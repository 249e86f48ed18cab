/*
 * Smooths the class boundaries of the edited classification. The command is enabled only for
 * non-string data with real classes whose last generation mode is not user-defined. Changes reach
 * the control only when Glaetten reports success.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Classify.WinForms.UI.EditCtrlCommands
{
	class CmdGlaetten : EditCtrlCommand
	{
		public CmdGlaetten(EditCtrl editCtrl) : base(editCtrl)
		{
		}

		public CmdGlaetten(IContainer c) : base(c)
		{
		}

		protected override string CommandText
		{
			get
			{
				return Command_Resources.CmdNameKlassengrenzenGlaetten;
			}
		}

		protected override string GetXamlImageContent()
		{
			return Command_Resources.KlassengrenzenGlaettenXaml;
		}

		protected override bool CalcEnabled()
		{
			if (base.CalcEnabled() == false)
				return false;

			if (EditCtrl == null || EditCtrl.Klassifizierung == null)
				return false;

			Type dt = EditCtrl.Klassifizierung.DataType;
			if (dt == typeof(String))
				return false;

			if (EditCtrl.Klassifizierung.Klassenlos)
				return false;

			if (EditCtrl.Klassifizierung.LastGenMode == GenModes.UserDefined)
				return false;


			return true;
		}

		protected override System.Threading.Tasks.Task OnExecuteAsync(IExecutionContext executionContext)
		{
			// When Glaetten returns false, the control is not refreshed.
			if (EditCtrl.Klassifizierung.Glaetten() == false)
				return System.Threading.Tasks.Task.CompletedTask;

			ApplyChangesToEditCtrl();

			return System.Threading.Tasks.Task.CompletedTask;
		}
	}
}
