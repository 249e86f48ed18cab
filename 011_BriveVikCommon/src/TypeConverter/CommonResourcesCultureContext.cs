/*
 * Sets the shared Resources.Culture for the span of a using block and puts the previous culture
 * back on Dispose. It does nothing when that culture is already set.
 */
using BriveVik.Common.Properties;
using System;
using System.Globalization;

namespace BriveVik.Common.TypeConverter
{
  internal class CommonResourcesCultureContext : IDisposable
  {
    private CultureInfo m_replacedCulture;
    private bool m_bReplaceCulture;

    public CommonResourcesCultureContext(CultureInfo culture)
    {
      // The invariant culture reports "iv", so its lookups go to the English resources instead.
      if (culture.TwoLetterISOLanguageName == "iv")
        culture = CultureInfo.GetCultureInfo("en");
      if (object.ReferenceEquals((object) Resources.Culture, (object) culture))
        return;
      this.m_replacedCulture = Resources.Culture;
      this.m_bReplaceCulture = true;
      Resources.Culture = culture;
    }

    public void Dispose()
    {
      if (!this.m_bReplaceCulture)
        return;
      Resources.Culture = this.m_replacedCulture;
    }
  }
}
