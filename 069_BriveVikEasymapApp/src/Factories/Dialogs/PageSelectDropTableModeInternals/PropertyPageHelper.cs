using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.ControlUI.CommonCommands;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.Factories.Dialogs.PageSelectDropTableModeInternals
{
    /// <summary>
    /// Opens the properties of a newly inserted object.
    /// </summary>
    internal static class PropertyPageHelper
    {
        /// <summary>
        /// Shows the object's property pages (in the property panel or as a dialog, as the
        /// program is set up) with owner as parent window.
        /// </summary>
        public static async Task ShowPropertyWindowAsync(EMDocument doc, object obj, IWin32Window owner)
        {
            var eep = new EMCommandEditProperties(new object[] { obj }, doc);
            eep.PreserveOpenedPages = false;
            var context = new WinformsExecutionContext(owner);
            eep.Update(context);
            await eep.ExecuteAsync(context);
        }
    }
}
