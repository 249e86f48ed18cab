/*
 * Both checks return true whatever system the process runs on.
 */
namespace BriveVik.Common
{
    public static class OSVersionCheck
    {
        public static bool IsVistaOrAbove
        {
            get
            {
                return true;
            }
        }

        public static bool IsWin7OrAbove
        {
            get
            {
                return true;
            }
        }
    }
}
