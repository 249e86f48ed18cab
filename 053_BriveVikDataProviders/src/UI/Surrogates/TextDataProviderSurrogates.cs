/*
 * A property-grid surrogate for a text-file data provider in which only the table name, the
 * encoding and the file name can be edited. The other properties read straight from the provider
 * and have no setters. Edits are buffered in fields that the constructor fills from the provider.
 * Pending changes are detected by comparing those fields with the provider, not by a flag.
 * InternalCommit copies the fields back and raises ProviderUpdated.
 */
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Data.Common;
using BriveVik.Data.Providers.Properties;
using BriveVik.Data.Providers.TextDataProvider;
using BriveVik.Drawing.Design;

namespace BriveVik.Data.Providers.UI.Surrogates;

[DefaultResourceClass("BriveVik.Data.Providers.Properties.Resources")]
internal class TextDataProviderSurrogates : ProviderBaseSurrogate
{
    private TextDataProvider.TextDataProvider m_Provider;
    private string _TableName;
    private Encoding m_encoding;
    private string m_Filename;

    static TextDataProviderSurrogates()
    {
        LtPropertySpecTypeDescriptionProvider.Register(typeof(TextDataProviderSurrogates));
    }

    internal TextDataProviderSurrogates(TextDataProvider.TextDataProvider provider) : base(provider)
    {
        m_Provider = provider;
        m_Filename = m_Provider.Filename;
        m_encoding = m_Provider.Encoding;
        _TableName = m_Provider.TableName;
    }

    [CategoryRes("Cat_Allgemein", 1)]
    [LTPropertyRes("Tabelle", Order = 103)]
    public string TableName
    {
        get
        {
            return _TableName;
        }
        set
        {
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
            RaisePropertyChanged(nameof(TableName));
        }
    }

    /// <summary>
    /// Under the component-model ShouldSerialize naming convention, the value counts as non-default
    /// while it differs from the provider's committed table name.
    /// </summary>
    private bool ShouldSerializeTableName()
    {
        // Unlike the SQL Server surrogate, this class keeps no modified flag.
        // InternalHasModifications compares this field and the others with the provider directly.
        return _TableName != m_Provider.TableName;
    }

    [CategoryRes("Cat_Allgemein", 1)]
    [LTPropertyRes("UseColHeaders", Order = 104)]
    [TypeConverter(typeof(BoolDefaultTypeConverter))]
    public bool AutoDetectColumnHeaders => m_Provider.AutoDetectColumnHeaders;

    [CategoryRes("Cat_Allgemein", 1)]
    [LTPropertyRes("SkipRows", Order = 105)]
    public int SkipRows => m_Provider.SkipRowCount;

    [CategoryRes("Cat_Allgemein", 1)]
    [LTPropertyRes("Trennzeichen", Order = 106)]
    public string Trennzeichen
    {
        get
        {
            // A tab is shown as the localized text from Resources.Tabulator, since the raw
            // character would not be visible in the grid. Any other separator is shown as the
            // character itself.
            char c = m_Provider.SeperatorChar;
            if(c == '\t')
            {
                return Resources.Tabulator;
            }
            return m_Provider.SeperatorChar.ToString();
        }
    }

    [CategoryRes("Cat_Allgemein", 1)]
    [LTPropertyRes("Textbegrenzungszeichen", Order = 107)]
    public char Textbegrenzungszeichen => m_Provider.TextDelimiterChar;

    [CategoryRes("Cat_Allgemein", 1)]
    [LTPropertyRes("Zeichensatz", Order = 108)]
    [TypeConverter(typeof(EncodingConverter))]
    public Encoding Zeichensatz
    {
        get
        {
            return m_encoding;
        }
        set
        {
            if(Zeichensatz == value)
            {
                return;
            }
            RaisePropertyChanging(nameof(Zeichensatz));
            m_encoding = value;
            RaisePropertyChanged("Zeichensatz");
        }
    }

    private bool ShouldSerializeZeichensatz()
    {
        return m_encoding != m_Provider.Encoding;
    }

    [CategoryRes("Cat_Allgemein", 1)]
    [LTPropertyRes("Zahlenformat", Order = 109)]
    public string Zahlenformat
    {
        get
        {
            // Shows the culture's display name. When the provider has no CultureInfo the grid
            // shows nothing.
            if(m_Provider.CultureInfo != null)
            {
                return m_Provider.CultureInfo.DisplayName;
            }
            return null;
        }
    }

    [CategoryRes("Cat_Allgemein", 1)]
    [LTPropertyRes("Dateiname", Order = 50)]
    [Editor(typeof(TextFileEditor), typeof(LTTypeEditor))]
    public string Filename
    {
        get
        {
            return m_Filename;
        }
        set
        {
            if(value == m_Filename)
            {
                return;
            }
            // A false result from RaisePropertyChanging cancels the assignment, so the old file
            // name stays and no changed event follows.
            if(RaisePropertyChanging(nameof(Filename)) == false)
            {
                return;
            }
            m_Filename = value;
            RaisePropertyChanged(nameof(Filename));
        }
    }

    private bool ShouldSerializeFilename()
    {
        return m_Filename != m_Provider.Filename;
    }

    protected override bool InternalCommit()
    {
        if(HasModifications() == false)
        {
            return true;
        }
        m_Provider.Filename = m_Filename;
        m_Provider.Encoding = m_encoding;
        m_Provider.TableName = _TableName;
        RaiseProviderUpdated();
        // The file name is read back after the provider is updated, so any value the provider
        // stores differently replaces the edited one. Without this, InternalHasModifications would
        // keep reporting a pending change.
        m_Filename = m_Provider.Filename;
        return true;
    }

    protected override bool InternalHasModifications()
    {
        if(m_Provider?.Filename != m_Filename)
        {
            return true;
        }
        if(m_Provider?.Encoding != m_encoding)
        {
            return true;
        }
        if(m_Provider?.TableName != _TableName)
        {
            return true;
        }

        return false;
    }
}

/// <summary>
/// Used through the Editor attribute on Filename. It passes the text-provider file dialog filter
/// and default extension from the resources to the base editor.
/// </summary>
internal class TextFileEditor : CloudFileEditor
{
    public TextFileEditor() : base(Resources.TextDataProviderFileDialogFilter, Resources.TextDataProviderDefaultExtension)
    {
    }
}
