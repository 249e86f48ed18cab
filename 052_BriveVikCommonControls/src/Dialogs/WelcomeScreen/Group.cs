/*
 * Describes a welcome-screen group: its caption, tooltip, layout and list of GroupItem entries,
 * with left alignment and top-down flow as defaults.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Dialogs.WelcomeScreen
{
    public class Group 
	 {
		  public Group ()
        {
            Items = new List<GroupItem>();
            Align = GroupAlign.Left;
				Direction = FlowDirection.TopDown;
        }

        public string Caption { get; set; }

        public string ToolTip { get; set; }

        public string Type { get; set; }

        public GroupAlign Align { get; set; }

		  public FlowDirection Direction { get; set; }

        /// <summary>
        /// Callers add items to this list but cannot replace the list itself.
        /// </summary>
        public List<GroupItem> Items { get; private set; }

        public object Tag { get; set; }
    }
}
