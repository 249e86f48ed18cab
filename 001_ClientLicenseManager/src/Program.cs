/*
 * Runs one licensing action from command-line switches and exits, or, when no action is requested,
 * opens the wizard window. HandleCommandLine returns true whenever the process should end without
 * UI: help shown (exit code 0), action done (0), unknown mode (1) or an exception (2). Main calls
 * it first and only on false initializes the license state, runs frmMain and calls
 * AfterExitApplication once the window closes.
 */
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.Common;
using System;

namespace ClientLicenseManager
{
   static class Program
   {
      /// <summary>
      /// Handle command line
      /// </summary>
      /// <returns></returns>
      private static bool HandleCommandLine()
      {
         // Decides how the catch block reports failures: with noui the error goes to the trace,
         // otherwise to a dialog. An exception raised before the noui flag is read still leads to
         // a dialog.
         bool isAutomatedAction = false;
         try
         {
            //parse command line parameters
            var cmdLine = CommandLineParams.Create();

            // Help wins over every other flag: no action runs and the process exits with code 0.
            if (cmdLine.ContainsFlag("?"))
            {
               MessageBox.Show(Properties.Resources.CommandLineHelp, Application.ProductName,
                  MessageBoxButtons.OK, MessageBoxIcon.Information);
               System.Environment.ExitCode = (int)0;
               return true;
            }

            if (cmdLine.ContainsFlag("noui"))
            {
               isAutomatedAction = true;
            }

            // Without a mode the method returns false, so Main opens the wizard even when noui was
            // given.
            if (!cmdLine.ContainsFlag("mode"))
            {
               return false;
            }

            // This default is used only by the demo case.
            App.Edition edition = App.Edition.Standard;
            App.Edition? editionAsNullable;
            
            switch (cmdLine.GetFlagValueLowerInvariant("mode"))
            {
               //backward compatibility with single user check
               case "local":
               case "lokal":
                  {
                     // A missing or empty edition passes null on; any other value becomes Standard
                     // unless it equals the lowercased DistrictManager name, e.g. "/edition=pro"
                     // gives Standard.
                     editionAsNullable = null;
                     if (!string.IsNullOrEmpty(cmdLine.GetFlagValueLowerInvariant("edition")))
                     {
                        editionAsNullable = App.Edition.Standard;

                        if (cmdLine.GetFlagValueLowerInvariant("edition") == App.Edition.DistrictManager.ToString().ToLowerInvariant())
                        {
                           editionAsNullable = App.Edition.DistrictManager;
                        }
                     }

                     App.Current.SetSingleUser(cmdLine.GetFlagValueLowerInvariant("path"), editionAsNullable);
                     break;
                  }
               case "network":
                  {
                     editionAsNullable = null;
                     if (!string.IsNullOrEmpty(cmdLine.GetFlagValueLowerInvariant("edition")))
                     {
                        editionAsNullable = App.Edition.Standard;

                        if (cmdLine.GetFlagValueLowerInvariant("edition") == App.Edition.DistrictManager.ToString().ToLowerInvariant())
                        {
                           editionAsNullable = App.Edition.DistrictManager;
                        }
                     }

                     App.Current.SetMultiuser(cmdLine.GetFlagValueLowerInvariant("path"), editionAsNullable);
                     break;
                  }

               // Unlike the local and network modes, demo never passes null: a missing or
               // unrecognized edition stays Standard.
               case "demo":
                  {
                     if (cmdLine.GetFlagValueLowerInvariant("edition") == App.Edition.DistrictManager.ToString().ToLowerInvariant())
                     {
                        edition = App.Edition.DistrictManager;
                     }
                     App.Current.SetDemoVersion(edition);
                     break;
                  }

               case "remove":
                  {
                     App.Current.SetRemoveLicense();
                     break;
                  }
               // An unknown mode returns true with exit code 1, so no window opens.
               default:
                  {
                     Environment.ExitCode = 1;
                     return true;
                  }
            }

            Environment.ExitCode = 0;
            return true;
         }
         catch (Exception ex)
         {
            if (isAutomatedAction)
            {
               TraceHelper.TraceError(ex);
            }
            else
            {
               App.DisplayError(null, ex, null);
            }

            // Returning true after a failure keeps the wizard from starting.
            Environment.ExitCode = (int)2;
            return true;
         }
      }
     
      /// <summary>
      /// The main entry point for the application.
      /// </summary>
      [STAThread]
      static void Main()
      {
         // Mono reports every process as not interactive; errors are shown in this program's windows.
         if (!Environment.UserInteractive && Type.GetType("Mono.Runtime") != null)
            GlobalConfig.UserInteractiveExclusive = true;

         // True means the command line was fully handled, including errors, so the process ends
         // here.
         if (HandleCommandLine())
         {
            return;
         }

         App.Current.InitializeOriginalLicense(null);

         Application.EnableVisualStyles();
         Application.SetCompatibleTextRenderingDefault(false);
         frmMain.InitWizardStyle();
         Application.Run(new frmMain());

         // Runs only after Application.Run returns, that is after the main form has closed.
         App.Current.AfterExitApplication();
      }
   }
}
