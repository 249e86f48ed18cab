/*
 * Hands out brushes for fourteen of the system colours. Each getter reads the colour from
 * SystemColors and passes it to Brushes.FromColor on every access. No brush is kept in a field
 * here, so Brushes.FromColor alone decides whether two reads return the same object.
 */
namespace BriveVik.Drawing
{
    /// <summary>
    /// Shared brushes of the system colours; they come from Brushes and cannot be changed.
    /// </summary>
    public sealed class SystemBrushes
    {
        /// <summary>
        /// The private constructor stops instances from being created, since the class holds only
        /// static members.
        /// </summary>
        private SystemBrushes()
        {
        }

        /// <summary>
        /// Colours such as ActiveCaptionText, Desktop or Menu have a SystemColors property but no
        /// brush here.
        /// </summary>
        public static Brush ActiveBorder
        {
            get { return Brushes.FromColor(SystemColors.ActiveBorder); }
        }

        public static Brush ActiveCaption
        {
            get { return Brushes.FromColor(SystemColors.ActiveCaption); }
        }

        public static Brush AppWorkspace
        {
            get { return Brushes.FromColor(SystemColors.AppWorkspace); }
        }

        public static Brush Control
        {
            get { return Brushes.FromColor(SystemColors.Control); }
        }

        public static Brush ControlDark
        {
            get { return Brushes.FromColor(SystemColors.ControlDark); }
        }

        public static Brush ControlLight
        {
            get { return Brushes.FromColor(SystemColors.ControlLight); }
        }

        public static Brush ControlText
        {
            get { return Brushes.FromColor(SystemColors.ControlText); }
        }

        public static Brush GrayText
        {
            get { return Brushes.FromColor(SystemColors.GrayText); }
        }

        public static Brush Highlight
        {
            get { return Brushes.FromColor(SystemColors.Highlight); }
        }

        public static Brush HighlightText
        {
            get { return Brushes.FromColor(SystemColors.HighlightText); }
        }

        public static Brush InactiveCaption
        {
            get { return Brushes.FromColor(SystemColors.InactiveCaption); }
        }

        public static Brush InactiveCaptionText
        {
            get { return Brushes.FromColor(SystemColors.InactiveCaptionText); }
        }

        public static Brush Window
        {
            get { return Brushes.FromColor(SystemColors.Window); }
        }

        public static Brush WindowText
        {
            get { return Brushes.FromColor(SystemColors.WindowText); }
        }
    }
}
