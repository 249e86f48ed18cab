/*
 * Stages connection string, table name, filter and order-by for an ODBC data provider in the
 * property grid, in the same copy, edit and commit pattern as the Access surrogate. A committed
 * change to the filter or order-by also clears the provider's SQL. The connection string is edited
 * through ODBCConnectionStringEditor. That editor finds the host window and passes the current
 * string to ODBCConnectionDialog. The dialog calls the ODBC driver manager to show its connection
 * prompt, and returns the completed string, or the old one if the connection fails.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.UIElements;
using BriveVik.Data.Providers.Common;
using BriveVik.Data.Providers.ODBCDataProvider;
using BriveVik.Data.Providers.Properties;
using BriveVik.Drawing.Design;

namespace BriveVik.Data.Providers.UI.Surrogates
{
	[DefaultResourceClass("BriveVik.Data.Providers.Properties.Resources")]
	class ODBCDataProviderSurrogates : ProviderBaseSurrogate
	{
		#region Private Fields

		ODBCDataProvider.ODBCDataProvider m_Provider;
		String m_OrderBy;
		String m_FilterExpression;
		String _TableName;
		/// <summary>
		/// Pending connection string. The setter refuses empty values, so once edited it holds a
		/// non-empty string.
		/// </summary>
		String m_ConnectionString;

		#endregion Private Fields

		#region Static Constructor

		static ODBCDataProviderSurrogates()
		{
		    LtPropertySpecTypeDescriptionProvider.Register(typeof(ODBCDataProviderSurrogates));
		}

		#endregion Static Constructor

		#region Internal Constructors

		/// <summary>
		/// Copies every editable value from the provider, so a fresh surrogate has no
		/// modifications.
		/// </summary>
		internal ODBCDataProviderSurrogates(ODBCDataProvider.ODBCDataProvider provider)
			: base(provider)
		{
			m_Provider = provider;
			m_ConnectionString = m_Provider.ConnectionString;
			m_OrderBy = provider.OrderBy;
			m_FilterExpression = provider.FilterExpression;
			_TableName = provider.TableName;
		}

		#endregion Internal Constructors

		#region Public Properties

		/// <summary>
		/// Null or empty table names are ignored rather than rejected.
		/// </summary>
		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes("Tabelle", Order = 103, Condition = "EnableIfChangesAllowed")]
		public String TableName
		{
			get { return _TableName; }
			set
			{
				if (TableName == value) return;
				if (String.IsNullOrEmpty(value)) return;
				RaisePropertyChanging("TableName");
				_TableName = value;
				RaisePropertyChanged("TableName");
			}
		}

		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes("ConnectionString", Order=50, Condition="EnableIfChangesAllowed")]
		[Editor(typeof(ODBCConnectionStringEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
		public String ConnectionString
		{
			get { return m_ConnectionString; }
			set
			{
				if (ConnectionString == value) return;
                // Unlike the table name, an empty connection string is rejected with an exception,
                // and no change events are raised.
                if(String.IsNullOrEmpty(value)) throw new ArgumentException();
				RaisePropertyChanging("ConnectionString");
				m_ConnectionString = value;
				RaisePropertyChanged("ConnectionString");
			}
		}
		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes("FilterExpression", Order = 106, Condition = "ShowDebug")]
		public String FilterExpression
		{
			get { return m_FilterExpression; }
			set
			{
				if (FilterExpression == value) return;
				RaisePropertyChanging("FilterExpression");
				m_FilterExpression = value;
				RaisePropertyChanged("FilterExpression");
			}
		}

		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes("OrderByString", Order = 107, Condition = "ShowDebug")]
		public String OrderByString
		{
			get { return m_OrderBy; }
			set
			{
				if (OrderByString == value) return;
				RaisePropertyChanging("OrderByString");
				m_OrderBy = value;
				RaisePropertyChanged("OrderByString");
			}
		}
		/// <summary>
		/// Condition value for the debug-only properties: 1 when debug features are on, otherwise 1
		/// or 2 from EnableIfChangesAllowed.
		/// </summary>
		private int ShowDebug { get { return GlobalConfig.DebugFeatures ? 1 : EnableIfChangesAllowed; } }

		#endregion Public Properties

		#region Required Implementations

		/// <summary>
		/// The connection string and table name are always written. Order-by and filter are
		/// compared first, so the provider's SQL is nulled only when one of them really changed.
		/// </summary>
		protected override bool InternalCommit()
		{
			if (!HasModifications()) return true;
			m_Provider.ConnectionString = m_ConnectionString;
			if (m_Provider.OrderBy != m_OrderBy)
			{
				m_Provider.OrderBy = m_OrderBy;
				m_Provider.SQL = null;
			}
			if (m_Provider.FilterExpression != m_FilterExpression)
			{
				m_Provider.FilterExpression = m_FilterExpression;
				m_Provider.SQL = null;
			}
			m_Provider.TableName = _TableName;
			RaiseProviderUpdated();
			return true;
		}

		/// <summary>
		/// Compares the four staged strings with the provider's, and the first mismatch returns
		/// true.
		/// </summary>
		protected override bool InternalHasModifications()
		{
			if (m_Provider?.ConnectionString != m_ConnectionString) return true;
		    if (m_Provider?.OrderBy != m_OrderBy) return true;
			if (m_Provider.FilterExpression != m_FilterExpression) return true;
			if (m_Provider.TableName != _TableName) return true;
			return false;
		}
		#endregion Required Implementations
	}
	#region Nested Types

	/// <summary>
	/// Type editor for the ConnectionString property. It opens the ODBC driver manager's own
	/// dialog.
	/// </summary>
	class ODBCConnectionStringEditor : Drawing.Design.LTTypeEditor
    {
        public ODBCConnectionStringEditor()
        {
        }

	    /// <summary>
	    /// Modal, so the grid shows an edit button that calls EditValue.
	    /// </summary>
	    public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return LTTypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Needs an IWindow service that converts to a Win32 window. If either is missing it
        /// returns null instead of opening the dialog.
        /// </summary>
        public override Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value)
        {
			IWindow wnd = provider?.GetService<IWindow>();
			if(wnd == null)  return null;
			var winWnd = wnd.ToWin32();
			if(winWnd == null) return null;
            return BriveVik.Data.Providers.UI.Surrogates.ODBCConnectionDialog.DisplayConnectionDialog(winWnd, value as String);
        }
		
		/// <summary>
		/// No preview is painted next to the value.
		/// </summary>
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return false;
		}
    }

    /// <summary>
    /// Opens the ODBC connection prompt owned by the given window and returns the connection string
    /// the driver produces.
    /// </summary>
    public static class ODBCConnectionDialog
    {
        public static String DisplayConnectionDialog(System.Windows.Forms.IWin32Window wnd, String connectionString)
        {
            TraceHelper.Assert(wnd != null);
            // Both handles start at zero and are filled by the allocation calls. Each is freed
            // only if its allocation succeeded.
            IntPtr hEnv = IntPtr.Zero, hDbc = IntPtr.Zero;
            var sRet = connectionString;
            if (ODBCDataProviderWinApi.SQLisOK(ODBCDataProviderWinApi.SQLAllocEnv(out hEnv)))
            {
                if (ODBCDataProvider.ODBCDataProviderWinApi.SQLisOK(ODBCDataProvider.ODBCDataProviderWinApi.SQLAllocConnect(hEnv, out hDbc)))
                {
                    // Output buffer for the completed connection string. The same 1024 is passed
                    // to SQLDriverConnect as its length.
                    System.Text.StringBuilder cs = new System.Text.StringBuilder(1024);
                    // An empty connection string together with SQL_DRIVER_PROMPT makes the driver
                    // manager ask the user for all connection details.
                    String dsn = "";
                    Int16 cbConnStrOut = 0;
                    if (ODBCDataProvider.ODBCDataProviderWinApi.SQLisOK(ODBCDataProvider.ODBCDataProviderWinApi.SQLDriverConnect(hDbc, 
                            wnd == null ? IntPtr.Zero : wnd.Handle, dsn,
                            (Int16)dsn.Length, cs, 1024, out cbConnStrOut, 
                            ODBCDataProvider.ODBCDataProviderWinApi.SQL_DRIVER_PROMPT)))
                    {
                        // Only a successful connect replaces the result. The connection is then
                        // closed right away, because only its string is needed.
                        sRet = cs.ToString();
                        ODBCDataProvider.ODBCDataProviderWinApi.SQLDisconnect(hDbc);
                    }
                    // Handles are freed in reverse order of allocation: the connection handle
                    // first, then the environment.
                    ODBCDataProvider.ODBCDataProviderWinApi.SQLFreeHandle(ODBCDataProvider.ODBCDataProviderWinApi.SQL_HANDLE_DBC, hDbc);
                }
                ODBCDataProvider.ODBCDataProviderWinApi.SQLFreeHandle(ODBCDataProvider.ODBCDataProviderWinApi.SQL_HANDLE_ENV, hEnv);
            }
            // If allocation or connecting fails, or the user cancels, the caller gets back the
            // string it passed in.
            return sRet;
        }
    }

    #endregion Nested Types
}
