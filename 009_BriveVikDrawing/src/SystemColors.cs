/*
 * Maps each system colour name to a Color by calling KnownColors.FromKnownColor with the
 * KnownColor member of the same name. Nothing is stored here: every read asks KnownColors again,
 * and whatever it returns is passed through unchanged. SystemBrushes reads fourteen of these
 * properties to pick its brushes.
 */
namespace BriveVik.Drawing
{
    /// <summary>
    /// The system colours as known colours; their values come from KnownColors.
    /// </summary>
    public static class SystemColors
    {
        /// <summary>
        /// Every getter follows this pattern, so a new system colour needs a matching KnownColor
        /// member to pass here.
        /// </summary>
        public static Color ActiveBorder
        {
            get { return KnownColors.FromKnownColor(KnownColor.ActiveBorder); }
        }

        public static Color ActiveCaption
        {
            get { return KnownColors.FromKnownColor(KnownColor.ActiveCaption); }
        }

        /// <summary>
        /// ActiveCaptionText has no counterpart in SystemBrushes, unlike ActiveCaption above it.
        /// </summary>
        public static Color ActiveCaptionText
        {
            get { return KnownColors.FromKnownColor(KnownColor.ActiveCaptionText); }
        }

        public static Color AppWorkspace
        {
            get { return KnownColors.FromKnownColor(KnownColor.AppWorkspace); }
        }

        /// <summary>
        /// SystemBrushes.Control passes this value to Brushes.FromColor.
        /// </summary>
        public static Color Control
        {
            get { return KnownColors.FromKnownColor(KnownColor.Control); }
        }

        public static Color ControlDark
        {
            get { return KnownColors.FromKnownColor(KnownColor.ControlDark); }
        }

        /// <summary>
        /// ControlDarkDark and ControlLightLight have no brush in SystemBrushes; only ControlDark
        /// and ControlLight do.
        /// </summary>
        public static Color ControlDarkDark
        {
            get { return KnownColors.FromKnownColor(KnownColor.ControlDarkDark); }
        }

        public static Color ControlLight
        {
            get { return KnownColors.FromKnownColor(KnownColor.ControlLight); }
        }

        public static Color ControlLightLight
        {
            get { return KnownColors.FromKnownColor(KnownColor.ControlLightLight); }
        }

        public static Color ControlText
        {
            get { return KnownColors.FromKnownColor(KnownColor.ControlText); }
        }

        /// <summary>
        /// Desktop is available only as a colour here, with no SystemBrushes property. The same
        /// holds for HotTrack, InactiveBorder, Info, InfoText, Menu, MenuText, ScrollBar and
        /// WindowFrame.
        /// </summary>
        public static Color Desktop
        {
            get { return KnownColors.FromKnownColor(KnownColor.Desktop); }
        }

        public static Color GrayText
        {
            get { return KnownColors.FromKnownColor(KnownColor.GrayText); }
        }

        /// <summary>
        /// Highlight and HighlightText both back SystemBrushes properties of the same name.
        /// </summary>
        public static Color Highlight
        {
            get { return KnownColors.FromKnownColor(KnownColor.Highlight); }
        }

        public static Color HighlightText
        {
            get { return KnownColors.FromKnownColor(KnownColor.HighlightText); }
        }

        public static Color HotTrack
        {
            get { return KnownColors.FromKnownColor(KnownColor.HotTrack); }
        }

        public static Color InactiveBorder
        {
            get { return KnownColors.FromKnownColor(KnownColor.InactiveBorder); }
        }

        public static Color InactiveCaption
        {
            get { return KnownColors.FromKnownColor(KnownColor.InactiveCaption); }
        }

        public static Color InactiveCaptionText
        {
            get { return KnownColors.FromKnownColor(KnownColor.InactiveCaptionText); }
        }

        public static Color Info
        {
            get { return KnownColors.FromKnownColor(KnownColor.Info); }
        }

        public static Color InfoText
        {
            get { return KnownColors.FromKnownColor(KnownColor.InfoText); }
        }

        public static Color Menu
        {
            get { return KnownColors.FromKnownColor(KnownColor.Menu); }
        }

        public static Color MenuText
        {
            get { return KnownColors.FromKnownColor(KnownColor.MenuText); }
        }

        public static Color ScrollBar
        {
            get { return KnownColors.FromKnownColor(KnownColor.ScrollBar); }
        }

        /// <summary>
        /// Window and WindowText are the last two colours SystemBrushes reads.
        /// </summary>
        public static Color Window
        {
            get { return KnownColors.FromKnownColor(KnownColor.Window); }
        }

        public static Color WindowFrame
        {
            get { return KnownColors.FromKnownColor(KnownColor.WindowFrame); }
        }

        public static Color WindowText
        {
            get { return KnownColors.FromKnownColor(KnownColor.WindowText); }
        }

        /// <summary>
        /// The button, gradient and menu bar colours follow from here, each with its own KnownColor
        /// member. None of them is read by SystemBrushes.
        /// </summary>
        public static Color ButtonFace
        {
            get { return KnownColors.FromKnownColor(KnownColor.ButtonFace); }
        }

        public static Color ButtonHighlight
        {
            get { return KnownColors.FromKnownColor(KnownColor.ButtonHighlight); }
        }

        public static Color ButtonShadow
        {
            get { return KnownColors.FromKnownColor(KnownColor.ButtonShadow); }
        }

        /// <summary>
        /// Both gradient caption colours are read separately; nothing here ties them to
        /// ActiveCaption or InactiveCaption.
        /// </summary>
        public static Color GradientActiveCaption
        {
            get { return KnownColors.FromKnownColor(KnownColor.GradientActiveCaption); }
        }

        public static Color GradientInactiveCaption
        {
            get { return KnownColors.FromKnownColor(KnownColor.GradientInactiveCaption); }
        }

        /// <summary>
        /// MenuBar and MenuHighlight come after the other menu colours but are still separate
        /// KnownColor members.
        /// </summary>
        public static Color MenuBar
        {
            get { return KnownColors.FromKnownColor(KnownColor.MenuBar); }
        }

        public static Color MenuHighlight
        {
            get { return KnownColors.FromKnownColor(KnownColor.MenuHighlight); }
        }
    }
}
