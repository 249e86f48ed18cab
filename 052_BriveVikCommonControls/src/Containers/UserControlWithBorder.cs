/*
 * A UserControl whose border, starting as FixedSingle, has a configurable colour that follows the
 * colour theme. The static constructor registers ApplyTheme with ambient theming for this type,
 * which forwards to the overridable OnApplyTheme. The border itself is handled by
 * PanelWithBorder.HandleWndProc after each window message.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Theming.Winforms;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.Containers
{
    public class UserControlWithBorder : UserControl
    {
        static UserControlWithBorder()
        {
            AmbientColorTheming.SetCustomTheming(typeof(UserControlWithBorder), ApplyTheme, false, true);
        }

        public static Color DefaultBorderColor { get; set; } = SystemColors.ControlDark;

        /// <summary>
        /// Copied from DefaultBorderColor when the instance is created, so later changes to the
        /// static default do not affect existing controls.
        /// </summary>
        private Color _BorderColor = DefaultBorderColor;

        public UserControlWithBorder()
        {
            BorderStyle = BorderStyle.FixedSingle;
        }

        /// <summary>
        /// Designer support: the colour is written out and reset against the current
        /// DefaultBorderColor.
        /// </summary>
        private bool ShouldSerializeBorderColor()
        {
            return _BorderColor != DefaultBorderColor;
        }

        private void ResetBorderColor()
        {
            _BorderColor = DefaultBorderColor;
        }

        public Color BorderColor
        {
            get { return _BorderColor; }
            set
            {
                // Skips the repaint when the colour is unchanged.
                if (_BorderColor == value)
                {
                    return;
                }

                _BorderColor = value;
                Invalidate();
            }
        }

        private bool _BorderRequiresScrollbars = false;

        [DefaultValue(false)]
        public bool BorderRequiresScrollbars
        {
            get { return _BorderRequiresScrollbars; }
            set { _BorderRequiresScrollbars = value; }
        }

        protected virtual void OnApplyTheme(ApplyColorSchemeArgs e)
        {
            // A fully transparent border colour is left as is by theming; otherwise it is derived
            // from BackColor.
            if (BorderColor.A != 0)
            {
                BorderColor = this.BackColor.Extremize(20f);
            }
        }

        private static void ApplyTheme(Control c, ApplyColorSchemeArgs e)
        {
            if (!(c is UserControlWithBorder uc))
            {
                return;
            }

            uc.OnApplyTheme(e);
        }

        protected override void WndProc(ref Message m)
        {
            // Base processing runs first, so the border handling sees the message after the
            // default handling.
            base.WndProc(ref m);

            PanelWithBorder.HandleWndProc(ref m, this, BorderStyle, BorderColor, BorderRequiresScrollbars);
        }
    }
}
