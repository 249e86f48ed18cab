/*
 * Both Raute outputs reuse their borderless bases unchanged and only switch DrawBlackBorder on, so
 * the black outline is drawn.
 */
namespace BriveVik.Common.Graphics.TransparentImage.HardcodedImages
{

    public class BorderedRauteGraphicOutputs : BorderlessRauteGraphicOutputs
    {
        protected override bool DrawBlackBorder => true;
    }

    public class BorderedEquiRauteGraphicOutputs : BorderlessEquiRauteGraphicOutputs
    {
        protected override bool DrawBlackBorder => true;
    }
}
