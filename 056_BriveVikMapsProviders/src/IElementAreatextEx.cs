/*
 * Extends IElementAreatext by redeclaring DrawWithStyle with new, taking a StringFormat and
 * returning a RectangleF.
 */
using System.Drawing;
using BriveVik.Geometry;
using BriveVik.Common.Interfaces.ControlBehaviour;

namespace BriveVik.Maps.Providers {
    public interface IElementAreatextEx : IElementAreatext {
        new RectangleF DrawWithStyle(Graphics g, string s, PointF fpt, bool bNoDraw, StringFormat sf);
    }

}
