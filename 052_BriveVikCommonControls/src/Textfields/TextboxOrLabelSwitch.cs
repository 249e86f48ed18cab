#region Using Directives

using System.Drawing;
using System.Windows.Forms;

#endregion

namespace BriveVik.Common.Controls.Textfields
{
    /// <summary>
    /// Das Verhalten einer Textfield kann wie eine Label und als Textfield verwendet werden.
    /// </summary>
    public static class TextboxOrLabelSwitch
    {
        /// <summary>
        /// Darstellung als Label.
        /// </summary>
        public static void SwitchToLabel(this TextBox tb)
        {
            SwitchTextBox(tb, true);
        }

        /// <summary>
        /// Darstellung als Label nicht
        /// </summary>
        public static void SwitchToTextbox(this TextBox tb)
        {
            SwitchTextBox(tb, false);
        }

        /// <summary>
        /// Wechselt einen Text zwischen Label-Darstellung und Textbox-Darstellung.
        /// </summary>
        /// <param name="bReadOnly">true wird als Label, false wird als Textfield dargestellt.</param>
        public static void SwitchTextBox(TextBox tb, bool bReadOnly)
        {
            if (tb.ReadOnly == bReadOnly)
                return;

            tb.ReadOnly = bReadOnly;
            // Requires the textbox to have a parent; the label look takes on the parent's
            // background.
            Color clr2 = tb.Parent.BackColor;
            tb.BorderStyle = bReadOnly ? BorderStyle.None : BorderStyle.Fixed3D;
            tb.BackColor = bReadOnly ? clr2 : SystemColors.Window;
            tb.TabStop = !bReadOnly;
            // Shifting by 3 px offsets the lost 3D border so the text baseline stays put; the
            // early return keeps the shifts from adding up.
            var i = bReadOnly ? 3 : -3;
            tb.Location = new Point(tb.Location.X, tb.Location.Y + i);
        }
    }
}
