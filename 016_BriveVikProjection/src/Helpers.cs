using System;
using System.Collections.Generic; //for dictionary
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using BriveVik.Projection.Internal;

namespace BriveVik.Projection
{
    internal static class Helpers
    {
        #region string finder ...
        /// <summary>
        /// Holds a list of filenames that are known to be checked by the finder delegate
        /// </summary>
        public static Dictionary<string, int> s_mapCheckedFileExist = new Dictionary<string, int>();

        /// <summary>
        /// Prüft, ob die Datei existiert
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static Boolean file_exists(string filename)
        {
            Boolean val = File.Exists(filename);
            return val;
        }

        private static IntPtr _OldString;

        /// <summary>
        /// This callback returns a UTF-8 path under ProjResourcesPath, or IntPtr.Zero when the name
        /// is empty or the literal "null".
        /// </summary>
        public static IntPtr finder(IntPtr context, IntPtr pName, IntPtr userData)
        {
            
            string file_name = ProjLocked.PtrToStringUTF8(pName, 2048);
              if (String.IsNullOrEmpty(file_name))
                return IntPtr.Zero;

            if (file_name == "null")
                return IntPtr.Zero; 

                    string prefix = Projection.ProjResourcesPath;
                    String csv_file = Path.Combine(prefix, file_name);
                    //If no file exists, return null to proj4's internal
                    //discovery mechanism to give it a chance to find the files.
                    //we check once per file: s_mapCheckedFileExist
                    if (!s_mapCheckedFileExist.ContainsKey(csv_file))
                    {
                        // The path is marked before the check, so a repeated request does not log
                        // again. The path is returned whether or not the file exists, because the
                        // check only logs.
                        s_mapCheckedFileExist[csv_file] = 1;

                        if (!file_exists(csv_file))
                        {
                            string strMsg = string.Format("Warnung: Die von Proj4 angeforderte Datei {0} existiert nicht.", 
                                csv_file);
                            Trace.TraceWarning(strMsg);
                        }
                    }

            //We point proj to a unique path for every invocation of proj_init
            //instead of using the default resource location. In any other case
            //proj will cache the result and crash the program.
            unsafe
            {
                //clean up from previous invocations
                if (_OldString != IntPtr.Zero)
                {
                    // free immedeate rather than waiting.
                    Marshal.FreeHGlobal(_OldString);
                    _OldString = IntPtr.Zero;
                }
                byte[] tmp = Encoding.UTF8.GetBytes(csv_file);
                // One extra byte is allocated for the terminating zero that the native side needs.
                IntPtr tmpToPass = Marshal.AllocHGlobal(tmp.Length + 1);
                Marshal.Copy(tmp, 0, tmpToPass, tmp.Length);
                Marshal.WriteByte(tmpToPass + tmp.Length, 0);

                //prepare this invocation for cleanup
                _OldString = tmpToPass;
                return _OldString;
            }
        }
        #endregion
    }
}
