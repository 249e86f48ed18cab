using System.ComponentModel.Design;

namespace BriveVik.Common.Design
{
    public static class DesignTimeExtensions
    {
        // NOTE THIS HAS BEEN ADAPTED FOR USE WITH .NET STANDARD
        // This method will not work any more.
        public static bool IsInDesignMode()
        {
            return false;
        }
    }
}
