/*
 * A file-open wizard page for the special text formats: it sets a file filter with the .nam, .txp
 * and .ref extensions, a default extension, a filter index and a recently-used list key.
 */
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Data.Providers.TextDataProvider.LtSpecialTextFormats
{
  internal class LtSpecialFormatTextDataProviderPage1 : TextDataProviderPage1
  {
    public LtSpecialFormatTextDataProviderPage1()
    {
      this.FileFilter = "Namensdateien (*.nam)|*.nam|Textpunktdateien (*.txp)|*.txp|Zuordnungstabellen (*.ref)|*.ref|Alle Spezialformate (*.nam;*.txp;*.ref)|*.nam;*.txp;*.ref";
      this.DefaultExtension = ".nam";
      this.FileFilterIndex = 4;
      this.MruSubKey = "MRU_NAM";
    }
  }
}
