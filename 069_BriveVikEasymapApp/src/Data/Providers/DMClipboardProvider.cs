/*
 * Offers a clipboard import for tab-separated text that comes with a companion "District Manager"
 * binary format. CanUseProvider accepts the clipboard only when that format is present.
 * ClipboardText trims the text that the base reader parses. InternalCreateSchema then takes column
 * names from the base preview reader, but column types and format settings from the binary header
 * that DMDataStruct reads. That header is read from the clipboard again on each DMDataStruct
 * access, so text and header can disagree if the clipboard changes between calls.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using System.Data;
using BriveVik.Data;
using BriveVik.Common.Graphics;
using BriveVik.Easymap.App.Properties;
using BriveVik.Easymap.App.DataManager.FormatSettings;
using BriveVik.Data.Providers.ClipboardDataProvider;

namespace BriveVik.Easymap.App.Data.Providers
{
  public class DMClipboardProvider : ClipboardDataProvider
  {
    public DMClipboardProvider()
    {
      Caption = "DistrictManager";
      m_TableName = "DistrictManager";
      // Headers come from the first text row. Type detection stays off because
      // InternalCreateSchema assigns each column's type from the binary header.
      m_AutoDetectColumnHeaders = true;
      m_SeperatorChar = '\t';
      m_AutoDetectDataTypes = false;
      m_SkipRowCount = 0;
    }

    #region Meta

    public override string Description
    {
      get { return "DistrictManager"; }
    }

    public override Drawing.IImage GetIcon(Common.Graphics.IconProviderArgs args)
    {
      return Properties.Resources.DMIco.ToBitmap(args);
    }

    #endregion

    #region ClipboardFormat

    public __DmClipFormat DMDataStruct
    {
      get
      {
        // Any failure, such as a missing format or a payload that is not a MemoryStream, is logged
        // and yields null. InternalCreateSchema then adds no columns.
        try
        {
          MemoryStream ms = (MemoryStream)Clipboard.GetData("District Manager");
          __DmClipFormat reg = new __DmClipFormat();
          reg.Read(ms);
          ms.Close();
          return reg;
        }
        catch (Exception ex)
        {
          Common.Logging.TraceHelper.TraceError(ex, true);
          return null;
        }
      }
    }

    #endregion

    #region Use

    public override bool CanUseProvider
    {
      get
      {
        try
        {
          // Any exception while querying the clipboard counts as unusable rather than propagating.
          List<string> l = new List<string>(Clipboard.GetDataObject().GetFormats());
          if (!l.Contains("District Manager"))
            return false;
          return base.CanUseProvider;
        }
        catch (Exception)
        {
          return false;
        }
      }
    }

    #endregion

    #region Config

    public override List<Common.Controls.Wizard.WizardPage> PropertyPages
    {
      get
      {
        List<Common.Controls.Wizard.WizardPage> res = new List<Common.Controls.Wizard.WizardPage>();
        // A single placeholder page, so this source offers no settings.
        res.Add(new BriveVik.Data.Providers.Common.DummyPage());
        return res;
      }
    }

    #endregion

    #region Data

    protected override string ClipboardText
    {
      get
      {
        string s = base.ClipboardText;
        // Cuts everything from the last line starting with "Summe (" and then drops one trailing
        // CRLF. For example, "A\tB\r\n1\t2\r\nSumme (3)" becomes "A\tB\r\n1\t2". Because the check
        // is pos > 0, text that begins with the marker is left untouched.
        int pos = s.LastIndexOf("\r\nSumme (");
        if (pos > 0)
          s = s.Substring(0, pos);
        if (s.EndsWith("\r\n")) s = s.Substring(0, s.Length - 2);
        return s;
      }
    }

    protected override DataTable InternalCreateSchema(bool autoDetect)
    {
      IDataReader reader = base.CreatePreviewReader();
      DataTable table = new DataTable(base.TableName);
      // Read before the reader null check. It may be null if the clipboard changed, and no
      // columns are then added.
      __DmClipFormat DMDataStruct = this.DMDataStruct;
      if (reader == null)
        return table;

      try
      {
      if (DMDataStruct == null)
        return table;
      DataTable schemaTable = reader.GetSchemaTable();
      
      // The column count comes from the header tokens, not from the text. Schema row i supplies
      // the name for column i.
      for (int i = 0; i < DMDataStruct.ColumnCount; ++i )
      {
        DataColumn c = table.Columns.Add((string)schemaTable.Rows[i]["ColumnName"], DMDataStruct.GetColumnType(i));
        FormatSettingsProvider.Current.ToDataColumn(c, DMDataStruct.GetFormatSetting(i));
        // Only generated default names after the first column are replaced, using column 0's name
        // as prefix. With column 0 named "PLZ", the NamToken column becomes "PLZ (Name)", the
        // ColToken column "PLZ (Farbe)", and the DisToken column "Zuordnung".
        if (BriveVik.Data.Helper.ColumnHelper.IsDefaultColumnName(c.ColumnName) && i > 0)
        {
          string prefix = table.Columns[0].ColumnName;
          if (i == DMDataStruct.NamToken)
            c.ColumnName = string.Format("{0} (Name)", prefix);
          else if (i == DMDataStruct.ColToken)
            c.ColumnName = string.Format("{0} (Farbe)", prefix);
          else if (i == DMDataStruct.DisToken)
            c.ColumnName = "Zuordnung";
        }
      }

      }
      finally
      {
      // The reader is closed on every path past the null check, including the early return when
      // the header is null.
      if (reader != null)
        reader.Close();
      }
      return table;
    }

    #endregion
  }
}
