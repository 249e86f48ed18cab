/*
 * A COM-visible wrapper that forwards file name, header use, skipped rows and the table and view
 * lists to the host Excel provider held in Object. Reads and writes go straight through, with no
 * validation of their own.
 */
using System;
using Easymap.AddIn.Common;
using Easymap.AddIn.COM;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Easymap.AddIn.Serialization;

namespace Easymap.AddIn.Data.Provider
{
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IExcelDataProvider))]
    [ClassInterface(ClassInterfaceType.None)]
    public class ExcelDataProvider
        : DataProvider, IExcelDataProvider
    {
        internal ExcelDataProvider() { }

        internal BriveVik.Data.Providers.ExcelDataProvider.ExcelDataProvider EMDataProvider
        {
            // This is a hard cast, so each property throws InvalidCastException unless Object is
            // the host Excel provider.
            get { return (BriveVik.Data.Providers.ExcelDataProvider.ExcelDataProvider)Object; }
        }

        public string Filename
        {
            get { return EMDataProvider.Filename; }
            set { EMDataProvider.Filename = value; }
        }

        public bool UseHeaders
        {
            get { return EMDataProvider.UseHeaders; }
            set { EMDataProvider.UseHeaders = value; }
        }

        public int SkipRows
        {
            get { return EMDataProvider.SkipRows; }
            set { EMDataProvider.SkipRows = value; }
        }

        public string[] TableNames
        {
            get { return EMDataProvider.TableNames; }
        }

        public string[] ViewNames
        {
            get { return EMDataProvider.ViewNames; }
        }
    }
}
