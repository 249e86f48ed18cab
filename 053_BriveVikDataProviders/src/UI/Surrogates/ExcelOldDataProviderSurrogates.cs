/*
 * Edits an older Excel data provider through the property grid, with mixed write behavior. The
 * file name is staged in a field and written only on commit. The table name setter writes to the
 * provider at once, so it never counts as a modification and needs no commit. Header use and
 * skipped rows are read-only views of the provider, and the Excel file picker XLSFileEditor is
 * reused for the file name.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Data.Providers.Common;
using BriveVik.Data.Providers.ExcelDataProvider_old;
using BriveVik.Data.Providers.Properties;

namespace BriveVik.Data.Providers.UI.Surrogates
{
	[DefaultResourceClass("BriveVik.Data.Providers.Properties.Resources")]
	class ExcelOldDataProviderSurrogates : ProviderBaseSurrogate
	{
		#region Private Fields

		/// <summary>
		/// The provider comes from the ExcelDataProvider_old namespace, not the current Excel
		/// provider.
		/// </summary>
		ExcelDataProvider_old.ExcelDataProvider m_Provider;

		#endregion Private Fields

		#region Static Constructor

		static ExcelOldDataProviderSurrogates()
		{
		    LtPropertySpecTypeDescriptionProvider.Register(typeof(ExcelOldDataProviderSurrogates));
		}

		#endregion Static Constructor

		#region Internal Constructors

		internal ExcelOldDataProviderSurrogates(ExcelDataProvider_old.ExcelDataProvider provider)
			: base(provider)
		{
			m_Provider = provider;
			m_Filename = m_Provider.Filename;
		}

		#endregion Internal Constructors	

        #region Private Properties

        /// <summary>
        /// With AllowChanges it resolves through EnableIfChangesAllowed to 1; otherwise it is 2.
        /// </summary>
        private Int32 ShowTableName { get { return AllowChanges ? EnableIfChangesAllowed : 2; } }

        #endregion Private Properties

        #region Public Properties

        [CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes("Tabelle", Order=103, Condition="ShowTableName")]
		public String TableName
		{
			// Reads and writes go straight to the provider, so a change shows immediately and
			// Commit has nothing to write for it.
			get { return m_Provider.TableName; }
			set
			{
				if (TableName == value) return;
				// Null or empty names are dropped silently and raise no events.
				if (String.IsNullOrEmpty(value)) return;
				RaisePropertyChanging("TableName");
				m_Provider.TableName = value;
				RaisePropertyChanged("TableName");
			}
		}

		/// <summary>
		/// The only staged value. InternalCommit and InternalHasModifications handle nothing else.
		/// </summary>
		String m_Filename;
		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes("Dateiname", Order = 50, Condition = "ShowTableName")]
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
				// Raised explicitly because RaisePropertyChanged skips it when PropertyChanged has
				// no subscribers.
				RaiseHasModificationsChanged();
			}
		}

		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes("UseColHeaders", Order=104)]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public Boolean UseHeaders
		{
			get { return m_Provider.UseHeaders; }
		}

		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes("SkipRows", Order=105)]
		public Int32 SkipRows
		{
			get { return m_Provider.SkipRows; }
		}

		#endregion Public Properties

		#region Required Implementations

		/// <summary>
		/// Writes the pending file name and raises ProviderUpdated only when it differs from the
		/// provider's.
		/// </summary>
		protected override bool InternalCommit()
		{
			if (!HasModifications()) return true;
			m_Provider.Filename = m_Filename;
			RaiseProviderUpdated();
			return true;
		}

		protected override bool InternalHasModifications()
		{
			if (m_Provider?.Filename != m_Filename) return true;
			return false;
		}
		#endregion Required Implementations
	}
}
