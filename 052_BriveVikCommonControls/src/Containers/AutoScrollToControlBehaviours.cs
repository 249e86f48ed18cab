namespace BriveVik.Common.Controls.Containers
{
    /// <summary>
    /// Behavours when <see cref="System.Windows.Forms.Control.ControlAdded"/> is fired.
    /// </summary>
    public enum AutoScrollToControlBehaviours
    {
        /// <summary>
        /// No automatic scrolling.
        /// </summary>
        None = 1,

        /// <summary>
        /// Use platform defaults; you can change the defaults for all platforms using <see cref="AutoScrollPanel.UseCustomPlatformAutoScrollBehaviour(AutoScrollToControlBehaviours)"/>
        /// </summary>
        Default = 0,

        /// <summary>
        /// Trigger own code, by subscribing <see cref="AutoScrollPanel.AutoScrollToControl"/>.
        /// </summary>
        Custom = 2,
    }
}
