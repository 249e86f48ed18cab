/*
 * Button that is not selectable, so it does not take focus, and never draws focus rectangles.
 */
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Buttons
{
    public class NoActivationButton : Button
    {
        public NoActivationButton()
        {
            this.SetStyle(ControlStyles.Selectable, false);
        }
        protected override bool ShowFocusCues
        {
            get
            {
                return false;
            }
        }
    }
}
