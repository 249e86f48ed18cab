/*
 * Wraps an ODataProvider for editing in a property grid. The constructor copies table name, URL,
 * filter and credentials into private fields, the properties edit only those copies, and
 * InternalCommit writes them all back to the provider. Edits mark the surrogate as modified
 * through RaiseHasModificationsChanged, and each ShouldSerialize method compares its field with
 * the provider's current value. Until InternalCommit runs, the provider itself is untouched, so
 * discarding the surrogate drops every edit.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Data;
using BriveVik.Data.Providers;
using BriveVik.Data.Providers.UI.Surrogates;
using BriveVik.Data.Providers.OData.Properties;
using BriveVik.Data.Providers.OData;

namespace BriveVik.Data.Providers.OData.UI
{
	[DefaultResourceClass("BriveVik.Data.Providers.OData.Properties.Resources")]
	class ODataProviderSurrogates : ProviderBaseSurrogate
	{
		#region ctor()

		/// <summary>
		/// Runs once, before the first instance is created, and registers this type with
		/// LtPropertySpecTypeDescriptionProvider.
		/// </summary>
		static ODataProviderSurrogates()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(ODataProviderSurrogates));
		}

		internal ODataProviderSurrogates(ODataProvider provider)
			: base(provider)
		{
			m_Provider = provider;
			m_Url = m_Provider.Url;
			m_Filter = m_Provider.FilterExpression;
			_TableName = m_Provider.TableName;

			m_UseWindowsAuthentication = m_Provider.UseWindowsAuthentication;
            m_Username = m_Provider.Username;
            m_Password = m_Provider.Password;
		}
		#endregion

		#region public Properties

		[CategoryRes(nameof(Resources.Cat_Allgemein), 1)]
		[LTPropertyRes(nameof(Resources.Tabelle), Order = 103)]
		public string TableName
		{
			get { return _TableName; }
			set
			{
				// Skipping equal values keeps a no-op assignment from marking the surrogate
				// modified.
				if (value == _TableName) return;
				_TableName = value;
				RaiseHasModificationsChanged();
			}
		}

		[CategoryRes(nameof(Resources.Cat_Allgemein), 1)]
		[LTPropertyRes(nameof(Resources.Url), Order = 50)]
		public string Url
		{
			get { return m_Url; }
			set
			{
				if (value == m_Url) return;
				// Constructing the Uri validates the text: a relative or malformed address throws
				// before m_Url changes, so the old value stays in place.
				var uri = new Uri(value, UriKind.Absolute);
				m_Url = value;
				RaiseHasModificationsChanged();
			}
		}
		/// <summary>
		/// Private ShouldSerialize methods are found by name through the component model; each
		/// reports whether the edited value differs from the provider's current one.
		/// </summary>
		private bool ShouldSerializeUrl() { return m_Url != m_Provider.Url; }

		[CategoryRes(nameof(Resources.Cat_Allgemein), 1)]
		[LTPropertyRes(nameof(Resources.Filter), Order = 109)]
		public string Filter
		{
			get { return m_Filter; }
			set
			{
				if (value == m_Filter) return;
				m_Filter = value;
				RaiseHasModificationsChanged();
			}
		}

		private bool ShouldSerializeFilter() { return m_Filter != m_Provider.FilterExpression; }

		[CategoryRes(nameof(Resources.Cat_Allgemein), 1)]
		[LTPropertyRes(nameof(Resources.WindowsAuthenfication), Order = 110)]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public bool UseWindowsAuthentification
		{
			get { return m_UseWindowsAuthentication; }
			set { if (value != m_UseWindowsAuthentication) { m_UseWindowsAuthentication = value; RaiseHasModificationsChanged(); } }
		}
		private bool ShouldSerializeUseWindowsAuthentification() { return m_UseWindowsAuthentication != m_Provider.UseWindowsAuthentication; }

        /// <summary>
        /// Returns 0 with Windows authentication and 2 otherwise; Username and Password both use it
        /// as their display condition.
        /// </summary>
        private int ShowUsername() { return (UseWindowsAuthentification ? 0 : 2); }
		[CategoryRes(nameof(Resources.Cat_Allgemein), 1)]
		[LTPropertyRes(nameof(Resources.Username), Order = 111, Condition = nameof(ShowUsername))]
		public string Username
		{
			get { return m_Username; }
            set { if (m_Username != value) { m_Username = value; RaiseHasModificationsChanged(); } }
		}
		private bool ShouldSerializeUsername() { return m_Username != m_Provider.Username; }

		[CategoryRes(nameof(Resources.Cat_Allgemein), 1)]
		[LTPropertyRes(nameof(Resources.Password), Order = 112, Condition = nameof(ShowUsername))]
        [PasswordPropertyText()]
        [TypeConverter(typeof(PasswordConverter))]
		public string Password
		{
			get { return m_Password; }
			set { if (m_Password != value) { m_Password = value; RaiseHasModificationsChanged(); } }
		}
		private bool ShouldSerializePassword() { return m_Password != m_Provider.Password; }

		#endregion

		#region IProviderSurrogate Members

		/// <summary>
		/// Copies every field back to the provider before clearing the flag and calling the base
		/// commit, whose result is returned.
		/// </summary>
		protected override bool InternalCommit()
		{
			m_Provider.TableName = _TableName;
			m_Provider.Url = m_Url;
			m_Provider.FilterExpression = m_Filter;
            m_Provider.UseWindowsAuthentication = m_UseWindowsAuthentication;
            m_Provider.Username = m_Username;
            m_Provider.Password = m_Password;
			_Changed = false;
			return base.InternalCommit();
		}

		protected override bool InternalHasModifications()
		{
			// True if the base reports changes, or if any property here was set to a new value
			// since the last commit.
			return base.InternalHasModifications() || _Changed;
		}

		/// <summary>
		/// The flag is set here and cleared only by InternalCommit, so even a value edited back to
		/// the original still counts as a modification.
		/// </summary>
		protected override void RaiseHasModificationsChanged()
		{
			_Changed = true;
			base.RaiseHasModificationsChanged();
		}

		#endregion

		#region fields

		private ODataProvider m_Provider;

		string _TableName;

		private string m_Url;
		private string m_Filter;
		private bool m_UseWindowsAuthentication;
		private string m_Username;
		private string m_Password;

		/// <summary>
		/// Starts false, so a fresh surrogate reports only the base class's modifications.
		/// </summary>
		bool _Changed;
		#endregion
	}
}
