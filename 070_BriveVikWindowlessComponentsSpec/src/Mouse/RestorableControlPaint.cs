/*
 * Declares an internal class whose only member is an empty constructor, so it holds no state and
 * has no behaviour.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents.Special.Special;

#pragma warning disable CS0246 // Der Typ- oder Namespace-Name ohne entsprechende using-Direktive wurde nicht gefunden.
namespace BriveVik.WindowlessComponents.Special.Mouse
#pragma warning restore CS0246 // Der Typ- oder Namespace-Name ohne entsprechende using-Direktive wurde nicht gefunden.
{
    class RestorableControlPaint
    {
        public RestorableControlPaint()
        {
        }
    }
}
