/*
 * Supplies a CommandCollection of edit commands for a given service-provider context.
 */
using BriveVik.Common.CommandSupport;
using System;

namespace BriveVik.Maps.Layout.Styles.UI
{
    public interface IEditCommands
    {
        CommandCollection GetEditCommands(IServiceProvider context);
    }
}
