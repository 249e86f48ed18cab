/*
 * Asks, through a navigator, whether inserting into a master container is allowed.
 */
using BriveVik.Common.Hierarchy;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.Reporting.IterationController {

    internal interface IEditCanInsert {

        bool CanInsert(IObjectNavigator nav, WindowlessContainer master);
    }
}
