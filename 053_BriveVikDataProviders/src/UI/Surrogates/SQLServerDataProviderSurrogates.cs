/*
 * A property-grid surrogate for a SQL Server data provider that lets the connection, table, filter
 * and ordering settings be edited before they are applied. The constructor copies the provider's
 * current values into private fields, and the property setters change only those copies. Each
 * setter that really changes a value raises the changing and changed events and sets a shared
 * modified flag. InternalCommit then writes every copy back to the provider, clears the flag and
 * signals ProviderUpdated. Until then the provider keeps its old settings.
 */
using System;
using System.ComponentModel;
using BriveVik.Common;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Data.Common;
using BriveVik.Data.Providers.Properties;
using BriveVik.Data.Providers.SQLServerDataProvider;

namespace BriveVik.Data.Providers.UI.Surrogates;

[DefaultResourceClass("BriveVik.Data.Providers.Properties.Resources")]
internal class SQLServerDataProviderSurrogates : ProviderBaseSurrogate
{
    private SQLServerDataProvider.SQLServerDataProvider m_Provider;
    private string m_ServerName;
    private string m_DatabaseName;
    private bool m_UseWindowsAuthentication;
    private string m_UserName;
    private string m_UserPassword;
    private string m_OrderBy;
    private string m_FilterExpression;
    private string _TableName;
    private bool _modifiedSinceCommit;

    static SQLServerDataProviderSurrogates()
    {
        // Runs once per type, before the first instance, so the custom LTPropertyRes attributes
        // can be read when the grid builds its property list.
        LtPropertySpecTypeDescriptionProvider.Register(typeof(SQLServerDataProviderSurrogates));
    }

    internal SQLServerDataProviderSurrogates(SQLServerDataProvider.SQLServerDataProvider provider) : base(provider)
    {
        // The provider is kept for the commit. The values below are a snapshot, so later edits
        // made directly on the provider are not seen here.
        m_Provider = provider;
        m_ServerName = provider.ServerName;
        m_DatabaseName = provider.DatabaseName;
        m_UseWindowsAuthentication = provider.UseWindowsAuthentication;
        m_UserName = provider.UserName;
        m_UserPassword = provider.UserPassword;
        m_OrderBy = provider.OrderBy;
        m_FilterExpression = provider.FilterExpression;
        _TableName = provider.TableName;
    }

    [CategoryRes("Cat_Allgemein", 1)]
    [LTPropertyRes("Tabelle", Order = 103, Condition = "EnableIfChangesAllowed")]
    [RefreshProperties(RefreshProperties.All)]
    public string TableName
    {
        get
        {
            return _TableName;
        }
        set
        {
            // An empty or null table name is silently ignored rather than rejected. In contrast,
            // ServerName and DatabaseName throw on empty input.
            if(TableName == value)
            {
                return;
            }
            if(string.IsNullOrEmpty(value))
            {
                return;
            }
            RaisePropertyChanging(nameof(TableName));
            _TableName = value;
            SetModifiedSinceCommit(true);
            RaisePropertyChanged(nameof(TableName));
        }
    }

    [CategoryRes("Cat_Allgemein", 1)]
    [LTPropertyRes("Servername", Order = 104)]
    [RefreshProperties(RefreshProperties.All)]
    public string ServerName
    {
        get
        {
            return m_ServerName;
        }
        set
        {
            // The check for empty input runs before the equality check, so assigning null throws
            // even when the current value is already null.
            if(string.IsNullOrEmpty(value))
            {
                throw new ArgumentException();
            }
            if(ServerName == value)
            {
                return;
            }
            RaisePropertyChanging(nameof(ServerName));
            m_ServerName = value;
            SetModifiedSinceCommit(true);
            RaisePropertyChanged(nameof(ServerName));
        }
    }

    [CategoryRes("Cat_Allgemein", 1)]
    [LTPropertyRes("Datenbankname", Order = 105)]
    [RefreshProperties(RefreshProperties.All)]
    public string DatabaseName
    {
        get
        {
            return m_DatabaseName;
        }
        set
        {
            if(string.IsNullOrEmpty(value))
            {
                throw new ArgumentException();
            }
            if(DatabaseName == value)
            {
                return;
            }
            RaisePropertyChanging(nameof(DatabaseName));
            m_DatabaseName = value;
            SetModifiedSinceCommit(true);
            RaisePropertyChanged(nameof(DatabaseName));
        }
    }

    [CategoryRes("Cat_Allgemein", 1)]
    [LTPropertyRes("WindowsAuthentifizierung", Order = 106)]
    [TypeConverter(typeof(BoolDefaultTypeConverter))]
    [RefreshProperties(RefreshProperties.All)]
    public bool UseWindowsAuthentication
    {
        get
        {
            return m_UseWindowsAuthentication;
        }
        set
        {
            if(UseWindowsAuthentication == value)
            {
                return;
            }
            RaisePropertyChanging(nameof(UseWindowsAuthentication));
            m_UseWindowsAuthentication = value;
            SetModifiedSinceCommit(true);
            RaisePropertyChanged(nameof(UseWindowsAuthentication));
        }
    }

    /// <summary>
    /// The Condition refers to UserEnabled, so whether this row is active depends on
    /// UseWindowsAuthentication. RefreshProperties.All on that property makes the grid re-evaluate
    /// it.
    /// </summary>
    [CategoryRes("Cat_Allgemein", 1)]
    [LTPropertyRes("Benutzername", Order = 107, Condition = nameof(UserEnabled))]
    public string Username
    {
        get
        {
            return m_UserName;
        }
        set
        {
            if(Username == value)
            {
                return;
            }
            RaisePropertyChanging(nameof(Username));
            m_UserName = value;
            SetModifiedSinceCommit(true);
            RaisePropertyChanged(nameof(Username));
        }
    }

    [CategoryRes("Cat_Allgemein", 1)]
    [LTPropertyRes("Passwort", Order = 108, Condition = nameof(UserEnabled))]
    [PasswordPropertyText(true)]
    [TypeConverter(typeof(PasswordConverter))]
    public string UserPassword
    {
        get
        {
            return m_UserPassword;
        }
        set
        {
            if(UserPassword == value)
            {
                return;
            }
            RaisePropertyChanging(nameof(UserPassword));
            m_UserPassword = value;
            SetModifiedSinceCommit(true);
            RaisePropertyChanged(nameof(UserPassword));
        }
    }

    /// <summary>
    /// Only the two values 1 and 2 are possible: 1 when Windows authentication is off, 2 when it is
    /// on. The Condition on Username and UserPassword reads this value.
    /// </summary>
    private int UserEnabled
    {
        get
        {
            if(UseWindowsAuthentication == false)
            {
                return 1;
            }
            return 2;
        }
    }

    /// <summary>
    /// Built from the provider's committed DatabaseName, not from the pending m_DatabaseName, so it
    /// does not show uncommitted edits until InternalCommit has run.
    /// </summary>
    [CategoryRes("Cat_Allgemein", 1)]
    [LTPropertyRes("ConnectionString", Order = 50)]
    public string ConnectionString => m_Provider.GetCurrentConnectionString(m_Provider.DatabaseName);

    [CategoryRes("Cat_Allgemein", 1)]
    [LTPropertyRes("FilterExpression", Order = 110, Condition = nameof(ShowDebug))]
    public string FilterExpression
    {
        get
        {
            return m_FilterExpression;
        }
        set
        {
            if(FilterExpression == value)
            {
                return;
            }
            RaisePropertyChanging(nameof(FilterExpression));
            m_FilterExpression = value;
            SetModifiedSinceCommit(true);
            RaisePropertyChanged(nameof(FilterExpression));
        }
    }

    [CategoryRes("Cat_Allgemein", 1)]
    [LTPropertyRes("OrderByString", Order = 111, Condition = nameof(ShowDebug))]
    public string OrderByString
    {
        get
        {
            return m_OrderBy;
        }
        set
        {
            if(OrderByString == value)
            {
                return;
            }
            RaisePropertyChanging(nameof(OrderByString));
            m_OrderBy = value;
            // Like the other setters, this one marks the surrogate as modified, so an order change
            // alone is committed.
            SetModifiedSinceCommit(true);
            RaisePropertyChanged(nameof(OrderByString));
        }
    }

    /// <summary>
    /// Reads the global setting on every access, so FilterExpression and OrderByString follow the
    /// current value of GlobalConfig.DebugFeatures.
    /// </summary>
    private int ShowDebug => GlobalConfig.DebugFeatures ? 1 : 0;

    protected override bool InternalCommit()
    {
        // With nothing pending, the commit succeeds without touching the provider and without
        // raising ProviderUpdated.
        if(HasModifications() == false)
        {
            return true;
        }
        m_Provider.ServerName = m_ServerName;
        m_Provider.DatabaseName = m_DatabaseName;
        m_Provider.UseWindowsAuthentication = m_UseWindowsAuthentication;
        m_Provider.UserName = m_UserName;
        m_Provider.UserPassword = m_UserPassword;
        // SQL is reset only when the ordering or filter actually differs. For example, a commit
        // that changes only ServerName leaves SQL unchanged, while a commit that changes OrderBy
        // from empty to a column name sets it to null.
        if(m_Provider.OrderBy != m_OrderBy)
        {
            m_Provider.OrderBy = m_OrderBy;
            m_Provider.SQL = null;
        }
        if(m_Provider.FilterExpression != m_FilterExpression)
        {
            m_Provider.FilterExpression = m_FilterExpression;
            m_Provider.SQL = null;
        }
        m_Provider.TableName = _TableName;
        // The flag is cleared before ProviderUpdated is raised, so handlers of that event already
        // see no pending modifications.
        SetModifiedSinceCommit(false);
        RaiseProviderUpdated();
        return true;
    }

    protected override bool InternalHasModifications()
    {
        return _modifiedSinceCommit;
    }

    /// <summary>
    /// The flag only moves between two states. HasModificationsChanged is raised only when it turns
    /// true; clearing it after a commit raises nothing.
    /// </summary>
    private void SetModifiedSinceCommit(bool value)
    {
        if(_modifiedSinceCommit == value)
        {
            return;
        }
        _modifiedSinceCommit = value;
        if(value == true)
        {
            RaiseHasModificationsChanged();
        }
    }
}
