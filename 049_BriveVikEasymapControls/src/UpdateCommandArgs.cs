/*
 * Event data that carries a command collection fixed at construction, plus a Handled flag that
 * handlers can set.
 */
using System;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Melrania.Customizing;

namespace BriveVik.Easymap.Controls
{
    public class UpdateCommandArgs:EventArgs
    {
        public UpdateCommandArgs(CommandCollection commands)
        {
            Commands = commands;
        }

        public Boolean Handled
        {
            get;
            set;
        }

        public CommandCollection Commands
        {
            get;
            private set;
        }
    }
}
