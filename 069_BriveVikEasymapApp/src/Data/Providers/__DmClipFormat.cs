/*
 * Holds the fixed binary header of the "District Manager" clipboard format and answers per-column
 * questions from it. Read fills ten 16-bit fields and turns stored 1-based column positions into
 * zero-based indexes. ColumnCount, GetColumnType and GetFormatSetting all rely on -1 meaning a
 * token is absent.
 */
using System;
using System.IO;
using System.Data.Odbc;

namespace BriveVik.Easymap.App.Data.Providers
{
  public class __DmClipFormat
  {
    public const ushort DMCF_VERSION = 1;
    public const ushort DMCFT_DATEN = 1;
    public const ushort DMCFT_SUMMEN = 2;
    public const ushort DMCFT_REFERENZ = 3;
    public const ushort DMCF_HASNAME = 4;
    public const ushort DMCF_HASEBENE = 8;
    
    public ushort Typ;
    public ushort Version;
    public short GebToken;
    public short DisToken;
    public short NamToken;
    public short EbeToken;
    public short DatTokenVon;
    public short DatTokenBis;
    public ushort Size;
    public short ColToken;

    /// <summary>
    /// Highest token index plus one. For example, Geb 0, Dis 1, Nam 2, Ebe -1, DatTokenVon 3,
    /// DatTokenBis 5 and Col -1 give 6. Starting at -1 means no tokens yields 0. The Von/Bis range
    /// counts only when DatTokenBis is not -1.
    /// </summary>
    public int ColumnCount
    {
      get
      {
        int count = -1;
        count = Math.Max(count, GebToken);
        count = Math.Max(count, DisToken);
        count = Math.Max(count, NamToken);
        count = Math.Max(count, EbeToken);
        if (DatTokenBis != -1)
        {
          count = Math.Max(count, DatTokenVon);
          count = Math.Max(count, DatTokenBis);
        }
        count = Math.Max(count, ColToken);

        return count + 1;
      }
    }

    public Type GetColumnType(int n)
    {
      // Absent tokens are -1 and never match a real index, so every other column is numeric.
      if (n == NamToken || n == ColToken || n == GebToken || n == DisToken)
        return typeof(string);
      return typeof(double);
    }

    public BriveVik.Data.IFormatSetting GetFormatSetting(int n)
    {
      // Geb and Dis are tested first, so they get the number format even though GetColumnType
      // reports them as string. Numeric columns inside the Von..Bis range get
      // EMZahlFormatSetting(2, true); all others get (0, false).
      if (n == GebToken || n == DisToken)
        return new BriveVik.Easymap.App.DataManager.FormatSettings.EMNummerFormatSetting();
      else if (this.GetColumnType(n) == typeof(string))
        return new BriveVik.Data.FormatSettings.TextFormatSetting();
      else if (n >= this.DatTokenVon && n <= this.DatTokenBis)
        return new BriveVik.Easymap.App.DataManager.FormatSettings.EMZahlFormatSetting(2, true);
      else
        return new BriveVik.Easymap.App.DataManager.FormatSettings.EMZahlFormatSetting(0, false);
    }

    public void Read(Stream s)
    {
      BinaryReader reader = new BinaryReader(s);
      this.Typ = reader.ReadUInt16();
      this.Version = reader.ReadUInt16();
      this.GebToken = (short)reader.ReadUInt16();
      this.DisToken = (short)reader.ReadUInt16();
      this.NamToken = (short)reader.ReadUInt16();
      this.EbeToken = (short)reader.ReadUInt16();
      this.DatTokenVon = (short)reader.ReadUInt16();
      this.DatTokenBis = (short)reader.ReadUInt16();
      this.Size = reader.ReadUInt16();
      this.ColToken = (short)reader.ReadUInt16();
      // Closing the BinaryReader also closes the underlying stream.
      reader.Close();

      // Stored positions are 1-based. After decrementing, a stored 0 becomes -1, the absent
      // marker.
      --this.GebToken;
      --this.DisToken;
      --this.NamToken;
      --this.EbeToken;
      --this.DatTokenVon;
      --this.DatTokenBis;
      --this.ColToken;
    }
  }
}
