/*
 * Grants component licenses to add-in types that either have a fixed marker value in the
 * registry's Licenses section or are registered at run time with a 16-character key. Accepted
 * types are cached in a static list, so any later GetLicense call for them succeeds without
 * another check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Common.IO;
using BriveVik.Common.Registry;

namespace Easymap.AddIn
{
  internal class AddInLicenseProvider : LicenseProvider
  {
    private static List<Type> m_LicesedTypes;

    static AddInLicenseProvider()
    {
      m_LicesedTypes = new List<Type>();
    }


    public AddInLicenseProvider()
    {
    }

    public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
    {
      if (CheckAndAddLicenseForType(type))
      {
        AddInLicense license = new AddInLicense(type);
        return license;
      }
      if (allowExceptions)
        throw new LicenseException(type);
      return null;
    }

    private static bool CheckAndAddLicenseForType(Type t)
    {
      if (m_LicesedTypes.Contains(t))
        return true;

      // The value is looked up under the type's short Name, and only an exact match with the
      // marker string counts.
      var result = Registry.Default.ReadValue("Licenses", t.Name, "");
      if (result == "<LICENSE_MARKER>")
      {
        m_LicesedTypes.Add(t);
        return true;
      }
      return false;
    }

    internal static void AddLicense(Type t, string licenseKey)
    {
      if (m_LicesedTypes.Contains(t))
        return;

      // The key is split into two 8-character halves. The second half must equal the CRC32 of the
      // type's full name, the first half and a fixed salt, written as 8 uppercase hex digits. The
      // lowercase full name is tried second.
      if (String.IsNullOrEmpty(licenseKey) || licenseKey.Length != 16)
        throw new LicenseException(t, null, "License key not valid");

      string s1 = licenseKey.Substring(0, 8);
      string s2 = licenseKey.Substring(8);
      CRC32 crc32 = new CRC32();
      string s = crc32.ComputeChecksum(t.FullName + s1 + "<LICENSE_SALT>").ToString("X8");
      if (s2 != s)
      {
        s = crc32.ComputeChecksum(t.FullName.ToLowerInvariant() + s1 + "<LICENSE_SALT>").ToString("X8");
        if (s2 != s)
          throw new LicenseException(t, null, "License key not valid");
      }
      m_LicesedTypes.Add(t);
    }
  }

  internal class AddInLicense : License
  {
    public Type TypeLicenseKey { get; private set; }

    public AddInLicense(Type type)
    {
      TypeLicenseKey = type;
    }

    /// <summary>
    /// Returns the short type name, or null after Dispose.
    /// </summary>
    public override string LicenseKey
    {
      get
      {
        if (TypeLicenseKey != null)
          return TypeLicenseKey.Name;
        return null;
      }
    }

    public override void Dispose()
    {
      TypeLicenseKey = null;
    }
  }
}
