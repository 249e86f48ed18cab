using System;
using System.Drawing;

namespace BriveVik.Drawing
{
    public sealed class SystemPens
    {
        /// <summary>
        /// Accepts only colours whose IsSystemColor is true. Any other colour throws
        /// ArgumentException with a localized message.
        /// </summary>
        private static Pen FromSystemColor(Color c)
        {
            if (c.IsSystemColor == false)
            {
                throw new ArgumentException(Locale.GetText("Keine Systemfarbe ({0})", c.ToString()));
            }
            else
            {
                // Every getter goes through this check, so adding a pen built from a non-system
                // colour would throw on access.
                return Pens.FromColor(c);
            }
        }
        /// <summary>
        /// Gets a system-defined color that is the color of the active window's border.
        /// </summary>
        public static Pen ActiveBorder
        {
            get { return SystemPens.FromSystemColor(SystemColors.ActiveBorder); }
        }

        /// <summary>
        /// Gets a system-defined color that is the color of the face of the three-dimensional display elements.
        /// </summary>
        public static Pen ControlDark
        {
            get { return SystemPens.FromSystemColor(SystemColors.ControlDark); }
        }

        /// <summary>
        /// Gets a system-defined color that is the color of text in the three-dimensional display elements.
        /// </summary>
        public static Pen ControlText
        {
            get { return SystemPens.FromSystemColor(SystemColors.ControlText); }
        }
    }
}
