/*
 * Utilization command: runs the shared tour-planning flow in Balance mode, so it loads and stores
 * Balance settings, shows the Balance help topic and uses the Balance title in the progress
 * dialog.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.DataManager;
using CYRINO.Easymap.Tours.UI;
using CYRINO.Easymap.Tours.Data;
using CYRINO.XServer.Client;
using BriveVik.Common;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Logging;
using System.Windows.Forms;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Common.Interfaces;
using CYRINO.Easymap.Tours.Commands;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;

namespace CYRINO.Easymap.Tours.Commands
{
	internal class CreateUtilizationCommand : CreateTourBaseCommand
	{
		public CreateUtilizationCommand(EMDocument doc)
			: base(doc)
		{
			// The utilization text is also what the base constructor set, so this line restates
			// it.
			this.Text = Properties.Resources.cmdCreateUtilizationText;
		}
		protected override TourPlanMode DefaultTourPlanMode { get { return TourPlanMode.Balance; } }
		protected override string ModeTitle { get { return Properties.Resources.ModeBalance; } }
	}

}
