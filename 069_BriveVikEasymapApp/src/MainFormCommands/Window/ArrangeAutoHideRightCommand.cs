/*
 * Window command that switches the docking layout to the KarteUndSteuerung standard arrangement;
 * it is checked while the document is in that arrangement, and the work is done in
 * ArrangeStandardBaseCommand.
 */
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.GlobalSettingsClasses;

namespace BriveVik.Easymap.App.MainFormCommands.Window
{
    [CommandOrdinal(1913)]
    [Category(@"Window\Basic")]
    internal class ArrangeAutoHideRightCommand : ArrangeStandardBaseCommand
    {
        public ArrangeAutoHideRightCommand(IContainer c) : base(c, MainFormCommands_Resources.ArrangeAutoHideRightCommand)
        {
        }

        /// <summary>
        /// The image and the arrangement both use KarteUndSteuerung, so the icon matches the
        /// result.
        /// </summary>
        protected override string GetXamlImageContent()
        {
            return MainFormCommands_Resources.KarteUndSteuerung;
        }

        protected override EMStandardAnordnung GetAnordnung()
        {
            return EMStandardAnordnung.KarteUndSteuerung;
        }
    }
}
