/*
 * Choices for how often to check for a newer product version, from never to monthly.
 */
using System.Drawing.Design;
using System.Windows.Forms;

namespace BriveVik.Common.ProductVersionSvc {
    public enum UpdateFrequency : int {
        DontCheck,
        CheckOnEveryStart,
        CheckEveryDay,
        CheckOnceAWeek,
        CheckOnceAMonth
    }
}
