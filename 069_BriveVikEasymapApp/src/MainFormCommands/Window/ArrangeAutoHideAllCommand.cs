/*
 * Window command that switches the docking layout to the KarteMaximiert standard arrangement; it
 * is checked while the document is in that arrangement, and the work is done in
 * ArrangeStandardBaseCommand.
 */
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.GlobalSettingsClasses;

namespace BriveVik.Easymap.App.MainFormCommands.Window
{
    [CommandOrdinal(1911)]
    [Category(@"Window\Basic")]
    internal class ArrangeAutoHideAllCommand : ArrangeStandardBaseCommand
    {
        public ArrangeAutoHideAllCommand(IContainer c) : base(c, MainFormCommands_Resources.ArrangeAutoHideAllCommand)
        {
        }

        /// <summary>
        /// The image and the arrangement both use KarteMaximiert, so the icon matches the result.
        /// </summary>
        protected override string GetXamlImageContent()
        {
            return MainFormCommands_Resources.KarteMaximiert;
        }

        protected override EMStandardAnordnung GetAnordnung()
        {
            return EMStandardAnordnung.KarteMaximiert;
        }
    }
}
