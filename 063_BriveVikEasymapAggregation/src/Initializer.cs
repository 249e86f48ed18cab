/*
 * Registers this assembly's type editors on a thread-pool thread when the static constructor runs.
 * Initialize is empty, so calling it only forces that constructor to run once.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

using LTTypeEditorImplementations = BriveVik.Common.TypeEditors.TypeEditorImplementations;

namespace BriveVik.Easymap.Aggregation
{
    static class Initializer
    {
        #region Ctor

        static Initializer()
        {
            // Registration runs asynchronously, so Initialize returns before it finishes.
            ThreadPool.QueueUserWorkItem(delegate(Object o)
                {
                    Trace.TraceInformation("AssemblyTypeRegistration: BriveVik.EasyMap.Aggregation");
                    LTTypeEditorImplementations.RegisterAssembly(System.Reflection.Assembly.GetExecutingAssembly(), true);
                });
        }

        public static void Initialize()
        {
            
        }

        #endregion
    }
}
