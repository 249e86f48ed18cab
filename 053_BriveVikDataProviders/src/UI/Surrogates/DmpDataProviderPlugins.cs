/*
 * Stages a file name change for a DMP data provider in the property grid, while the table name is
 * read straight from the provider. The constructor copies the provider's file name, the Filename
 * setter changes only that copy, and InternalCommit writes it back and raises ProviderUpdated.
 * DMPFileEditor gives the file picker the DMP filter and extension from resources.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Providers.Common;
using BriveVik.Data.Providers.DMPDataProvider;
using BriveVik.Data.Providers.Properties;

namespace BriveVik.Data.Providers.UI.Surrogates
{
	[DefaultResourceClass("BriveVik.Data.Providers.Properties.Resources")]
	class DmpDataProviderSurrogates : ProviderBaseSurrogate
	{
		#region Private Fields

		DMPDataProvider.DMPDataProvider m_Provider;

		#endregion Private Fields

		#region Static Constructor

		static DmpDataProviderSurrogates()
		{
		    LtPropertySpecTypeDescriptionProvider.Register(typeof(DmpDataProviderSurrogates));
		}

		#endregion Static Constructor

		#region Internal Constructors

		internal DmpDataProviderSurrogates(DMPDataProvider.DMPDataProvider provider)
			: base(provider)
		{
			m_Provider = provider;
			// Starting from the provider's value means HasModifications is false until the user
			// picks another file.
			m_Filename = m_Provider.Filename;
		}

		#endregion Internal Constructors




		#region Public Properties

		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes("Tabelle", Order=102)]
		public String TableName
		{
			// Read-only, and always the provider's current table name.
			get { return m_Provider.TableName; }
		}

		String m_Filename;
		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes("Dateiname", Order = 50, Condition = "EnableIfChangesAllowed")]
		[Editor(typeof(DMPFileEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
		public String Filename
		{
			get { return m_Filename; }
			set
			{
				// An equal value raises no events.
				if (value == m_Filename) return;
				RaisePropertyChanging("Filename");
				m_Filename = value;
				RaisePropertyChanged("Filename");
			}
		}

		#endregion Public Properties

		#region Required Implementations

		/// <summary>
		/// Skips everything, including ProviderUpdated, when the file name is unchanged. The result
		/// is always true.
		/// </summary>
		protected override bool InternalCommit()
		{
			if (!HasModifications()) return true;
			m_Provider.Filename = m_Filename;
			RaiseProviderUpdated();
			return true;
		}

		/// <summary>
		/// The file name is the only staged value, so it is the only thing compared.
		/// </summary>
		protected override bool InternalHasModifications()
		{
			if (m_Provider?.Filename != m_Filename) return true;
			return false;
		}
		#endregion Required Implementations
	}
	#region Nested Types

	/// <summary>
	/// Gets its filter and extension from the DMP resource entries.
	/// </summary>
	class DMPFileEditor : CloudFileEditor
	{
	    public DMPFileEditor()
		    : base(Resources.DMPDataProviderFilter, Resources.DMPDataProviderDefaultExtension)
	    {
	    }
	}

    #endregion Nested Types
}
