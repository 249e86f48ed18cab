/*
 * Window command that switches the docking layout to the Std1 standard arrangement; it is checked
 * while the document is in that arrangement, and the work is done in ArrangeStandardBaseCommand.
 */
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.GlobalSettingsClasses;

namespace BriveVik.Easymap.App.MainFormCommands.Window
{
    [CommandOrdinal(1900)]
    [Category(@"Window\Basic")]
    internal class ArrangeNormalCommand : ArrangeStandardBaseCommand
    {
        public ArrangeNormalCommand(IContainer c) : base(c, MainFormCommands_Resources.ArrangeNormalCommand)
        {
        }

        /// <summary>
        /// The StandardAnordnung1 image goes with the Std1 arrangement returned below.
        /// </summary>
        protected override string GetXamlImageContent()
        {
            return MainFormCommands_Resources.StandardAnordnung1;
        }

        protected override EMStandardAnordnung GetAnordnung()
        {
            return EMStandardAnordnung.Std1;
        }
    }
}
