/*
 * Opens a simple property editor for a component with the LT property description provider
 * switched off through a static flag, so the grid shows the component's internal properties. The
 * flag is reset in a finally block, so it stays off only while the editor runs, even when the
 * editor throws.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;

using BriveVik.Common.ComponentModel;

using BriveVik.Common.Controls.Wizard.Special;
using BriveVik.Common.PropertyGrid;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.Diagnostics.Commands {
	
	internal class CommandEditPropertiesRaw : Command {
        #region Properties

        public ILTComponent Component {
            get;
            set;
        }

        #endregion
        #region Custom Code

        /// <summary>
        /// Passed to the base constructor as the command's name, next to the displayed text.
        /// </summary>
        public static string DefaultName = "EditPropertiesRaw";

        /// <summary>
        /// The component is captured here and can be replaced through Component before execution.
        /// </summary>
        public CommandEditPropertiesRaw(ILTComponent cmp) : base(DefaultName, "Interne Eigenschaften...") {
            Component = cmp;
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs) {
            try {
                LtPropertySpecTypeDescriptionProvider.DisableLtProperties = true;
                PageProperties.EditPropertiesSimple(executeArgs.GetParentWindow(), "Interne Eigenschaften", "Zeigt die internen Eigenschaften des Objekts an", Component);
            }
            finally {
                LtPropertySpecTypeDescriptionProvider.DisableLtProperties = false;
            }
        }

        #endregion
    }
}
