/*
 * Stores string settings in the Windows registry under a path joined from a base path and a sub
 * path. Writes and user reads use HKEY_CURRENT_USER. ReadValue falls back to HKEY_LOCAL_MACHINE,
 * in the 64-bit view when Registry.HKLMUse64BitRegistry is set, and then to the caller's default.
 * Writing and key removal do nothing while Registry.DisableWrite is set. The second part reads
 * configuration sections through ConfigurationManager, flattens key/value sections into string
 * dictionaries, and can resolve each entry's value to a Type. A shared instance is created on
 * first use of Default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using BriveVik.Common.Registry;
using Microsoft.Win32;

namespace BriveVik.Common.Winforms.Registry
{
    /// <summary>
    /// Settings store of the WinForms program: values in the Windows registry (per user under
    /// HKEY_CURRENT_USER, defaults under HKEY_LOCAL_MACHINE; Mono emulates the registry), and
    /// configuration sections from the program's .config file.
    /// </summary>
    public class WinFormsRegistryProvider : IRegistryProvider
    {
        /// <summary>
        /// Created on the first access to Default and reused from then on.
        /// </summary>
        private static WinFormsRegistryProvider s_Default;

        public static WinFormsRegistryProvider Default
        {
            get
            {
                if (s_Default == null)
                {
                    s_Default = new WinFormsRegistryProvider();
                }
                return s_Default;
            }
        }

        private string m_CompanyName;
        private string m_ProductName;
        private string m_ProductVersion;

        /// <summary>
        /// Defaults to the entry assembly's company.
        /// </summary>
        public string CompanyName
        {
            // Cached after the first read; assigning null makes the next read take Application's
            // value again, which holds for all three names.
            get { return m_CompanyName ?? (m_CompanyName = System.Windows.Forms.Application.CompanyName); }
            set { m_CompanyName = value; }
        }

        /// <summary>
        /// Defaults to the entry assembly's product name.
        /// </summary>
        public string ProductName
        {
            get { return m_ProductName ?? (m_ProductName = System.Windows.Forms.Application.ProductName); }
            set { m_ProductName = value; }
        }

        /// <summary>
        /// Defaults to major.minor of the entry assembly's product version.
        /// </summary>
        public string ProductVersion
        {
            get
            {
                if (m_ProductVersion == null)
                {
                    Version v;
                    m_ProductVersion = Version.TryParse(System.Windows.Forms.Application.ProductVersion, out v)
                        ? v.ToString(2)
                        : System.Windows.Forms.Application.ProductVersion;
                }
                return m_ProductVersion;
            }
            set { m_ProductVersion = value; }
        }

        #region Registry

        /// <summary>
        /// Example: Combine(@"Soft\App\", @"\Sub") trims both sides and gives @"Soft\App\Sub". An
        /// empty path returns basePath, or "" for null; an empty basePath returns path with its
        /// slashes untouched.
        /// </summary>
        private static string Combine(string basePath, string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return basePath ?? "";
            }
            if (string.IsNullOrEmpty(basePath))
            {
                return path;
            }
            return basePath.TrimEnd('\\') + @"\" + path.TrimStart('\\');
        }

        /// <summary>
        /// The user's key basePath\path; null when it doesn't exist and createIfNotExists is
        /// false. The caller disposes the key.
        /// </summary>
        public RegistryKey OpenUserKey(string basePath, string path, bool createIfNotExists)
        {
            // With createIfNotExists the key is opened or created and is always writable;
            // otherwise it is opened writable and is null when missing.
            string keyPath = Combine(basePath, path);
            if (createIfNotExists)
            {
                return Microsoft.Win32.Registry.CurrentUser.CreateSubKey(keyPath);
            }
            return Microsoft.Win32.Registry.CurrentUser.OpenSubKey(keyPath, true);
        }

        /// <summary>
        /// The HKEY_LOCAL_MACHINE root in the view chosen by Registry.HKLMUse64BitRegistry.
        /// </summary>
        public RegistryKey HKLM
        {
            get
            {
                // Registry64 forces the 64-bit view; otherwise the process's own default view of
                // LocalMachine is used.
                return BriveVik.Common.Registry.Registry.HKLMUse64BitRegistry
                    ? RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
                    : Microsoft.Win32.Registry.LocalMachine;
            }
        }

        private static RegistryKey OpenMachineKey(string keyPath)
        {
            // The base key is disposed at the end of the using, but the returned subkey has its
            // own handle and stays open for the caller, whom ReadValueMachine shows disposing it.
            var view = BriveVik.Common.Registry.Registry.HKLMUse64BitRegistry ? RegistryView.Registry64 : RegistryView.Default;
            using (var hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
            {
                return hklm.OpenSubKey(keyPath, false);
            }
        }

        /// <summary>
        /// Writes the value for the user; null removes the user's value, so the default applies
        /// again. Nothing is written while Registry.DisableWrite is set.
        /// </summary>
        public void WriteValue(string basePath, string path, string name, string value)
        {
            if (BriveVik.Common.Registry.Registry.DisableWrite)
            {
                return;
            }

            string keyPath = Combine(basePath, path);
            // Null deletes the user's value; throwOnMissing false makes a missing value a no-op,
            // and a missing key skips the delete.
            if (value == null)
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(keyPath, true))
                {
                    if (key != null)
                    {
                        // A null name becomes "", which addresses the key's unnamed default value;
                        // the same mapping is used in every read and write.
                        key.DeleteValue(name ?? "", false);
                    }
                }
                return;
            }

            // CreateSubKey opens or creates the key writable, and the value is always stored as a
            // string (REG_SZ).
            using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(keyPath))
            {
                key.SetValue(name ?? "", value, RegistryValueKind.String);
            }
        }

        public bool IsValueUserSet(string basePath, string path, string name)
        {
            using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Combine(basePath, path), false))
            {
                // Looks only at the user's key, so a machine value does not count; an empty string
                // the user stored still counts as set.
                return key != null && key.GetValue(name ?? "") != null;
            }
        }

        /// <summary>
        /// The user's value, else the machine's, else _default.
        /// </summary>
        public string ReadValue(string basePath, string path, string name, string _default)
        {
            // The user value is read with a null default so that "not set" can be told apart; a
            // user's empty string therefore wins over the machine value.
            string value = ReadValueUser(basePath, path, name, null);
            if (value != null)
            {
                return value;
            }
            return ReadValueMachine(basePath, path, name, _default);
        }

        public string ReadValueUser(string basePath, string path, string name, string _default)
        {
            try
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Combine(basePath, path), false))
                {
                    object value = key?.GetValue(name ?? "");
                    // Non-string values are converted with the invariant culture; for example, a
                    // DWORD 1 reads as "1".
                    return value != null ? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) : _default;
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as denied access, is traced as a warning and returns the
                // default, so a failing read behaves like a missing value.
                Trace.TraceWarning("Registry read failed ({0}): {1}", Combine(basePath, path), ex.Message);
                return _default;
            }
        }

        public string ReadValueMachine(string basePath, string path, string name, string _default)
        {
            try
            {
                // Opened read-only, through the view OpenMachineKey chooses.
                using (var key = OpenMachineKey(Combine(basePath, path)))
                {
                    object value = key?.GetValue(name ?? "");
                    return value != null ? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) : _default;
                }
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Registry read failed (HKLM {0}): {1}", Combine(basePath, path), ex.Message);
                return _default;
            }
        }

        /// <summary>
        /// Removes the user's key with everything below it; false when there was none.
        /// </summary>
        public bool RemoveKey(string basePath, string path)
        {
            if (BriveVik.Common.Registry.Registry.DisableWrite)
            {
                return false;
            }

            string keyPath = Combine(basePath, path);
            // The existence check returns false for a missing key, and the checking handle is
            // closed before the tree is deleted.
            using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(keyPath, false))
            {
                if (key == null)
                {
                    return false;
                }
            }
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(keyPath, false);
            return true;
        }

        public IEnumerable<string> EnumSubkeysUser(string basePath, string path)
        {
            using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Combine(basePath, path), false))
            {
                if (key == null)
                {
                    return Enumerable.Empty<string>();
                }
                // The names are copied into an array before the key is disposed, so the result
                // stays valid after the using block.
                return key.GetSubKeyNames();
            }
        }

        #endregion

        #region Configuration sections

        /// <summary>
        /// The section's object; one with a Localize() method is returned localized, any other
        /// section as its key/value entries.
        /// </summary>
        public object GetLocalizedConfigSection(string sectionName)
        {
            // Unlike GetSectionEntries, this call does not catch a ConfigurationErrorsException,
            // which reaches the caller.
            object section = ConfigurationManager.GetSection(sectionName);
            if (section == null)
            {
                return null;
            }

            // Only a public parameterless instance method named Localize counts.
            MethodInfo localize = section.GetType().GetMethod("Localize", BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
            if (localize != null)
            {
                object result = localize.Invoke(section, null);
                // A void Localize is taken to work in place, so the section itself is returned;
                // otherwise its return value is returned.
                return localize.ReturnType == typeof(void) ? section : result;
            }
            // A section without Localize is read a second time through GetSectionEntries and
            // returned as a dictionary.
            return GetSectionEntries(sectionName);
        }

        public string GetConfigSectionValue(string sectionName, string keyName, string _default)
        {
            var entries = GetSectionEntries(sectionName);
            string value;
            // A missing section, a null key, an absent entry or a null value all give _default.
            if (entries != null && keyName != null && entries.TryGetValue(keyName, out value) && value != null)
            {
                return value;
            }
            return _default;
        }

        /// <summary>
        /// The key/value entries of a section read by NameValueSectionHandler or
        /// DictionarySectionHandler (&lt;add key="..." value="..."/&gt;); null when the
        /// configuration has no such section.
        /// </summary>
        public Dictionary<string, string> GetSectionEntries(string SectionName)
        {
            object section;
            try
            {
                // A malformed section is traced and treated like a missing one (null) instead of
                // throwing.
                section = ConfigurationManager.GetSection(SectionName);
            }
            catch (ConfigurationErrorsException ex)
            {
                Trace.TraceError("Config section {0}: {1}", SectionName, ex.Message);
                return null;
            }

            if (section == null)
            {
                return null;
            }

            var result = new Dictionary<string, string>();
            var nvc = section as NameValueCollection;
            if (nvc != null)
            {
                foreach (string key in nvc.AllKeys)
                {
                    // NameValueCollection can hold entries without a key, and these are skipped
                    // because a Dictionary key cannot be null.
                    if (key != null)
                    {
                        result[key] = nvc[key];
                    }
                }
                return result;
            }

            var dict = section as IDictionary;
            if (dict != null)
            {
                foreach (DictionaryEntry entry in dict)
                {
                    // Keys and values are converted with Convert.ToString, and a null value stays
                    // null in the result.
                    result[Convert.ToString(entry.Key)] = entry.Value == null ? null : Convert.ToString(entry.Value);
                }
                return result;
            }

            // A section of any other type yields an empty dictionary rather than null, so callers
            // see it as present but empty.
            Trace.TraceWarning("Config section {0} is no key/value section ({1}).", SectionName, section.GetType().FullName);
            return result;
        }

        /// <summary>
        /// The section's entries with each value resolved to a type (assembly-qualified or plain
        /// full name). With translateEntries the keys are translated for the UI culture
        /// (Translator). Entries whose type can't be found are traced and left out.
        /// </summary>
        public Dictionary<string, Type> GetSectionTypeList(string SectionName, bool translateEntries)
        {
            var result = new Dictionary<string, Type>();
            var entries = GetSectionEntries(SectionName);
            if (entries == null)
            {
                // A missing or malformed section yields an empty dictionary, never null.
                return result;
            }

            foreach (var entry in entries)
            {
                Type type = ResolveType(entry.Value);
                if (type == null)
                {
                    Trace.TraceError("Config section {0}: type '{1}' of entry '{2}' not found.", SectionName, entry.Value, entry.Key);
                    continue;
                }

                // Translation can map two entries to the same key; the one enumerated later then
                // replaces the earlier type.
                string key = translateEntries
                    ? BriveVik.Common.Configuration.Translator.Current.Value.Translate(entry.Key)
                    : entry.Key;
                result[key] = type;
            }
            return result;
        }

        /// <summary>
        /// Type.GetType first; else the full name (the part before the first comma) is looked up
        /// in this program's assembly and then in every loaded assembly.
        /// </summary>
        private static Type ResolveType(string typeName)
        {
            if (string.IsNullOrWhiteSpace(typeName))
            {
                return null;
            }
            typeName = typeName.Trim();

            Type type = null;
            try
            {
                type = Type.GetType(typeName, false);
            }
            catch (Exception)
            {
                // malformed assembly part: resolved by name below
            }
            if (type != null)
            {
                return type;
            }

            // Example: "My.Ns.Layer, MyLib" is cut to "My.Ns.Layer". The assembly part is then
            // ignored, so a type of that full name in any loaded assembly matches.
            int comma = typeName.IndexOf(',');
            string fullName = (comma >= 0 ? typeName.Substring(0, comma) : typeName).Trim();

            type = typeof(WinFormsRegistryProvider).Assembly.GetType(fullName, false);
            if (type != null)
            {
                return type;
            }

            // Only assemblies already loaded are searched, the first match in GetAssemblies order
            // wins, and an assembly that throws is skipped.
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                try
                {
                    type = asm.GetType(fullName, false);
                }
                catch (Exception)
                {
                    type = null;
                }
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }

        #endregion
    }
}
