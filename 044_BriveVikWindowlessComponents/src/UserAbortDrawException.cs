using System;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.WinApi;

namespace BriveVik.WindowlessComponents
{
 /// <summary>
 /// Thrown when the user stops a long draw with Escape; it derives from OperationCanceledException,
 /// so cancel handlers catch it.
 /// </summary>
 public class UserAbortDrawException: OperationCanceledException
 {
  public UserAbortDrawException():base(WindowlessComponent_Resources.DerZeichenvorgangWurdeDurchDenBenutzerAbgebrochen)
  {
  }

  public UserAbortDrawException(Exception innerException):base(WindowlessComponent_Resources.DerZeichenvorgangWurdeDurchDenBenutzerAbgebrochen, innerException)
  {
  }

  public static void ThrowIfCanceled(Func<Control> getParentWindow)
  {
   if (UserAbortDrawException.ShouldCancelDraw(getParentWindow))
    throw new UserAbortDrawException();
  } // ThrowIfCanceled

  /// <summary>
  /// Cancels only in interactive mode while Escape is held and the foreground window is hung or is
  /// the drawing control or one of its ancestors.
  /// </summary>
  public static bool ShouldCancelDraw(Func<Control> getParentWindow)
  {
   if (GlobalConfig.UserInteractive == false)
    return false;

   // A negative GetAsyncKeyState result means the key is down right now. Where user32 is not
   // available (Mono off Windows) there is no key state to ask, and the draw goes on.
   short escapeState;
   try
   {
    escapeState = Win32.GetAsyncKeyState(Keys.Escape);
   }
   catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
   {
    return false;
   }
   if (escapeState < 0)
   {
    var hActive = Win32.GetForegroundWindow();

    // A hung foreground window cancels whatever window it belongs to, so Escape can still stop a
    // draw that blocks the UI.
    if (Win32.IsHungAppWindow(hActive))
     return true;

    bool shouldCancel = false;

    // A null delegate or control skips the walk, and no cancel follows. Reading Handle can create
    // the handle.
    for(var c = getParentWindow?.Invoke(); c != null; c = c.Parent)
    {
     if (c.Handle == hActive)
     {
      shouldCancel = true;
      break;
     }
    }

    if (shouldCancel)
     return true;
   } // async
   return false;
  } // ShouldCancelDraw
 } // UserAbortDrawException
} // BriveVik.WindowlessComponents
