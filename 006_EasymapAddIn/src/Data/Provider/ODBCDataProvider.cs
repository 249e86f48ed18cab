/*
 * A COM-visible wrapper over the host ODBC provider held in Object. It forwards the connection
 * string and the table and view lists, and it can show the ODBC connection dialog. Either a raw
 * window handle or an IWin32Window can own that dialog.
 */
using System;
using System.Linq;
using Easymap.AddIn.Common;
using Easymap.AddIn.COM;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Easymap.AddIn.Serialization;
using Easymap.AddIn.Win32;
using BriveVik.Data.Providers.UI.Surrogates;

namespace Easymap.AddIn.Data.Provider
{
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IODBCDataProvider))]
    [ClassInterface(ClassInterfaceType.None)]
    public class ODBCDataProvider
        : DataProvider, IODBCDataProvider
    {
        internal ODBCDataProvider() { }

        internal BriveVik.Data.Providers.ODBCDataProvider.ODBCDataProvider EMDataProvider
        {
            get { return (BriveVik.Data.Providers.ODBCDataProvider.ODBCDataProvider)Object; }
        }

        public string DisplayConnectionDialog(IntPtr hwnd)
        {
            // The raw handle from a COM caller is wrapped so the dialog has a window to use as its
            // owner.
            return DisplayConnectionDialog(new Win32WindowImpl(hwnd));
        }

        public string DisplayConnectionDialog(System.Windows.Forms.IWin32Window wnd)
        {
            // The dialog starts from the current ConnectionString. Its result is only returned, so
            // callers must assign it to ConnectionString themselves.
            return ODBCConnectionDialog.DisplayConnectionDialog(wnd, ConnectionString);
        }

        public string ConnectionString
        {
            get { return EMDataProvider.ConnectionString; }
            set { EMDataProvider.ConnectionString = value; }
        }

        public string[] TableNames
        {
            get { return EMDataProvider.TableNames.ToArray(); }
        }

        public string[] ViewNames
        {
            get { return EMDataProvider.ViewNames.ToArray(); }
        }
    }
}
