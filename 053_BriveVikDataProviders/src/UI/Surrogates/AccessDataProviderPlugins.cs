/*
 * Stages edits to an Access data provider for the property grid. The constructor copies file name,
 * order-by, filter and table name from the provider into private fields. The setters change only
 * those copies and raise changing and changed notifications. InternalCommit writes the copies
 * back, and a changed order-by or filter also clears the provider's SQL. InternalHasModifications
 * reports whether any copy differs from the provider. MDBFileEditor gives the Filename property a
 * file picker set to the Access filter and extension from resources.
 */
using Resources = BriveVik.Data.Providers.Properties.Resources;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Interfaces;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Data.Common;
using BriveVik.Data.Providers.AccessDataProvider;
using BriveVik.Data.Providers.Common;
using BriveVik.Data.Providers.ODBCDataProvider;
using BriveVik.Data.Providers.Properties;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Data.Providers.ExcelDataProvider;
using TableType = BriveVik.Data.Providers.ExcelDataProvider.TableType;
using BriveVik.Data.Providers.ClipboardDataProvider;
using BriveVik.Common.Controls;
using System.Windows.Forms.Design;
using BriveVik.Common.UIElements;
using BriveVik.Data.Providers.DMPDataProvider;

namespace BriveVik.Data.Providers.UI.Surrogates
{
	/// <summary>
	/// The static constructor registers this type with LtPropertySpecTypeDescriptionProvider, and
	/// the language runs it before the first instance is built.
	/// </summary>
	[DefaultResourceClass("BriveVik.Data.Providers.Properties.Resources")]
	class AccessDataProviderSurrogates : ProviderBaseSurrogate
	{
		#region Private Fields

		/// <summary>
		/// The provider that is edited. It is read once in the constructor and written only in
		/// InternalCommit.
		/// </summary>
		AccessDataProvider.AccessDataProvider					m_Provider;
		String													m_OrderBy;
		String													m_FilterExpression;
		String													_TableName;

		#endregion Private Fields

		#region Static Constructor

		static AccessDataProviderSurrogates()
		{
		    LtPropertySpecTypeDescriptionProvider.Register(typeof(AccessDataProviderSurrogates));
		}

		#endregion Static Constructor

		#region Internal Constructors

		/// <summary>
		/// All four staged values start equal to the provider's, so HasModifications is false until
		/// a setter changes one.
		/// </summary>
		internal AccessDataProviderSurrogates(AccessDataProvider.AccessDataProvider provider)
			: base(provider)
		{
			m_Provider = provider;
			m_Filename = m_Provider.Filename;
			m_OrderBy = m_Provider.OrderBy;
			m_FilterExpression = provider.FilterExpression;
			_TableName = m_Provider.TableName;
		}

		#endregion Internal Constructors




		#region Public Properties

		/// <summary>
		/// Null or empty values are ignored, so the staged table name can't be cleared here. An
		/// unchanged value raises no events.
		/// </summary>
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

		/// <summary>
		/// Pending file name. It reaches the provider only through InternalCommit.
		/// </summary>
		String m_Filename;
		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes("Dateiname", Order=50, Condition="EnableIfChangesAllowed")]
		[Editor(typeof(MDBFileEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
		public String Filename
		{
			get { return m_Filename; }
			set
			{
				if (value == m_Filename) return;
				RaisePropertyChanging("Filename");
				m_Filename = value;
				RaisePropertyChanged("Filename");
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
		/// Grid condition value. It is 1 when debug features are on; otherwise it follows
		/// EnableIfChangesAllowed, which is 1 with AllowChanges and 2 without.
		/// </summary>
		private int ShowDebug { get { return GlobalConfig.DebugFeatures ? 1 : EnableIfChangesAllowed; } }

		#endregion Public Properties

		#region Required Implementations

		/// <summary>
		/// Order-by and filter are compared before assignment, so SQL is nulled only when one of
		/// them really changed. File name and table name are written unconditionally. Every path
		/// returns true.
		/// </summary>
		protected override bool InternalCommit()
		{
			if (!HasModifications()) return true;
			m_Provider.Filename = m_Filename;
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
		/// Uses string equality for each staged value, and the first difference returns true.
		/// </summary>
		protected override bool InternalHasModifications()
		{
			if (m_Provider?.Filename != m_Filename) return true;
		    if (m_Provider?.OrderBy != m_OrderBy) return true;
			if (m_Provider.FilterExpression != m_FilterExpression) return true;
			if (m_Provider.TableName != _TableName) return true;
			return false;
		}
		#endregion Required Implementations
	}
	#region Nested Types

	/// <summary>
	/// The file dialog filter and default extension come from the Access entries in Resources.
	/// </summary>
	class MDBFileEditor : CloudFileEditor
	{
	    public MDBFileEditor()
		    : base(Resources.AccessDataProviderFileDialogFilter, Resources.AccessDataProviderDefaultExtension)
	    {
	    }
	}

    #endregion Nested Types
}
