/*
 * Workload command: runs the shared tour-planning flow in Workload mode, which loads the Workload
 * settings, titles progress with the Workload name, and is the only mode that creates a new
 * unplanned-visits table.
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
    internal class CreateWorkloadCommand : CreateTourBaseCommand
    {
        public CreateWorkloadCommand(EMDocument document) :
            base(document)
        {
            // Replaces the utilization text set by the base constructor with the tours text.
            this.Text = Properties.Resources.cmdCreateToursText;
        }
        protected override TourPlanMode DefaultTourPlanMode { get { return TourPlanMode.Workload; } }
        protected override string ModeTitle { get { return Properties.Resources.ModeWorkload; } }
    }

}
