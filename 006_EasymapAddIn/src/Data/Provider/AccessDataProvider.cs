using System.Runtime.InteropServices;
using Easymap.AddIn.Common;
using Easymap.AddIn.COM;
using BriveVik.Data.Providers.AccessDataProvider;


namespace Easymap.AddIn.Data.Provider
{
    /// <summary>
    /// A data provider that read data from a Microsoft Access (.mdb) database
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IAccessDataProvider))]
    public class AccessDataProvider : DataProvider, IAccessDataProvider
    {
        internal AccessDataProvider()
        {

        }
        /// <summary>
        /// Hides the base EMDataProvider with a typed one. The cast throws InvalidCastException if
        /// another provider type is wrapped.
        /// </summary>
        internal BriveVik.Data.Providers.AccessDataProvider.AccessDataProvider EMDataProvider
        {
            get { return (BriveVik.Data.Providers.AccessDataProvider.AccessDataProvider)base.EMDataProvider; }
        }

		/// <summary>
		/// Defines the path and file name of the Microsoft Access database
		/// </summary>
        public string Filename
        {
            get 
            {
                return EMDataProvider.Filename;
            }
            set
            {
                // The file name is passed straight to the wrapped provider.
                EMDataProvider.Filename = value;
            }
        }
		/// <summary>
		/// An array of avaiable tables
		/// </summary>
        public string[] TableNames
        {
            // Both name lists come straight from the wrapped provider.
            get { return EMDataProvider.TableNames; }
        }
		/// <summary>
		/// An array of avaiable views
		/// </summary>
        public string[] ViewNames
        {
            get { return EMDataProvider.ViewNames; }
        }
    }
}
