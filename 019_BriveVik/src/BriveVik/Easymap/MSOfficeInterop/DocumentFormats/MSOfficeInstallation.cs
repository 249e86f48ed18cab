/*
 * Reads the Windows registry under HKEY_CLASSES_ROOT to find out which version of an Office
 * application is installed and where its executable lives. A version-independent ProgID is
 * resolved through its CurVer subkey to a versioned ProgID, and the third dot-separated part of
 * that ProgID is taken as the version number. The ProgID's CLSID leads to the LocalServer32 entry
 * that holds the server's command line. The lookup methods report a missing key or value as null
 * or 0. OfficeVersionToProductName turns a version number into a display name through the
 * OfficeVersions enum.
 */
using System;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using BriveVik.Common.Logging;
using static BriveVik.WinApi.Win32;

namespace BriveVik.Easymap.MSOfficeInterop.DocumentFormats
{
    public static class MSOfficeInstallation
    {
        /// <summary>
        /// Returns the default value of the ProgID's CurVer subkey, which is the versioned ProgID.
        /// It returns null when the ProgID or CurVer is missing, when the value is unset, or when
        /// registry access throws.
        /// </summary>
        public static string GetActualProgID(string progID)
        {
            try
            {
                RegistryKey dk = Registry.ClassesRoot.OpenSubKey(progID);
                if (dk == null)
                    return null;

                RegistryKey lk = dk.OpenSubKey("CurVer");
                if (lk == null)
                {
                    dk.Close();
                    return null;
                }

                // An empty value name reads the key's default value.
                object val = lk.GetValue("");

                lk.Close();
                dk.Close();

                return val == null ? null : val.ToString();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Example: a CurVer of "Word.Application.16" splits into three parts and yields 16. A
        /// missing CurVer gives 0. So does a ProgID with fewer than three parts or a non-numeric
        /// third part, because the resulting exception is caught inside the try.
        /// </summary>
        public static int GetInstalledVersionByRegistryProgID(string progID)
        {
            string actualProgID = GetActualProgID(progID);
            if (actualProgID == null)
                return 0;

            try
            {
                string verHint = actualProgID.Split('.')[2];

                return Int32.Parse(verHint);
            }
            catch
            {
                return 0;
            }
        }

        public static string GetInstalledVersionExByRegistryProgID(string progID)
        {
            string actualProgID = GetActualProgID(progID);
            if (actualProgID == null)
                return null;

            string actStr = null;

            try
            {
                string verHint = actualProgID.Split('.')[2];

                // Asks for the full executable path, not the directory, so that the file can be
                // checked on disk and its binary type inspected.
                string exe = GetInstallationPath(progID, false);

                // When the executable is not found, only the bare version hint is returned,
                // without a bitness suffix. File.Exists also returns false for a null path from a
                // failed lookup.
                if (System.IO.File.Exists(exe))
                {
                    Kernel32.BinaryType bt;
                    Kernel32.GetBinaryType(exe, out bt);

                    // Only a 64-bit Windows binary gets the 64-bit label; every other reported
                    // type is labelled 32-bit.
                    if (bt == Kernel32.BinaryType.Scs64Bit)
                    {
                        actStr = verHint + " (64-bit)";
                        return actStr;
                    }
                    else
                    {
                        actStr = verHint + " (32-bit)";
                        return actStr;
                    }
                }
                else
                {
                    actStr = verHint;
                    return actStr;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the default value of the CLSID subkey under the ProgID exactly as passed in. It
        /// returns null when that key or value is missing. Registry exceptions are not caught in
        /// this method.
        /// </summary>
        public static string GetActualCLSID(string progID)
        {
            string actualProgID = GetActualProgID(progID);
            
            RegistryKey clsk = Registry.ClassesRoot.OpenSubKey(progID + "\\CLSID");

            if (clsk == null)
                return null;

            object id = clsk.GetValue("");
            clsk.Close();

            string retVal = id == null ? null : id.ToString();

            return retVal;
        }

        public static string GetInstallationPath(string progID)
        {
            return GetInstallationPath(progID, true);
        }

        /// <summary>
        /// Follows the chain ProgID, then CLSID, then CLSID\{id}\LocalServer32, and cleans the
        /// registered command line. Example: "C:\App\app.exe" /automation loses its quotes and the
        /// switch, which is matched case-insensitively, giving C:\App\app.exe, or C:\App when
        /// directoryOnly is true. Any other command-line arguments stay in the string. Errors are
        /// traced and yield null.
        /// </summary>
        private static string GetInstallationPath(string progID, bool directoryOnly)
        {
            try
            {
                string actualCLSID = GetActualCLSID(progID);
                if (actualCLSID == null)
                    return null;

                RegistryKey k = Registry.ClassesRoot.OpenSubKey("CLSID\\" + actualCLSID + "\\LocalServer32");
                if (k == null)
                    return null;

                object val = k.GetValue("");
                k.Close();

                if (val == null)
                    return null;

                string fullName = val.ToString();
                fullName = fullName.Replace("\"", string.Empty);
                fullName = Regex.Replace(fullName, " /AUTOMATION", string.Empty, RegexOptions.IgnoreCase);

                return directoryOnly ? System.IO.Path.GetDirectoryName(fullName) : fullName;
            }
            catch (Exception e)
            {
                TraceHelper.TraceError(e);

                return null;
            }
        }

        /// <summary>
        /// Looks up the enum member whose value is i and reformats its name. A name such as
        /// Office2007_2010 would read Microsoft Office 2007/2010. A value without a member falls
        /// back to "Microsoft Office" followed by the number.
        /// </summary>
        public static string OfficeVersionToProductName(int i)
        {
            try
            {
                string str = System.Enum.GetName(typeof(MSOfficeExportDocument.OfficeVersions), i);

                if (str == null)
                {
                    return string.Format("Microsoft Office {0}", i);
                }

                str = str.Replace("Office", "Microsoft Office ");
                str = str.Replace("_", "/");
                return str;
            }
            catch
            {
                return string.Format("Microsoft Office {0}", i);
            }
        }
    }
}
