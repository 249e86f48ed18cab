/*
 * Stops the processes that hold one or more files open, using the Windows Restart Manager, and
 * starts them again later. The constructors pick the files: a single name, a copied list, or, with
 * no argument, the restart flag's value or a fixed executable found in an ancestor of the startup
 * directory. Shutdown opens a session, registers the files and shuts their users down, keeping the
 * session handle and the _Shutdown flag set on success. Restart works only in that state: it
 * restarts, ends the session and clears both fields. Calls must therefore pair Shutdown then
 * Restart on the same instance.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Logging;

namespace ClientLicenseManager
{
   public sealed class RestartManager : MarshalByRefObject
   {
      const int RmShutdownOnlyRegistered = 0x10;

      /// <summary>
      /// Stays null when the parameterless constructor finds nothing; Shutdown then returns false.
      /// </summary>
      private string[] _ResourceFilenames;

      [DllImport("rstrtmgr.dll")]
      static extern int RmStartSession(ref int sessionHandle, int dwReserverdFlags,
         StringBuilder strSessionKey);
      [DllImport("rstrtmgr.dll")]
      static extern int RmRegisterResources(int sessionHandle,
         int nFiles,
         [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 1)]
            string[] rgsFilenames,
         int nApplications,
         IntPtr rgApplications,
         int nServices,
         string rgsServiceNames);
      [DllImport("rstrtmgr.dll")]
      static extern int RmShutdown(int dwSessionHandle, int lActionFlags, IntPtr fnStatus);
      [DllImport("rstrtmgr.dll")]
      static extern int RmRestart(int dwSessionHandle, int dwRestartFlags, IntPtr fnStatus);
      [DllImport("rstrtmgr.dll")]
      static extern int RmEndSession(int dwSessionHandle);

      private bool _Shutdown = false;
      /// <summary>
      /// A value of -1 means no session is open; Restart checks this together with _Shutdown.
      /// </summary>
      private int _hSession = -1;

      public RestartManager(string resourceFilename)
      {
         this._ResourceFilenames = new string[] { resourceFilename };
      }
      public RestartManager(IEnumerable<string> resourceFilenames)
      {
         this._ResourceFilenames = resourceFilenames.ToArray();
      }

      public RestartManager()
      {
         this._ResourceFilenames = null;

         try
         {
            //parse command line parameters
            var cmdLine = CommandLineParams.Create();
            // A non-empty restart flag takes precedence and skips the directory search; its value
            // arrives lowercased.
            string restart = cmdLine.GetFlagValueLowerInvariant("restart");
            if (!string.IsNullOrEmpty(restart))
            {
               this._ResourceFilenames = new string[] { restart };
               return;
            }

            string path = Application.StartupPath;
            // GetDirectoryName runs before the first check, so the startup directory itself is
            // never searched; for C:\A\B\Tools the loop checks C:\A\B, C:\A and C:\, then stops
            // when the root yields null.
            while (!String.IsNullOrEmpty(path = Path.GetDirectoryName(path)))
            {
               if (File.Exists(Path.Combine(path, "easymap.exe")))
               {
                  this._ResourceFilenames = new string[] { Path.Combine(path, "easymap.exe") };
                  break;
               }
            }
         }
         catch (Exception ex)
         {
            // Errors are only traced, leaving the file list null unless a name was already set.
            TraceHelper.TraceError(ex);
         }
      }

      /// <summary>
      /// Shutdown IMS before license is installed 
      /// </summary>
      public bool Shutdown()
      {
         try
         {
            this._Shutdown = false;
            this._hSession = -1;
            if (!BriveVik.Common.OSVersionCheck.IsVistaOrAbove)
            {
               return false;
            }

            if (this._ResourceFilenames == null || this._ResourceFilenames.Length == 0)
            {
               return false;
            }

            var key = new StringBuilder("", 1024);
            
            // A Restart Manager session is created at startup.
            int rv = RmStartSession(ref this._hSession, 0, key);
            if (rv == 0)
            {
               // Only files are registered; no applications or services are passed.
               rv = RmRegisterResources(this._hSession,
                  this._ResourceFilenames.Length, this._ResourceFilenames, 0, IntPtr.Zero, 0, null);
               if (rv == 0)
               {
                  rv = RmShutdown(this._hSession, 1, IntPtr.Zero);
                  // On success the session is deliberately left open so that Restart can use the
                  // same handle.
                  if (rv == 0)
                  {
                     this._Shutdown = true;
                     return true;
                  }
                  else
                  {
                     // The session ends here and control falls through to clear the state and
                     // return false.
                     RmEndSession(this._hSession);
                  }
               }
               else
               {
                  RmEndSession(this._hSession);
               }
            }
         }
         catch (Exception ex)
         {
            TraceHelper.TraceError(ex);
            return false;
         }

         // Reached on any nonzero return code; when RmStartSession itself failed there is no
         // session to end.
         this._hSession = -1;
         this._Shutdown = false;
       
         return false;
      }

      /// <summary>
      /// Restart IMS
      /// </summary>
      public bool Restart()
      {
         try
         {
            if (!BriveVik.Common.OSVersionCheck.IsVistaOrAbove)
            {
               return false;
            }

            // Without a successful Shutdown first, or after an earlier Restart, this returns false
            // because the state was cleared.
            if (this._hSession < 0 || !this._Shutdown)
            {
               return false;
            }

            this._Shutdown = false;

            // RmStartSession was previously called.
            // Restart stopped servces, applications, and processes.
            try
            {
               int rv = RmRestart(this._hSession, 0, IntPtr.Zero);
               // The session ends whatever the restart result, and the finally block clears the
               // state even if a call throws.
               RmEndSession(this._hSession);
               if (rv != 0)
               {
                  return false;
               }
            }
            finally
            {
               this._hSession = -1;
               this._Shutdown = false;
            }
         }
         catch (Exception ex)
         {
            TraceHelper.TraceError(ex);
            return false;
         }

         // True only when RmRestart returned 0.
         return true;
      }
   }
}
