/*
 * Wraps a view's list as a COM data source, resolving the wrapped source and its owning view
 * through VerifyNotNull each time they are read. The filter expression is read and written on the
 * source through IExtendedBindingList.
 */
using Easymap.AddIn.Common;
using Easymap.AddIn.COM;
using BriveVik.Data.Common.Views;
using System.Runtime.InteropServices;

namespace Easymap.AddIn.Data
{
    /// <summary>
    /// Represents a data source of a view
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IViewDataSource))]
    [ComSourceInterfaces(typeof(LTComponentEvents))]
    public class ViewDataSource : DataSource, IViewDataSource
    {
        internal ViewDataSource()			
        {
        }

        internal BriveVik.Data.Common.IDataSource EMDataSource
        {
            get { return Object.VerifyNotNull<BriveVik.Data.Common.IDataSource>(); }
        }

        internal BriveVik.Easymap.App.DataManager.EMView EMView
        {
            // The view is reached through the source's IViewProperty, so a source without that
            // interface throws InvalidCastException.
            get { return ((IViewProperty)EMDataSource).View.VerifyNotNull<BriveVik.Easymap.App.DataManager.EMView>(); }
        }

        /// <summary>
        /// The underlying view
        /// <seealso cref="Easymap.AddIn.Data.View"/>
        /// </summary>
        public View View
        {
            get {
                return Creator.CreateWrapper<View>(EMView, Document);
            }
        }
		/// <summary>
		/// Defines a filter expression
		/// </summary>
        public string FilterExpression
        {
            get
            {
                // Both the getter and the setter cast the source to IExtendedBindingList, throwing
                // InvalidCastException when it does not implement that interface.
                return ((BriveVik.Data.Common.IExtendedBindingList)EMDataSource).FilterExpression;
            }
            set
            {
                ((BriveVik.Data.Common.IExtendedBindingList)EMDataSource).FilterExpression = value;
            }
        }
    }

}
