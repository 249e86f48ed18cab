/*
 * Gives typed access to settings stored through a pluggable IRegistryProvider; each Registry
 * instance is bound to a root path that every read and write is relative to. Static members build
 * the standard root paths from company, product, version and an optional sub path, and cache one
 * instance per kind of root. Data-folder helpers use the same names. Values are stored as strings:
 * numbers and bools through XmlConvert, IXmlSerializable objects as XML text. The static
 * constructor reads the trace level through Registry.Default, so the provider must be usable when
 * this class is first touched.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using BriveVik.Common.ComponentModel;
using System.Xml.Serialization;
using System.Xml;

namespace BriveVik.Common.Registry
{
    public class Registry
    {
        #region Tracing
        /// <summary>
        /// The initial level comes from the standard switch configuration for the name TraceLevel.
        /// </summary>
        static readonly TraceSwitch TraceSwitch = new TraceSwitch("TraceLevel", "TraceLevel");
        public static readonly EnumRegistrySwitch<TraceLevel> DefaultTraceLevel;
        public static bool VerboseDebugOutput { get; set; }
        public static bool HKLMUse64BitRegistry { get; set; }
        static Registry()
        {
            // With debug features on, the level is raised to at least Info before it becomes the
            // default for the stored setting. Example: a configured Warning becomes Info, and a
            // configured Verbose stays Verbose.
            if (GlobalConfig.DebugFeatures && TraceSwitch.Level < TraceLevel.Info)
            {
                TraceSwitch.Level = TraceLevel.Info;
            }

            // Creating this switch touches Registry.Default, which builds its path from the
            // provider's names, so GlobalConfig.RegistryProvider has to be set before this type is
            // first used.
            DefaultTraceLevel = new EnumRegistrySwitch<TraceLevel>("Settings", "TraceLevel", TraceSwitch.Level, Registry.Default);

            // Reading Value loads the stored level, falling back to the level computed above. The
            // result is then copied to TraceHelper's switch as well.
            TraceSwitch.Level = DefaultTraceLevel.Value;
            Common.Logging.TraceHelper.TraceSwitch.Level = TraceSwitch.Level;
        }
        public static TraceLevel TraceLevel
        {
            get { return TraceSwitch.Level; }
        }

        #endregion

        /// <summary>
        /// Read on every call, so all members use whatever provider GlobalConfig holds at that
        /// moment.
        /// </summary>
        static internal IRegistryProvider Provider
        {
            get
            {
                return GlobalConfig.RegistryProvider;
            }
        }

        #region Provider Proxy Lifetime
        /// <summary>
        /// Company, product and version names live on the provider, and every path below is built
        /// from them.
        /// </summary>
        public static string CompanyName
        {
            get
            {
                return Provider.CompanyName;
            }
            set
            {
                Provider.CompanyName = value;
            }
        }
        /// <summary>
        /// ProduktName and ProduktVersion forward to the provider's ProductName and ProductVersion.
        /// </summary>
        public static string ProduktName
        {
            get
            {
                return Provider.ProductName;
            }
            set
            {
                Provider.ProductName = value;
            }
        }

        public static string ProduktVersion
        {
            get { return Provider.ProductVersion; }
            set { Provider.ProductVersion = value; }
        }
        #endregion


        public static bool IsVersionIndependent 
        {
            get
            {
                return _IsVersionIndependent;
            }
            set
            {
                // Changing the flag drops the cached Default, so the next access rebuilds it on
                // the other root path. The VersionDependent and VersionIndependent caches are not
                // touched.
                if (_IsVersionIndependent != value)
                {
                    _Default = null;
                }
                _IsVersionIndependent = value;
            }
        }

        private static bool _IsVersionIndependent;

        public static bool DisableWrite { get; set; }

        public static string DefaultRegistryPath
        {
            get
            {
                if (IsVersionIndependent)
                {
                    return VersionIndependentDefaultRegistryPath;
                }
                return VersionDependentDefaultRegistryPath;
            }
        }
        public static string VersionIndependentDefaultRegistryPath
        {
            get
            {
                // Example: company C, product P, no sub path gives Software\C\P\default; with sub
                // path sp2 it gives Software\C\sp2\P\default.
                return ProductIndependentDefaultRegistryPath + @"\" + ProduktName + @"\default";
            }
        }
        public static string VersionDependentDefaultRegistryPath
        {
            get
            {
                // Example: company C, product P, version V, no sub path gives Software\C\P\V.
                return ProductIndependentDefaultRegistryPath + @"\" + ProduktName + @"\" + ProduktVersion;
            }
        }
        public static string ProductIndependentDefaultRegistryPath
        {
            get
            {
                // The sub path goes directly after the company name, ahead of the product segment
                // that the other root paths append.
                if (!string.IsNullOrEmpty(SubPath))
                {
                    return @"Software\" + CompanyName + @"\" + SubPath;
                }
                return @"Software\" + CompanyName;
            }
        }
        public static string VersionIndepententLocalAppDataPath
        {
            get
            {
                // The environment variable is expanded on every access, and the folder is created
                // when missing, so reading this property touches the file system.
                string dir = Environment.ExpandEnvironmentVariables(@"%LOCALAPPDATA%\" + CompanyName + @"\" + ProduktName);
                if (!string.IsNullOrEmpty(SubPath))
                {
                    dir = System.IO.Path.Combine(dir, SubPath);
                }
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static string VersionIndepententAppDataPath
        {
            get
            {
                string dir = Environment.ExpandEnvironmentVariables(@"%APPDATA%\" + CompanyName + @"\" + ProduktName);
                if (!string.IsNullOrEmpty(SubPath))
                {
                    dir = Path.Combine(dir, SubPath);
                }
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static string VersionIndepententCommonAppDataPath
        {
            get
            {
                // Unlike the two folders above, this one is not created on disk.
                string dir = Environment.ExpandEnvironmentVariables(@"%ALLUSERSPROFILE%\" + CompanyName + @"\" + ProduktName);
                if (!string.IsNullOrEmpty(SubPath))
                {
                    dir = Path.Combine(dir, SubPath);
                }
                return dir;
            }
        }
        public static string CurrentUserPath
        {
            get
            {
                return "";
            }
        }
        /// <summary>
        /// Gets or sets the sub path of the default registry path. <br/>
        /// For the version independent path Software\&lt;CompanyName&gt;\&lt;ProductName&gt;\default <br/>
        /// Given the subpath 'sp2' HKCU\Software\&lt;CompanyName&gt;\&lt;ProductName&gt;\default\ <br/>
        /// will be changed to       HKCU\Software\&lt;CompanyName&gt;\&lt;ProductName&gt;\default\sp2 <br/><br/>
        /// For the version dependent path Software\&lt;CompanyName&gt;\&lt;ProductName&gt;\&lt;ProductVersion&gt; <br/>
        /// Given the subpath 'sp2' HKCU\Software\&lt;CompanyName&gt;\&lt;ProductName&gt;\&lt;ProductVersion&gt; <br/>
        /// will be changed to       HKCU\Software\&lt;CompanyName&gt;\&lt;ProductName&gt;\&lt;ProductVersion&gt;\sp2 <br/>
        /// </summary>
        public static string SubPath
        {
            get;
            set;
        }

        private static Registry _Default;
        public static Registry Default
        {
            get
            {
                // Created on first access from the path in effect at that moment. Later changes to
                // names or SubPath do not update an instance already cached.
                if (_Default == null)
                {
                    _Default = new Registry(DefaultRegistryPath);
                }
                return _Default;
            }
        }

        private static Registry _VersionDependent;
        public static Registry VersionDependent
        {
            get
            {
                // Cached like Default, but always built on the version-dependent path, whatever
                // IsVersionIndependent says.
                if (_VersionDependent == null)
                {
                    _VersionDependent = new Registry(VersionDependentDefaultRegistryPath);
                }
                return _VersionDependent;
            }
        }

        private static Registry _VersionIndependent;
        public static Registry VersionIndependent
        {
            get
            {
                if (_VersionIndependent == null)
                {
                    _VersionIndependent = new Registry(VersionIndependentDefaultRegistryPath);
                }
                return _VersionIndependent;
            }
        }

        private static Registry _ProductIndependent;
        public static Registry ProductIndependent
        {
            get
            {
                if (_ProductIndependent == null)
                {
                    _ProductIndependent = new Registry(ProductIndependentDefaultRegistryPath);
                }
                return _ProductIndependent;
            }
        }

        /// <summary>
        /// The path becomes the first argument of every provider call made through this instance.
        /// </summary>
        public Registry(string registryPath)
        {
            CurrentRegistryPath = registryPath;
        }

        public string CurrentRegistryPath { get; private set; }

        public void WriteValue(string path, string name, int value)
        {
            // XmlConvert writes culture-independent text, e.g. 1.5 as "1.5" and true as "true", so
            // values read back the same under any culture.
            Provider.WriteValue(CurrentRegistryPath, path, name, System.Xml.XmlConvert.ToString(value));
        }
        public void WriteValue(string path, string name, float value)
        {
            Provider.WriteValue(CurrentRegistryPath, path, name, System.Xml.XmlConvert.ToString(value));
        }
        public void WriteValue(string path, string name, double value)
        {
            Provider.WriteValue(CurrentRegistryPath, path, name, System.Xml.XmlConvert.ToString(value));
        }
        public void WriteValue(string path, string name, bool value)
        {
            Provider.WriteValue(CurrentRegistryPath, path, name, System.Xml.XmlConvert.ToString(value));
        }
        public void WriteValue(string path, string name, string value)
        {
            Provider.WriteValue(CurrentRegistryPath, path, name, value);
        }

        public void WriteValue<T>(string path, string name, T obj, IServiceProvider serviceProvider) where T : IXmlSerializable
        {
            // The object becomes XML text through ObjectToStringConverter, using the optional
            // service provider, and is stored as a plain string value.
            string xml = Common.Xml.ObjectToStringConverter.ToXmlString(obj, serviceProvider);
            Provider.WriteValue(CurrentRegistryPath, path, name, xml);
        }        

        public void WriteValue<T>(string path, string name, T obj) where T : IXmlSerializable
        {
            // Counterpart of ReadValue<T>(path, name): no service provider.
            WriteValue<T>(path, name, obj, null);
        }

        public void ResetValue(string path, string name)
        {
            // Resetting is a write of null through the provider.
            Provider.WriteValue(CurrentRegistryPath, path, name, null);
        }

        public bool IsValueUserSet(string path, string name)
        {
            return Provider.IsValueUserSet(CurrentRegistryPath, path, name);
        }



        public void RemovePath(string path)
        {
            Provider.RemoveKey(CurrentRegistryPath, path);
        }
        public string ReadValue(string path, string name, string _default)
        {
            return Provider.ReadValue(CurrentRegistryPath, path, name, _default);
        }
        public int ReadValue(string path, string name, int _default)
        {
            try
            {
                // The default goes to the provider as text and is parsed back, so a missing entry
                // round-trips to _default. Unparseable text or any provider exception also yields
                // _default.
                return System.Xml.XmlConvert.ToInt32(Provider.ReadValue(CurrentRegistryPath, path, name, _default.ToString()));
            }
            catch
            {
                return _default;
            }
        }
        public float ReadValue(string path, string name, float _default)
        {
            try
            {
                // The default is formatted with XmlConvert so that the fallback text parses with
                // ToSingle.
                string s = System.Xml.XmlConvert.ToString(_default);
                return System.Xml.XmlConvert.ToSingle(Provider.ReadValue(CurrentRegistryPath, path, name, s));
            }
            catch
            {
                return _default;
            }
        }
        public double ReadValue(string path, string name, double _default)
        {
            try
            {
                string s = System.Xml.XmlConvert.ToString(_default);
                return System.Xml.XmlConvert.ToDouble(Provider.ReadValue(CurrentRegistryPath, path, name, s));
            }
            catch
            {
                return _default;
            }
        }
        public bool ReadValue(string path, string name, bool _default)
        {
            try
            {
                // Convert.ToBoolean accepts "True" and "true" alike, which covers both the
                // bool.ToString text used for the default and the XmlConvert text written by
                // WriteValue. Text such as "1" throws and yields _default.
                return Convert.ToBoolean(Provider.ReadValue(CurrentRegistryPath, path, name, _default.ToString()));
            }
            catch
            {
                return _default;
            }
        }
        /// <summary>
        /// The stored object, or the type's default when nothing (readable) is stored.
        /// </summary>
        public T ReadValue<T>(string path, string name) where T : IXmlSerializable
        {
            return ReadValue<T>(path, name, null, default(T));
        }

        public T ReadValue<T>(string path, string name, IServiceProvider serviceProvider, T _default) where T : IXmlSerializable
        {
            // An empty string as the provider default lets a missing entry and an empty stored
            // value both return _default without parsing.
            string xml = Provider.ReadValue(CurrentRegistryPath, path, name, string.Empty);
            if (string.IsNullOrEmpty(xml))
            {
                return _default;
            }
            try
            {
                // A deserialization exception, or a stored object that cannot be cast to T, also
                // returns _default.
                return (T)Common.Xml.ObjectToStringConverter.FromXmlString(xml, serviceProvider);
            }
            catch
            {
                return _default;
            }
        }
        /// <summary>
        /// Unlike ReadValue, this and the next two members use the provider's separate user and
        /// machine lookups.
        /// </summary>
        public string ReadValueUser(string path, string name, string _default)
        {
            return Provider.ReadValueUser(CurrentRegistryPath, path, name, _default);
        }
        public IEnumerable<string> EnumSubkeysUser(string path)
        {
            return Provider.EnumSubkeysUser(CurrentRegistryPath, path);
        }
        public string ReadValueMachine(string path, string name, string _default)
        {
            return Provider.ReadValueMachine(CurrentRegistryPath, path, name, _default);
        }

        #region Static Members

        /// <summary>
        /// Get a config sectin.  If the element does not implement a Localize() method, 
        /// the section is treated as a dictionary of key value pairs so that the method
        /// name GetConfigSectionValue() is reserved.
        /// </summary>
        /// <param name="sectionName"></param>
        /// <returns></returns>
        public static object GetLocalizedConfigSection(string sectionName)
        {
            return GlobalConfig.RegistryProvider.GetLocalizedConfigSection(sectionName);
        }
        public static string GetConfigSectionValue(string sectionName, string keyName, string _default)
        {
            return GlobalConfig.RegistryProvider.GetConfigSectionValue(sectionName, keyName, _default);
        }

        public static string GetConfigSectionValue(string sectionName, string keyName)
        {
            return GetConfigSectionValue(sectionName, keyName, null);
        }
        public static Dictionary<string, string> GetSectionEntries(string SectionName)
        {
            return GlobalConfig.RegistryProvider.GetSectionEntries(SectionName);
        }
        public static Dictionary<string, Type> GetSectionTypeList(string SectionName)
        {
            return GetSectionTypeList(SectionName,false);
        }

        public static Dictionary<string, Type> GetSectionTypeList(string SectionName, bool translateEntries)
        {
            return GlobalConfig.RegistryProvider.GetSectionTypeList(SectionName, translateEntries);
        }


        #endregion


    }
}
