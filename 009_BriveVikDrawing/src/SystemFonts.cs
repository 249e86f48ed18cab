using System.Drawing;
using BriveVik.Drawing.Text;

namespace BriveVik.Drawing
{
    /// <summary>
    /// Represents the fonts used to display text in Windows display elements.
    /// </summary>
    public sealed class SystemFonts
    {
        static SystemFonts()
        {

        }

        private SystemFonts()
        {
            // avoid instantiation
        }

        public static Font GetFontByName(string systemFontName)
        {
            // Names are matched with a case-sensitive comparison. An unknown name or null returns
            // null rather than throwing.
            switch (systemFontName)
            {
                case "CaptionFont":
                    return SystemFonts.CaptionFont;
                case "DefaultFont":
                    return SystemFonts.DefaultFont;
                case "DialogFont":
                    return SystemFonts.DialogFont;
                case "IconTitleFont":
                    return SystemFonts.IconTitleFont;
                case "MenuFont":
                    return SystemFonts.MenuFont;
                case "MessageBoxFont":
                    return SystemFonts.MessageBoxFont;
                case "SmallCaptionFont":
                    return SystemFonts.SmallCaptionFont;
                case "StatusFont":
                    return SystemFonts.StatusFont;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Gets the <see cref='System.Drawing.Font'/> that is used to display text in the title
        /// bar.
        /// </summary>
        public static Font CaptionFont
        {
            // Every getter builds a new Font on each call. The Font class used here is the one in
            // this library's own Text namespace.
            get
            {
                return new Font("Segoe UI", 11.0f, "CaptionFont");
            }
        }

        /// <summary>
        /// Gets the default <see cref='System.Drawing.Font'/>.
        /// </summary>
        public static Font DefaultFont
        {
            get
            {
                // DefaultFont is 8.25 and DialogFont is 8.0. All other system fonts are 11.0 in
                // the same family.
                return new Font("Segoe UI", 8.25f, "DefaultFont");
            }
        }

        /// <summary>
        /// Gets the <see cref='System.Drawing.Font'/> that is used in dialog boxes.
        /// </summary>
        public static Font DialogFont
        {
            get
            {
                return new Font("Segoe UI", 8.0f, "DialogFont");
            }
        }

        /// <summary>
        /// Gets the icon title <see cref='System.Drawing.Font'/>.
        /// </summary>
        public static Font IconTitleFont
        {
            get
            {
                return new Font("Segoe UI", 11.0f, "IconTitleFont");
            }
        }

        /// <summary>
        /// Gets the <see cref='System.Drawing.Font'/> that is used in menus.
        /// </summary>
        public static Font MenuFont
        {
            get
            {
                return new Font("Segoe UI", 11.0f, "MenuFont");
            }
        }

        /// <summary>
        /// Gets the <see cref='System.Drawing.Font'/> that is used to display text in message boxes.
        /// </summary>
        public static Font MessageBoxFont
        {
            get
            {
                return new Font("Segoe UI", 11.0f, "MessageBoxFont");
            }
        }

        /// <summary>
        /// Gets the <see cref='System.Drawing.Font'/> that is used in small caption text.
        /// </summary>
        public static Font SmallCaptionFont
        {
            get
            {
                return new Font("Segoe UI", 11.0f, "SmallCaptionFont");
            }
        }

        /// <summary>
        /// Gets the <see cref='System.Drawing.Font'/> that is used in status bars.
        /// </summary>
        public static Font StatusFont
        {
            get
            {
                return new Font("Segoe UI", 11.0f, "StatusFont");
            }
        }
    }
}
