using System;

namespace BriveVik.Drawing
{
    /// <summary>
    /// Icons of the system (as the message boxes show them), through the drawing factory.
    /// </summary>
    public static class SystemIcons
    {
        // Win32 IDI_WARNING, the id IDrawingFactory.GetSystemIcon takes.
        private const int IDI_WARNING = 32515;

        public static IIcon Warning
        {
            get { return Factories.Instance.GetSystemIcon(IDI_WARNING); }
        }
    }
}
