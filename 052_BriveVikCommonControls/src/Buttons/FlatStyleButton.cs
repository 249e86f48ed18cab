/*
 * Button that starts flat with no border, and draws the default-button highlight only when
 * ShowActivationBorder is true.
 */
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Buttons
{

    public class FlatStyleButton : Button
    {
        public FlatStyleButton()
        {
            FlatAppearance.BorderSize = 0;
            FlatStyle = FlatStyle.Flat;
        }
        [System.ComponentModel.DefaultValue(FlatStyle.Flat)]
        public new FlatStyle FlatStyle
        {
            get
            {
                return base.FlatStyle;
            }
            set
            {
                base.FlatStyle = value;
            }
        }


        public bool ShowActivationBorder { get; set; }
        public override void NotifyDefault(bool value)
        {
            // With ShowActivationBorder false, the base is always told the button is not the
            // default, so no activation border appears.
            base.NotifyDefault(ShowActivationBorder ? value : false);
        }
    }
}
