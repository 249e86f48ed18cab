/*
 * Turns on click and double-click events for a radio button by invoking its protected SetStyle
 * through reflection; if that method is not found, nothing changes.
 */
using System.Reflection;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Buttons
{
    public static class RadioButtonExtensions
    {
        public static void EnableDoubleClick(this RadioButton rb)
        {
            var SetStyle = typeof(RadioButton).GetMethod("SetStyle", BindingFlags.NonPublic | BindingFlags.Instance);
            if (SetStyle == null)
                return;
            SetStyle.Invoke(rb, new object[] { ControlStyles.StandardClick | ControlStyles.StandardDoubleClick, true });
        }

    }
}
