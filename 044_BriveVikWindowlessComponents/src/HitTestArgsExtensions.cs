/*
 * Decides whether a hit test skips a component. Deleted components are always skipped, invisible
 * ones only when CheckVisible is on, and CheckAllowSelectionTarget is not read here.
 */
namespace BriveVik.WindowlessComponents
{
 public static class HitTestArgsExtensions
 {
  public static bool IgnoreWindowlessComponent(this HitTestArgs args,
                                               WindowlessComponent wc)
  {
   if (wc.Deleted == true)
   {
    return true;
   }

   if (args.CheckVisible == true)
   {
    if (wc.Visible == false)
    {
     return true;
    }
   }

   return false;
  } // IgnoreWindowlessComponent
 } // HitTestArgsExtensions
} // BriveVik.WindowlessComponents
