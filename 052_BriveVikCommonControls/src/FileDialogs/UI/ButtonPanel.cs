/*
 * Panel whose direct child buttons take their colours from the ambient theme. The static
 * constructor registers ApplyTheme for the ButtonPanel type once, before any instance exists; the
 * control-level callback ignores other controls and forwards each button to the ButtonBase
 * overload, which sets normal, border, checked, pressed and hover colours.
 */
using BriveVik.Drawing.Winforms;
using BriveVik.Theming;
using BriveVik.Theming.Winforms;
using System.Linq;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.FileDialogs.UI
{
    public class ButtonPanel : Panel
    {
        #region Constructors

        static ButtonPanel()
        {
            AmbientColorTheming.SetCustomTheming(typeof(ButtonPanel), ApplyTheme, applyButtons: true, applyDescendants: true);
        }

        #endregion

        #region Private

        private static void ApplyTheme(Control c, ApplyColorSchemeArgs e)
        {
            if (!(c is ButtonPanel bp))
            {
                return;
            }
            // Only immediate children are visited; buttons nested inside other containers are not
            // reached by this loop.
            foreach (ButtonBase b in bp.Controls.OfType<ButtonBase>())
            {
                ApplyTheme(b, e);
            }
        }
        private static void ApplyTheme(ButtonBase c, ApplyColorSchemeArgs e)
        {
            c.BackColor = e.ColorScheme.Control.Default.Background;
            c.ForeColor = e.ColorScheme.Control.Default.Foreground;
            // Border matches the background so a flat button shows no visible outline.
            c.FlatAppearance.BorderColor = e.ColorScheme.Control.Default.Background;
            c.FlatAppearance.CheckedBackColor = e.ColorScheme.Control.Focused.Background;
            c.FlatAppearance.MouseDownBackColor = ((IUIColorSchemeElement)e.ColorScheme.Button).Default.Background;
            c.FlatAppearance.MouseOverBackColor = e.ColorScheme.Control.Default.Background.Extremize(5);
        }

        #endregion
    }
}
