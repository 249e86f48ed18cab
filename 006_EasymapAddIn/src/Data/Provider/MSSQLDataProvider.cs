/*
 * A COM-visible wrapper that forwards the connection string and the table and view lists to the
 * host SQL Server provider held in Object. The cast in EMDataProvider throws if Object is another
 * type.
 */
using System;
using System.Linq;
using Easymap.AddIn.Common;
using Easymap.AddIn.COM;
using System.Runtime.InteropServices;
using BriveVik.Data.Providers.SQLServerDataProvider;
using System.Xml.Serialization;
using Easymap.AddIn.Serialization;

namespace Easymap.AddIn.Data.Provider
{
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IMSSQLDataProvider))]
    [ClassInterface(ClassInterfaceType.None)]
    public class MSSQLDataProvider
        : DataProvider, IMSSQLDataProvider
    {
        internal MSSQLDataProvider() { }

        internal SQLServerDataProvider EMDataProvider
        {
            get { return (SQLServerDataProvider)Object; }
        }

        public string ConnectionString
        {
            get { return EMDataProvider.ConnectionString; }
            set { EMDataProvider.ConnectionString = value; }
        }

        public string[] TableNames
        {
            // ToArray builds a fresh array on every read, so editing the result does not change
            // the provider's list.
            get { return EMDataProvider.TableNames.ToArray(); }
        }

        public string[] ViewNames
        {
            get { return EMDataProvider.ViewNames.ToArray(); }
        }
    }
}
