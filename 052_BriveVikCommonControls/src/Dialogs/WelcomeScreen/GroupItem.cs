/*
 * Describes one welcome-screen entry, by default an image link with its image centred at the top,
 * and passes each click on to two events.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Dialogs.WelcomeScreen
{
    public class GroupItem 
	 {
		  public GroupItem()
        {
            ItemType = GroupItemType.ImageLink;
        }

        public string Caption { get; set; }

		  public string Action { get; set; }

        public string Link { get; set; }

        public string ToolTip { get; set; }

        public GroupItemType ItemType { get; set; }

        public Image Image { get; set; }

        public object Tag { get; set; }

        public ContentAlignment ImageAlignment { get; set; }
		  = ContentAlignment.TopCenter;

        public Size Size { get; set; }

        internal event EventHandler InternalClick;

        /// <summary>
        /// Fires if user clicks on this button or link
        /// </summary>
        public event EventHandler Click;

        /// <summary>
        /// Raises InternalClick before the public Click, both with this item as sender in place of
        /// the incoming sender; either event may have no subscribers.
        /// </summary>
        internal void PerformClick(object sender, EventArgs e)
        {
            if (InternalClick != null)
                InternalClick(this, e);
            if (Click != null)
                Click(this, e);
        }
    }
}
