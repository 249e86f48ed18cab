/*
 * Rotation contract: whether rotation is supported, the current angle, a Rotate call taking an
 * angle, and bounds that ignore rotation.
 */
using BriveVik.Drawing;

namespace BriveVik.Common.Interfaces.ControlBehaviour {
    public interface IRotateable {
        bool SupportsRotation
        {
            get;
        }

        float Angle
        {
            get;
        }

        void Rotate(float fAngle);

        RectangleF GetUnrotatedBounds();
    }
}
