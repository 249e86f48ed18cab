/*
 * Window command that switches the docking layout to the KarteUndDaten standard arrangement; it is
 * checked while the document is in that arrangement, and the work is done in
 * ArrangeStandardBaseCommand.
 */
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.GlobalSettingsClasses;

namespace BriveVik.Easymap.App.MainFormCommands.Window
{
    [CommandOrdinal(1910)]
    [Category(@"Window\Basic")]
    internal class ArrangeAutoHideLeftCommand : ArrangeStandardBaseCommand
    {
        public ArrangeAutoHideLeftCommand(IContainer c) : base(c, MainFormCommands_Resources.ArrangeAutoHideLeftCommand)
        {
        }

        /// <summary>
        /// The image and the arrangement both use KarteUndDaten, so the icon matches the result.
        /// </summary>
        protected override string GetXamlImageContent()
        {
            return MainFormCommands_Resources.KarteUndDaten;
        }

        protected override EMStandardAnordnung GetAnordnung()
        {
            return EMStandardAnordnung.KarteUndDaten;
        }
    }
}
