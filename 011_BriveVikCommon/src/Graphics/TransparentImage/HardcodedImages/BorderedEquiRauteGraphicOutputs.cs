namespace BriveVik.Common.Graphics.TransparentImage.HardcodedImages
{
    /// <summary>
    /// Draws a schwarz bordered version of Common/Graphics/TransparentImage/HardcodedImages/BorderlessEquiRauteGraphicOutput.cs
    /// </summary>
    public class BorderedEquiRauteGraphicOutputs : BorderlessEquiRauteGraphicOutputs
    {
        /// <summary>
        /// Turns on the black border of the borderless base drawing; nothing else differs from the
        /// base class.
        /// </summary>
        protected override bool DrawBlackBorder { get { return true; } }
    }
}
