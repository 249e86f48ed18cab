/*
 * Turns delimited text from a reader supplied by a subclass into DataTables and data readers.
 * Every read goes through the private CreateReader(int), which works in three steps. It first
 * fills in the separator by sampling the text if none is set. It then opens a fresh stream from
 * GetStream and skips the leading rows, and finally wraps that stream in a CsvReader. Schema and
 * Preview build the column layout from a preview reader, and ReadTable copies rows from a reader
 * into a clone of that layout. GetStream is called once per detection and once per read, so it
 * must hand back a new reader positioned at the start of the text each time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.ComponentModel;
using BriveVik.Common;
using System.Globalization;
using System.Xml.Serialization;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.ComponentModel;
using System.Xml;
using BriveVik.Common.Xml;
using BriveVik.Common.Graphics;
using LumenWorks.Framework.IO.Csv;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Winforms;
using BriveVik.Drawing;

namespace BriveVik.Data.Providers.BaseTextDataProvider
{
  public abstract class BaseTextDataProvider : LTComponent, IDataProviderUI, IDataProviderDumpEmptyRows
  {
    /// <summary>
    /// Passed as MaxRows to the reader built by CreatePreviewReader, while CreateReader passes -1
    /// instead.
    /// </summary>
    public const int MaxPreviewRows = 60;

    private CultureInfo m_CultureInfo = CultureInfo.CurrentCulture;

    protected bool m_AutoDetectColumnHeaders = true;
    protected char m_TextDelimiterChar = '"';
    /// <summary>
    /// Left at '\0' this means no separator is chosen yet, and AutoDetectSeperatorChar fills it in
    /// on the next read.
    /// </summary>
    protected char m_SeperatorChar;
    /// <summary>
    /// Lines dropped from the raw text before parsing starts, so they come before any header line.
    /// </summary>
    protected int m_SkipRowCount;
    protected bool m_AutoDetectDataTypes = true;

    protected string m_TableName = null;

    protected BaseTextDataProvider()
    {
      // New instances default to true, but ReadXml falls back to false when the attribute is
      // absent.
      DumpEmptyRows = true;
    }

    public abstract string Title { get; }

    public abstract string TableTitle { get; }

    public abstract string Description { get; }

    public CultureInfo CultureInfo
    {
      get { return m_CultureInfo; }
      // Like the other setters, this raises SettingsChanged only when the value differs.
      // CultureInfo has no == operator, so a different instance of the same culture still counts
      // as a change.
      set
      {
        var tmpCulture = m_CultureInfo;
        m_CultureInfo = value;
        if (m_CultureInfo != tmpCulture) RaiseSettingsChanged();
      }
    }

    public bool AutoDetectColumnHeaders
    {
      get { return m_AutoDetectColumnHeaders; }
      set
      {
        var tmp = m_AutoDetectColumnHeaders;
        m_AutoDetectColumnHeaders = value;
        if (m_AutoDetectColumnHeaders != tmp) RaiseSettingsChanged();
      }
    }
    public char SeperatorChar
    {
      get { return m_SeperatorChar; }
      set
      {
        var tmp = m_SeperatorChar;
        m_SeperatorChar = value;
        if (m_SeperatorChar != tmp) RaiseSettingsChanged();
      }
    }
    public int SkipRowCount
    {
      get { return m_SkipRowCount; }
      set
      {
        var tmp = m_SkipRowCount;
        m_SkipRowCount = value;
        if (m_SkipRowCount != tmp) RaiseSettingsChanged();
      }
    }
    public char TextDelimiterChar
    {
      get { return m_TextDelimiterChar; }
      set
      {
        var tmp = m_TextDelimiterChar;
        m_TextDelimiterChar = value;
        if (m_TextDelimiterChar != tmp) RaiseSettingsChanged();
      }
    }

    public bool AutoDetectDataTypes
    {
      get { return m_AutoDetectDataTypes; }
      set
      {
        var tmp = m_AutoDetectDataTypes;
        m_AutoDetectDataTypes = value;
        if (m_AutoDetectDataTypes != tmp) RaiseSettingsChanged();
      }
    }

    /// <summary>
    /// Only opens and closes the stream. Any exception from GetStream propagates, which is what
    /// CanRetrieveData relies on.
    /// </summary>
    public void TryRetrieveData()
    {
      var rdr = GetStream();
      rdr.Close();
    }

    public bool CanRetrieveData
    {
      get
      {
        // Every exception is swallowed and turned into false.
        try
        {
          TryRetrieveData();
          return true;
        }
        catch
        {
        }
        return false;
      }
    }

    public string TableName
    {
      get { return m_TableName; }
      set
      {
        var tmpTableName = m_TableName;
        m_TableName = value;
        if (m_TableName != tmpTableName) RaiseSettingsChanged();
      }
    }




    /// <summary>
    /// Data types are detected only when both the stored flag and autoDetect are true, so Preview
    /// passing false always gets untyped columns. The cast requires CreatePreviewReader to return a
    /// CsvReader, which the private CreateReader does.
    /// </summary>
    protected virtual DataTable InternalCreateSchema(bool autoDetect)
    {
      using (var rdr = (CsvReader)CreatePreviewReader())
      {
        DataTable result = TextDataReader.CreateDataTableFromSchema(rdr, this.TableName, m_AutoDetectDataTypes && autoDetect, m_CultureInfo);
        return result;
      }
    }
    /// <summary>
    /// A null schema yields null. Otherwise rows go into a clone, so the schema table passed in is
    /// never filled, and the reader is closed even if reading throws.
    /// </summary>
    protected DataTable ReadTable(DataTable schema, IDataReader rdr)
    {
      DataTable result = schema;
      if (result == null)
      {
        return null;
      }
      result = result.Clone();

      try
      {
      while (rdr.Read())
      {
        DataRow row = result.NewRow();
        int columnIndex = -1;
        foreach (DataColumn col in result.Columns)
        {
          // Values are matched by ordinal, so the reader's field order must match the schema's
          // column order. A value that cannot be read or stored is skipped, leaving that cell at
          // the column's default.
          columnIndex = col.Ordinal;
          try
          {
            row[columnIndex] = rdr.GetValue(columnIndex);
          }
          catch
          {
          }
        }
        result.Rows.Add(row);
      }
      }
      finally
      {
        rdr.Close();
      }
      return result;
    }
    /// <summary>
    /// Re-opens and re-reads the source on every access; nothing is cached.
    /// </summary>
    public DataTable Schema { get { return InternalCreateSchema(true); } }
    public DataTable Preview
    {
      get
      {
        DataTable schemaTbl = InternalCreateSchema(false);
        // Untyped schema plus the preview reader, so the rows are limited by MaxPreviewRows.
        return ReadTable(schemaTbl, CreatePreviewReader());
      }
    }
    public DataTable Table
    {
      get
      {
        DataTable tbl = InternalCreateSchema(true);
        // Uses detected types and CreateReader(), which passes -1 as the row limit instead of
        // MaxPreviewRows.
        return ReadTable(tbl, CreateReader());
      }
    }

    public bool Prepare()
    {
      return true;
    }


    protected abstract TextReader GetStream();

    /// <summary>
    /// Runs only while the separator is unset. It reads its own stream and closes it. A found
    /// separator is assigned through the property, raising SettingsChanged; if
    /// TextDataReader.Create returns null, the separator stays '\0'.
    /// </summary>
    protected void AutoDetectSeperatorChar()
    {
      if (SeperatorChar != '\0')
      {
        return;
      }
      System.IO.TextReader rdr = GetStream();
      try
      {
        TextDataReader tmp = TextDataReader.Create(rdr, CultureInfo, SeperatorChar, AutoDetectColumnHeaders, m_TextDelimiterChar, SkipRowCount, 20);
        if (tmp != null)
        {
          SeperatorChar = tmp.SeperatorChar;
          tmp.Close();
        }
      }
      finally
      {
        rdr.Close();
      }
    }

    protected void SkipRowsOnReader(TextReader rdr)
    {
      // Stops early at the end of the text, so a SkipRowCount larger than the line count just
      // leaves an empty reader.
      for (int idx = 0; (idx < m_SkipRowCount && rdr.Peek() >= 0); idx++)
      {
        rdr.ReadLine();
      }
    }
    public IDataReader CreateReader()
    {
      return CreateReader(-1);
    }

    public IDataReader CreatePreviewReader()
    {
      return CreateReader(MaxPreviewRows);
    }

    private IDataReader CreateReader(int maxRows)
    {
      // Detection must come before GetStream here because it consumes a separate stream, and the
      // CsvReader below needs the final separator.
      AutoDetectSeperatorChar();
      TextReader rdr = GetStream();
      SkipRowsOnReader(rdr);

      // AutoDetectColumnHeaders goes in as the header flag, so when true the first line after the
      // skipped rows supplies the column names.
      var result = new CsvReader(rdr, AutoDetectColumnHeaders, SeperatorChar, m_TextDelimiterChar, 
        m_TextDelimiterChar, '\0', CultureInfo, ValueTrimmingOptions.All, 4096);

      result.MaxRows = maxRows;
      return result;
    }

    public virtual void Refresh()
    {
    }

    #region SettingsChanged
    public event EventHandler SettingsChanged;
    protected void RaiseSettingsChanged()
    {
      // Handlers run synchronously on the caller's thread.
      if (SettingsChanged != null) SettingsChanged(this, EventArgs.Empty);
    }
    #endregion

    public bool DumpEmptyRows { get; set; }

    /// <summary>
    /// Fields are assigned directly, so loading raises no SettingsChanged. Current values serve as
    /// defaults for missing attributes, except DumpEmptyRows. The culture is rebuilt from the name
    /// that WriteXml stores through ToString.
    /// </summary>
    public override void ReadXml(XmlReader reader)
    {
      LTXmlReaderHelper r = new LTXmlReaderHelper(reader);
      m_CultureInfo = new CultureInfo(r.GetAttribute("Culture", m_CultureInfo.ToString()));
      m_AutoDetectColumnHeaders = r.GetAttribute("AutoDetectColumnHeaders", m_AutoDetectColumnHeaders);
      m_SeperatorChar = r.GetAttribute("SeperatorChar", m_SeperatorChar);
      m_SkipRowCount = r.GetAttribute("SkipRowCount", m_SkipRowCount);
      m_TextDelimiterChar = r.GetAttribute("TextDelimiterChar", m_TextDelimiterChar);
      m_AutoDetectDataTypes = r.GetAttribute("AutoDetectDataTypes", m_AutoDetectDataTypes);
      m_TableName = r.GetAttribute("TableName", m_TableName);
      DumpEmptyRows = r.GetAttribute("DumpEmptyRows", false);
      r.ReadElements(base.ReadXml);
    }

    /// <summary>
    /// Attribute names must stay in step with ReadXml for saved settings to round-trip.
    /// </summary>
    public override void WriteXml(XmlWriter writer)
    {
      LTXmlWriterHelper w = new LTXmlWriterHelper(writer);
      w.WriteAttributeString("Culture", m_CultureInfo.ToString());
      w.WriteAttributeString("AutoDetectColumnHeaders", m_AutoDetectColumnHeaders);
      w.WriteAttributeString("SeperatorChar", m_SeperatorChar);
      w.WriteAttributeString("SkipRowCount", m_SkipRowCount);
      w.WriteAttributeString("TextDelimiterChar", m_TextDelimiterChar);
      w.WriteAttributeString("AutoDetectDataTypes", m_AutoDetectDataTypes);
      w.WriteAttributeString("TableName", m_TableName);
      w.WriteAttributeString("DumpEmptyRows", DumpEmptyRows);
      w.WriteBaseClass(base.WriteXml);
    }
    #region Abstract
    public abstract bool CanUseProvider { get; }
    public abstract bool CanSerialize { get; }

    public abstract List<WizardPage> PropertyPages { get; }
    #endregion

    public abstract IImage GetIcon(IconProviderArgs args);
  }

}
