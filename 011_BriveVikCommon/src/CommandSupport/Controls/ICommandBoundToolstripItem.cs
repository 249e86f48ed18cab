/*
 * Contracts for tool strip items bound to a Command, and for items that can be asked whether to
 * use a placeholder image.
 */
using System.Windows.Forms;

namespace BriveVik.Common.CommandSupport.Controls {
    public interface ICommandBoundToolstripItem {
        Command Command
        {
            get;
            set;
        }
    }

    public interface IDelayedCommandImageInitialize {
        bool UsePlaceholderImage();
    }
}
