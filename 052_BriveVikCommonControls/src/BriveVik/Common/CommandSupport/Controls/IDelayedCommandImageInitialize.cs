namespace BriveVik.Common.CommandSupport.Controls
{
    /// <summary>
    /// Lets a toolstrip item defer loading its command image.
    /// </summary>
    public interface IDelayedCommandImageInitialize
    {
        /// <summary>
        /// True, if the <see cref="Command"/> must use a placeholder as its image for the time being.
        /// </summary>
        /// <remarks>
        /// It can be assumed, that loading the <see cref="ICommandBoundToolstripItem.Command"/> will happen in a background thread. Thus loading the image should not noticeably slow down the ui.
        /// </remarks>
        bool UsePlaceholderImage();
    }
}
