using System.Drawing;

namespace BriveVik.Common.Controls.Dialogs.WelcomeScreen
{
    /// <summary>
    /// Where to place the text of a <see cref="GroupItemImageLink"/> relative to its image.
    /// </summary>
    public enum GroupAlign
    {
        /// <summary>
        /// To the left of the image.
        /// </summary>
        Left,

        /// <summary>
        /// Centered to the Image.
        /// </summary>
        Center,

        /// <summary>
        /// To the right of the Image.
        /// </summary>
        Right,

        /// <summary>
        /// The text is above the image. In a line of <see cref="GroupItemImageLink"/>s, all
        /// such items will be aligned to the bottom.
        /// </summary>
        Top
    }


}
