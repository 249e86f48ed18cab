/*
 * Sorts and groups CurrentMapViewCommand wrappers by the category and ordinal of the map view
 * command they wrap, so they stay next to the commands they stand for. Any other command is
 * compared by its own values.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.ControlUI.ContextMenus;

namespace BriveVik.Easymap.App.MainFormCommands
{
    class MainFormCommandComparer : CommandComparer
    {
        public static MainFormCommandComparer Instance {get; private set;} = new MainFormCommandComparer();

        public static Command GetCommandForSort(Command c)
        {
            // A wrapper with no wrapped command yields null, which is passed on to the base
            // comparer as it is.
            var currentMapViewCommand = c as CurrentMapViewCommand;
            if(currentMapViewCommand != null)
            {
                return currentMapViewCommand.WrappedMapViewCommand;
            }            
            return c;
        }

        protected override string GetKategorie(Command c)
        {
            return base.GetKategorie(GetCommandForSort(c));
        }
        protected override int GetOrdinal(Command c)
        {
            return base.GetOrdinal(GetCommandForSort(c));
        }
    }
}
