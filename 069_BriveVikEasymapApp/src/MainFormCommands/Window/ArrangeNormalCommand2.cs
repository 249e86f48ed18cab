/*
 * Window command that switches the docking layout to the Std2 standard arrangement; it is checked
 * while the document is in that arrangement, and the work is done in ArrangeStandardBaseCommand.
 */
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.GlobalSettingsClasses;

namespace BriveVik.Easymap.App.MainFormCommands.Window
{
    [CommandOrdinal(1901)]
    [Category(@"Window\Basic")]
    internal class ArrangeNormalCommand2 : ArrangeStandardBaseCommand
    {
        public ArrangeNormalCommand2(IContainer c) : base(c, MainFormCommands_Resources.ArrangeNormalCommand2)
        {
        }

        /// <summary>
        /// The StandardAnordnung2 image goes with the Std2 arrangement returned below.
        /// </summary>
        protected override string GetXamlImageContent()
        {
            return MainFormCommands_Resources.StandardAnordnung2;
        }

        protected override EMStandardAnordnung GetAnordnung()
        {
            return EMStandardAnordnung.Std2;
        }
    }
}
