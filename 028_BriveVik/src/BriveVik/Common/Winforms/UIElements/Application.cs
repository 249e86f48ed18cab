/*
 * Builds a "ProductName - FileVersion" string from the entry assembly when it is first read, and
 * lets callers replace it.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;


namespace BriveVik.Common.Winforms.UIElements
{
    public static class Application
    {

        static string m_VersionString;

        /// <summary>
        /// Any failure here is swallowed and leaves m_VersionString unchanged. A missing entry
        /// assembly or a file version that Version cannot parse are two such cases.
        /// </summary>
        static void InitVersionString()
        {
            try
            {
                m_VersionString = string.Format("{0} - {1}",
                  System.Windows.Forms.Application.ProductName,
                  new Version(FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).FileVersion));
            }
            catch
            {
            }
        }

        /// <summary>
        /// A null or empty value makes every read call InitVersionString again. Setting an empty
        /// string therefore brings back the computed text.
        /// </summary>
        public static string VersionString { get { if (string.IsNullOrEmpty(m_VersionString)) InitVersionString(); return m_VersionString; } set { m_VersionString = value; } }

    }
}
