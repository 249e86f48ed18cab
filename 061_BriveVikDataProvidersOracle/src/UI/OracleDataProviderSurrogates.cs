/*
 * Holds an editable copy of an OracleDataProvider's connection and query settings for a property
 * grid. The constructor snapshots the provider's values into fields, and each setter changes only
 * its field and raises a property change when the value differs. InternalCommit copies the fields
 * back to the provider, clears the provider's SQL when the sort or filter text changed, and resets
 * the modified flag that the RaiseHasModificationsChanged override sets. The static constructor
 * registers the type with LtPropertySpecTypeDescriptionProvider.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Providers.UI.Surrogates;
using BriveVik.Common;
using BriveVik.Drawing;
using System.Windows.Forms;
using BriveVik.Data.Common;

namespace BriveVik.Data.Providers.Oracle.UI
{
	[DefaultResourceClass("BriveVik.Data.Providers.Oracle.Resources")]
	class OracleDataProviderSurrogates : ProviderBaseSurrogate
	{
		#region Cached fields...
		/// <summary>
		/// Target of InternalCommit and live source of ConnectionString.
		/// </summary>
		OracleDataProvider m_Provider = null;

		string m_NamedInstance = null;
		string m_ServerName = null;
		string m_SID = null;
		bool m_bUseOSAuthentication = false;
		string m_UserName = null;
		string m_UserPassword = null;
		int m_Port = 0;
		OracleDataProvider.Protocols m_protocol;

		private string m_OrderBy;
		private string m_FilterExpression;
		private string _TableName;

		#endregion

		#region TypeRegistrations..

		static OracleDataProviderSurrogates()
		{
			// Runs once, before the first instance is created, so the registration is in place
			// whenever a surrogate exists.
			LtPropertySpecTypeDescriptionProvider.Register(typeof(OracleDataProviderSurrogates));
		}

		#endregion // TypeRegistrations..

		#region Constructors..

		/// <summary>
		/// Edits touch only these copies, so a surrogate that is never committed leaves the
		/// provider unchanged.
		/// </summary>
		internal OracleDataProviderSurrogates(OracleDataProvider provider) : base(provider)
		{
			this.m_Provider = provider;
			this.m_NamedInstance = provider.NamedInstance;
			this.m_ServerName = provider.ServerName;
			this.m_SID = provider.SID;
			this.m_Port = provider.Port;
			this.m_bUseOSAuthentication = provider.UseOSAuthentication;
			this.m_UserName = provider.UserName;
			this.m_UserPassword = provider.UserPassword;
			this.m_protocol = provider.Protocol;
			this.m_OrderBy = provider.OrderBy;
			this.m_FilterExpression = provider.FilterExpression;
			this._TableName = provider.TableName;
		}
		#endregion // Constructors..

		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes(nameof(Resources.Tabelle), Order = 102)]
		public string TableName
		{
			get { return this._TableName; }
			set
			{
				// Equal values return early, so re-entering the same value raises no change event;
				// the same pattern repeats in the setters below.
				if (this._TableName == value) { return; }
				this._TableName = value;
				RaisePropertyChanged(nameof(TableName));
			}
		}

		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes(nameof(Resources.BenannteInstanz), Order = 103)]
		public string NamedInstance
		{
			get { return this.m_NamedInstance; }
			set
			{
				if (this.NamedInstance == value) { return; }
				this.m_NamedInstance = value;
				RaisePropertyChanged(nameof(NamedInstance));
			}
		}

		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes(nameof(Resources.Servername), Order = 104)]
		public string ServerName
		{
			get { return this.m_ServerName; }
			set
			{
				// Null or empty is rejected before the comparison, so the setter cannot clear the
				// name, though the constructor may still have copied a null from the provider.
				if (string.IsNullOrEmpty(value)) { throw new ArgumentException(); }
				if (this.ServerName == value) { return; }
				this.m_ServerName = value;
				RaisePropertyChanged(nameof(ServerName));
			}
		}

		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes(nameof(Resources.SID), Order = 105)]
		public string SID
		{
			get { return this.m_SID; }
			set
			{
				// Same rule as ServerName: null or empty throws ArgumentException.
				if (string.IsNullOrEmpty(value)) { throw new ArgumentException(); }
				if (this.SID == value) { return; }
				this.m_SID = value;
				RaisePropertyChanged(nameof(SID));
			}
		}

		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes(nameof(Resources.Port), Order = 106)]
		public int Port
		{
			get { return this.m_Port; }
			set
			{
				// No range check, so any int, including 0 or a negative value, is stored and later
				// committed.
				if (this.Port == value) { return; }
				this.m_Port = value;
				RaisePropertyChanged(nameof(Port));
			}
		}

		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes(nameof(Resources.Protokoll), Order = 107)]
		public OracleDataProvider.Protocols Protocol
		{
			get { return this.m_protocol; }
			set
			{
				if (this.Protocol == value) { return; }
				this.m_protocol = value;
				RaisePropertyChanged(nameof(Protocol));
			}
		}

		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes(nameof(Resources.SystemAuthentifizierungNutzen), Order = 108)]
		public bool UseOSAuthentication
		{
			get { return this.m_bUseOSAuthentication; }
			set
			{
				if (this.UseOSAuthentication == value) { return; }
				this.m_bUseOSAuthentication = value;
				RaisePropertyChanged(nameof(UseOSAuthentication));
			}
		}

		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes(nameof(Resources.Benutzername), Order = 109)]
		public string Username
		{
			get { return this.m_UserName; }
			set
			{
				if (this.Username == value) { return; }
				this.m_UserName = value;
				RaisePropertyChanged(nameof(Username));
			}
		}

		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes(nameof(Resources.Passwort), Order = 110)]
		[System.ComponentModel.PasswordPropertyText()]
		[TypeConverter(typeof(BriveVik.Common.TypeConverter.PasswordConverter))]
		public string UserPassword
		{
			get { return this.m_UserPassword; }
			set
			{
				if (this.UserPassword == value) { return; }
				this.m_UserPassword = value;
				RaisePropertyChanged(nameof(UserPassword));
			}
		}

		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes(nameof(Resources.ConnectionString), Order = 51)]
		public string ConnectionString
		{
			get { return this.m_Provider.CurrentConnectionString; }
		}

		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes("FilterExpression", Order = 111, Condition = nameof(ShowDebug))]
		public string FilterExpression
		{
			get { return m_FilterExpression; }
			set
			{
				if (this.FilterExpression == value) { return; }
				this.m_FilterExpression = value;
				RaisePropertyChanged(nameof(FilterExpression));
			}
		}


		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes("OrderByString", Order = 112, Condition = nameof(ShowDebug))]
		public string OrderByString
		{
			get { return m_OrderBy; }
			set
			{
				if (this.OrderByString == value) { return; }
				this.m_OrderBy = value;
				RaisePropertyChanged(nameof(OrderByString));
			}
		}

		private int ShowDebug
		{
			get { return GlobalConfig.DebugFeatures ? 1 : 0; }
		}
		#region Base Overrides..
		protected override bool InternalCommit()
		{
			// Connection settings are written unconditionally, whether or not they changed.
			this.m_Provider.NamedInstance = m_NamedInstance;
			this.m_Provider.SID = m_SID;
			this.m_Provider.ServerName = m_ServerName;
			this.m_Provider.Port = m_Port;
			this.m_Provider.Protocol = m_protocol;
			this.m_Provider.UseOSAuthentication = m_bUseOSAuthentication;
			this.m_Provider.UserName = m_UserName;
			this.m_Provider.UserPassword = m_UserPassword;

			// The SQL is cleared only on a real change, e.g. OrderBy "NAME" to "NAME DESC" sets
			// SQL to null, while committing "NAME" again keeps the existing SQL.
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
			this.m_Provider.TableName = this._TableName;
			// Cleared before the base notification, so a listener asking InternalHasModifications
			// during it already gets false.
			this._modifiedSinceCommit = false;
			base.RaiseHasModificationsChanged();
			return true;
		}

		/// <summary>
		/// Set by RaiseHasModificationsChanged and cleared when InternalCommit writes the values
		/// back.
		/// </summary>
		private bool _modifiedSinceCommit = false;
		/// <summary>
		/// Reports the flag only, so a value edited and then set back to its original still counts
		/// as modified until the next commit.
		/// </summary>
		protected override bool InternalHasModifications()
		{
			return _modifiedSinceCommit;
		}

		/// <summary>
		/// Every modification notice marks the surrogate dirty before the base class is told.
		/// </summary>
		protected override void RaiseHasModificationsChanged()
		{
			this._modifiedSinceCommit = true;
			base.RaiseHasModificationsChanged();
		}
		#endregion // Base Overrides..
	}
}
