using System;

namespace Easymap.AppLoader
    {
    /// <summary>
    /// The program's start: runs the application loader's steps in their order.
    /// </summary>
    internal static class Program
        {
        [STAThread]
        private static int Main()
            {
            AppLoader loader = AppLoader.Current;
            loader.InitLog();
            loader.Startup();
            // Fixes the deferred actions' owning thread on this (the UI) thread.
            BriveVik.Common.Deferrer.Initialize();
            loader.HandleCommandLine();
            loader.ShowSplash();
            if (loader.InitComplete())
                {
                loader.RunMessageLoop();
                }
            loader.CleanUp();
            return Environment.ExitCode;
            }
        }
    }
