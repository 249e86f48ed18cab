/*
 * A settings store that carries company, product and version names. Values are addressed by
 * basePath, path and name, and can be read per user, per machine or combined. Config sections are
 * read by section name.
 */
using System.Collections.Generic;

namespace BriveVik.Common.Registry
{
    public interface IRegistryProvider
    {
        string CompanyName { get; set; }
        string ProductName { get; set; }
        string ProductVersion { get; set; }

        void WriteValue(string basePath, string path, string name, string value);
        bool IsValueUserSet(string basePath, string path, string name);
        /// <summary>
        /// Each read takes the string to fall back on as _default, and the User and Machine
        /// variants below take the same arguments.
        /// </summary>
        string ReadValue(string basePath, string path, string name, string _default);
        string ReadValueUser(string basePath, string path, string name, string _default);
        string ReadValueMachine(string basePath, string path, string name, string _default);
        bool RemoveKey(string basePath, string path);

        /// <summary>
        /// returns an localized configuration section
        /// </summary>
        /// <param name="sectionName">requested section</param>
        /// <returns>localized config section</returns>
        object GetLocalizedConfigSection(string sectionName);

        string GetConfigSectionValue(string sectionName, string keyName, string _default);
        Dictionary<string, string> GetSectionEntries(string SectionName);
        /// <summary>
        /// translateEntries chooses whether the section's entries are translated while their names
        /// are mapped to Type objects.
        /// </summary>
        Dictionary<string, System.Type> GetSectionTypeList(string SectionName, bool translateEntries);

        IEnumerable<string> EnumSubkeysUser(string basePath, string path);
    }
}
