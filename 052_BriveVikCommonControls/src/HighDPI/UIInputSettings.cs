namespace BriveVik.Common.Controls.HighDPI
{
    /// <summary>
    /// The application's input mode (mouse or finger). Controls listen to
    /// <see cref="UIInputModeChanged"/> and make their items larger in finger mode.
    /// </summary>
    public class UIInputSettings
    {
        /// <summary>
        /// Extra height in pixels of list and menu items in finger mode.
        /// </summary>
        public const int ExtraItemHeight = 10;

        /// <summary>
        /// Extra border in pixels around tool strip items in finger mode.
        /// </summary>
        public const int ExtraItemBorderWidth = 4;

        private static readonly UIInputSettings s_instance = new UIInputSettings();
        private UIInputModes m_currentUIInputMode = UIInputModes.Mouse;

        private UIInputSettings()
        {
        }

        public static UIInputSettings Instance
        {
            get { return s_instance; }
        }

        public UIInputModes CurrentUIInputMode
        {
            get { return m_currentUIInputMode; }
            set
            {
                if (m_currentUIInputMode == value)
                    return;
                var old = m_currentUIInputMode;
                m_currentUIInputMode = value;
                UIInputModeChanged?.Invoke(this, new UIInputModeChangedEventArgs(old, value));
            }
        }

        public event UIInputModeChangedEventHandler UIInputModeChanged;
    }
}
