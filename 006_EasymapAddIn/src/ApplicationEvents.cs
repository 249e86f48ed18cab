/*
 * Forwards two host-wide notifications, unhandled exceptions and file-search requests, to COM
 * clients as events on this object. The constructor subscribes to both sources, so nothing is
 * raised until an instance exists; Application.ApplicationEvents creates the shared instance on
 * first access. Each handler builds add-in argument objects from the host's arguments and raises
 * its event through the threading invoker, but only when a subscriber is present.
 */
using System.Runtime.InteropServices;
using Easymap.AddIn.COM;
using Easymap.AddIn.Common;

namespace Easymap.AddIn
{
  /// <summary>
  /// The ApplicationEvents object provides notification if the application or the user performs certain tasks and exposes events for each task.
  /// </summary>
  [ComVisible(true)]
  [ClassInterface(ClassInterfaceType.None)]
  [ComSourceInterfaces(typeof(DispApplicationEvents))]
  [ComDefaultInterface(typeof(IApplicationEvents))]
  public sealed class ApplicationEvents : BaseObject, IApplicationEvents
  {
    internal ApplicationEvents()
    {
      BriveVik.Easymap.App.EMApplication.Current.UnhandledException += new BriveVik.Common.Logging.UnhandledExceptionHandler(Current_UnhandledException);
      BriveVik.Common.IO.FileSearch.FindFile += new BriveVik.Common.IO.FindFileEventHandler(FileSearch_FindFile);
    }

    void FileSearch_FindFile(object sender, BriveVik.Common.IO.FindFileEventArgs e)
    {
      if (FindFile != null)
      {
        FindFileArgs arg = new FindFileArgs(e);
        // The sender is wrapped for add-in callers instead of being passed on as the raw host
        // object.
        BriveVik.Common.Threading.Invoker.InvokeEvent(FindFile, Common.Creator.Current.CreateWrapper(sender, null, false), arg);
      }
    }

    void Current_UnhandledException(object sender, BriveVik.Common.Logging.UnhandledExceptionArgs e)
    {
      if (UnhandledException != null)
      {
        UnhandledExceptionArgs arg = new UnhandledExceptionArgs(e);
        BriveVik.Common.Threading.Invoker.InvokeEvent(UnhandledException, null, arg);
      }
    }

    public event UnhandledExceptionHandler UnhandledException;
    public event FindFileHandler FindFile;
  }

}
