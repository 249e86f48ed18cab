/*
 * Gives an iteration controller an optional, settable scripting context.
 */
using BriveVik.Data.Common.Scripting;

namespace BriveVik.Easymap.App.Reporting.IterationController {
    internal interface IIterationControllerScriptingSupport {

        IScriptingContext? ScriptingContext { get; set; }
    }
}
