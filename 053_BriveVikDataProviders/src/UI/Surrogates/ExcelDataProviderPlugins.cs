/*
 * Stages file name, table type and table name for an Excel data provider in the property grid.
 * Header use and skipped rows are shown read-only from the provider. The constructor copies the
 * three editable values, the setters change only those copies, and InternalCommit writes them
 * back. ShowTableName is the grid condition for the editable properties. XLSFileEditor supplies
 * the Excel file picker, and the older Excel surrogate reuses it.
 */
using Resources = BriveVik.Data.Providers.Properties.Resources;
using System;
using System.ComponentModel;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Data.Providers.Common;
using BriveVik.Data.Providers.ExcelDataProvider;
using BriveVik.Data.Providers.Properties;
using TableType = BriveVik.Data.Providers.ExcelDataProvider.TableType;

namespace BriveVik.Data.Providers.UI.Surrogates
{
	[DefaultResourceClass("BriveVik.Data.Providers.Properties.Resources")]
	class ExcelDataProviderSurrogates : ProviderBaseSurrogate
	{
		#region Private Fields

		ExcelDataProvider.ExcelDataProvider m_Provider;
		/// <summary>
		/// Pending table type, compared with and written to the provider as a unit with _TableName.
		/// </summary>
		TableType _TableType;
		String _TableName;

		#endregion Private Fields

		#region Static Constructor

		static ExcelDataProviderSurrogates()
		{
		    LtPropertySpecTypeDescriptionProvider.Register(typeof(ExcelDataProviderSurrogates));
		}

		#endregion Static Constructor

		#region Internal Constructors

		internal ExcelDataProviderSurrogates(ExcelDataProvider.ExcelDataProvider provider)
			: base(provider)
		{
			m_Provider = provider;
			m_Filename = m_Provider.Filename;
			_TableType = m_Provider.TableType;
			_TableName = m_Provider.TableName;
		}

		#endregion Internal Constructors

		#region Private Properties

		/// <summary>
		/// Works out to the same value as EnableIfChangesAllowed. With AllowChanges that is 1;
		/// without it, 2.
		/// </summary>
		private Int32 ShowTableName { get { return AllowChanges ? EnableIfChangesAllowed : 2; } }

		#endregion Private Properties

		#region Public Properties

		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes("TableType", Order = 103, Condition = "ShowTableName")]
		public TableType TableType
		{
			get { return _TableType; }
			set
			{
				if (_TableType == value) return;
				RaisePropertyChanging("TableType");
				_TableType = value;
				RaisePropertyChanged("TableType");
			}
		}

		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes("Tabelle", Order=104, Condition="ShowTableName")]
		public String TableName
		{
			get { return _TableName; }
			set
			{
				// An unchanged value returns first. Null or empty is then ignored, so a table name
				// can be replaced but never cleared.
				if (_TableName == value) return;
				if (String.IsNullOrEmpty(value)) return;
				RaisePropertyChanging("TableName");
				_TableName = value;
				RaisePropertyChanged("TableName");
			}
		}

		String m_Filename;
		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes("Dateiname", Order=50, Condition="ShowTableName")]
		[Editor(typeof(XLSFileEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
		public String Filename
		{
			get { return m_Filename; }
			set
			{
				if (value == m_Filename) return;
				RaisePropertyChanging("Filename");
				m_Filename = value;
				RaisePropertyChanged("Filename");
				// RaisePropertyChanged only raises HasModificationsChanged when PropertyChanged
				// has subscribers. This explicit call makes listeners hear of a new file either
				// way, and they may hear it twice.
				RaiseHasModificationsChanged();
			}
		}

		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes("UseColHeaders", Order=105)]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public Boolean UseHeaders
		{
			// Not staged: the grid always shows the provider's current header setting.
			get { return m_Provider.UseHeaders; }
		}

		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes("SkipRows", Order=106)]
		public Int32 SkipRows
		{
			get { return m_Provider.SkipRows; }
		}

		#endregion Public Properties

		#region Required Implementations

		/// <summary>
		/// Writes file name, table name and table type in that order, then raises ProviderUpdated.
		/// Nothing is written when no staged value differs.
		/// </summary>
		protected override bool InternalCommit()
		{
			if (!HasModifications()) return true;
			m_Provider.Filename = m_Filename;
			m_Provider.TableName = _TableName;
			m_Provider.TableType = _TableType;
			RaiseProviderUpdated();
			return true;
		}

		/// <summary>
		/// Returns true at the first staged value that differs, checking file name, then table
		/// name, then table type.
		/// </summary>
		protected override bool InternalHasModifications()
		{
			if (m_Provider?.Filename != m_Filename) return true;
			if (m_Provider?.TableName != _TableName) return true;
			if (m_Provider.TableType != _TableType) return true;
			return false;
		}
		#endregion Required Implementations
	}
	#region Nested Types

	class XLSFileEditor : CloudFileEditor
	{
	    public XLSFileEditor()
		    : base(Resources.ExcelDataProviderFileDialogFilter, Resources.ExcelDataProviderDefaultExtension)
	    {
	    }
	}

    #endregion Nested Types
}
