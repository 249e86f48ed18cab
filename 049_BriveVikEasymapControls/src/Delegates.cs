/*
 * Declares callbacks: a DataTable provider, an update command handler, and a bool test for a
 * WindowlessComponent.
 */
using System.Data;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.Controls
{
    public delegate DataTable UIDataTableProvider();

    public delegate void UpdateCommandHandler(object sender, UpdateCommandArgs e);

    public delegate bool WindowlessComponentHandler(WindowlessComponent obj);
}
