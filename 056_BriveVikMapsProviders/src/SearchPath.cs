/*
 * Keeps a case-insensitive list of directories to search for map files, plus one current geo path.
 * Both are built from the application folder, the machine-wide and per-user application data
 * folders, and a GeoPath value in the registry. The private constructor runs Initialize, which
 * clears the list, adds the folders that exist or can be created, then runs InitializeGeoPath to
 * append registry paths and choose the current path. CurrentGeoPath reruns InitializeGeoPath about
 * once a minute at most, and SetGeoPath writes the per-user registry value and rebuilds
 * everything. Failures while probing folders or registry keys are traced, and that source is
 * skipped.
 */
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.Logging;
using System;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;

namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Enthält alle Pfade, die zum Finden und Auflösen von Pfaden für Mapfiles im Framework
    /// zum Einsatz kommen.
    /// </summary>
    public class SearchPath : ICollection<string>
    {
        /// <summary>
        /// Ermöglicht den Zugriff auf die aktuelle Instanz des SearchPaths. Ab Version 3.5 Beta 8 handelt es sich nun nicht mehr um eine
        /// statische Klasse, sondern um eine einfache Klasse mit Standard-Instanz. Diese globale Instanz sollte aber im Grunde vollkommen
        /// ausreichend sein.
        /// </summary>
        public static readonly SearchPath Current = new SearchPath();

        /// <summary>
        /// Chosen by InitializeGeoPath; stays null only when no registry path and neither fallback
        /// folder could be used.
        /// </summary>
        string _CurrentGeoPath;

        /// <summary>
        /// Holds entries normalized by Add: no trailing directory separator and no case-insensitive
        /// duplicates; order follows the order in which sources were probed.
        /// </summary>
        List<string> _SearchPaths = new List<string>();

        readonly string DefaultRegPath = @"Software\Evnetro+Tellerix\Settings";

        readonly string DefaultMapPath = @"Evnetro+Tellerix\Maps";

        /// <summary>
        /// Starts at construction time, so the first refresh through CurrentGeoPath happens at
        /// least a minute after the instance is created.
        /// </summary>
        int _LastCurrentGeoPathTick = Environment.TickCount;

        private SearchPath()
        {
            Initialize();
        }

        /// <summary>
        /// The probing order fixes the list order: the startup Maps folder, common application
        /// data, roaming application data, local application data, then the registry paths from
        /// InitializeGeoPath, unless Add drops them as duplicates.
        /// </summary>
        void Initialize()
        {
            _SearchPaths.Clear();

            string path;
            if (TryGetAppGeoPath(out path))
                Add(path);

            if (TryGetCommonAppDataGeoPath(out path))
                Add(path);

            if(TryGetAppDataGeoPath(out path))
                Add(path);

            if (TryGetLocalAppDataGeoPath(out path))
                Add(path);

            this.InitializeGeoPath();

            foreach (var searchPath in _SearchPaths)
                Trace.TraceInformation("SearchPath: " + searchPath);
        }

        /// <summary>
        /// Reports success only when the folder already exists; it is never created here, unlike in
        /// the two per-user variants.
        /// </summary>
        bool TryGetCommonAppDataGeoPath(out string geopath)
        {
            geopath = null;

            try
            {
                geopath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), DefaultMapPath);
                if (Directory.Exists(geopath))
                    return true;
            }
            catch (Exception ex)
            {
                TraceHelper.TraceInformation(ex);
            }

            return false;
        }

        /// <summary>
        /// Uses the Maps subfolder of the application startup path and, like the common variant,
        /// succeeds only if that folder already exists.
        /// </summary>
        bool TryGetAppGeoPath(out string geopath)
        {
            geopath = null;
            try
            {
                geopath = Path.Combine(BriveVik.Common.GlobalConfig.Application.StartupPath, "Maps");
                if (Directory.Exists(geopath))
                    return true;
            }
            catch (Exception ex)
            {
                TraceHelper.TraceInformation(ex);
            }
            return false;
        }

        /// <summary>
        /// Creates the folder when it is missing; only an exception, which is traced, makes it
        /// return false.
        /// </summary>
        bool TryGetAppDataGeoPath(out string geopath)
        {
            geopath = null;
            try
            {
                geopath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), DefaultMapPath);
                if (!Directory.Exists(geopath))
                    Directory.CreateDirectory(geopath);
                return true;
            }
            catch (Exception ex)
            {
                TraceHelper.TraceInformation(ex);
            }
            return false;
        }

        /// <summary>
        /// Same as the roaming variant but under local application data; it also serves as the last
        /// fallback for the current geo path.
        /// </summary>
        bool TryGetLocalAppDataGeoPath(out string geopath)
        {
            geopath = null;
            try
            {
                geopath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), DefaultMapPath);
                if (!Directory.Exists(geopath))
                    Directory.CreateDirectory(geopath);
                return true;
            }
            catch (Exception ex)
            {
                TraceHelper.TraceInformation(ex);
            }
            return false;
        }

        /// <summary>
        /// Reads GeoPath from HKLM (64-bit view, then the 32-bit view if that yields nothing) and
        /// from HKCU, appending each value that names an existing directory. HKCU wins over HKLM
        /// for the current path; with neither, the common application data folder is used if it
        /// exists, otherwise the local one.
        /// </summary>
        void InitializeGeoPath()
        {
            string hklmGeoPath = null;
            string hkcuGeoPath = null;

            try
            {
                using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                using (var key = baseKey.OpenSubKey(DefaultRegPath))
                {
                    // A missing key is signalled by throwing, so the catch below traces it and
                    // this source is skipped.
                    if (key == null)
                        throw new ApplicationException(string.Format("HKLM-64 Registry-key not found:{0}", DefaultRegPath));

                    var geopath = key.GetValue("GeoPath", null) as string;
                    geopath = PatchRegValue(geopath);

                    if (!string.IsNullOrEmpty(geopath) && Directory.Exists(geopath))
                    {
                        Trace.TraceInformation("HKLM GeoPath: " + geopath);

                        hklmGeoPath = geopath;

                        Add(geopath);
                    }
                }
            }
            catch (Exception ex)
            {
                TraceHelper.TraceInformation(ex);
            }

            if (hklmGeoPath == null)
            {
                // if the HKLM GeoPath value doesn't exists,
                // we search in the 32 bit HKLM view.

                // This is required to find the fallback path in the program path
                // of the program installed into the 32-bit program files folder.
                // If this file was installed into a 64 bit OS, the fallback path
                // written to the registry is the 32 bit program file folder path.

                try
                {
                    using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                    using (var key = baseKey.OpenSubKey(DefaultRegPath))
                    {
                        if (key == null)
                            throw new ApplicationException(string.Format("HKLM-32 Registry-key not found:{0}", DefaultRegPath));

                        var geopath = key.GetValue("GeoPath", null) as string;
                        geopath = PatchRegValue(geopath);

                        if (!string.IsNullOrEmpty(geopath) && Directory.Exists(geopath))
                        {
                            Trace.TraceInformation("HKLM GeoPath: " + geopath);

                            hklmGeoPath = geopath;

                            Add(geopath);
                        }
                    }
                }
                catch (Exception ex)
                {
                    TraceHelper.TraceInformation(ex);
                }
            }

            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(DefaultRegPath))
                {
                    if (key == null)
                        throw new ApplicationException(string.Format("HKCU Registry-key not found:{0}", DefaultRegPath));

                    var geopath = key.GetValue("GeoPath", null) as string;
                    geopath = PatchRegValue(geopath);

                    if (!string.IsNullOrEmpty(geopath) && Directory.Exists(geopath))
                    {
                        Trace.TraceInformation("HKCU GeoPath: " + geopath);

                        hkcuGeoPath = geopath;

                        Add(geopath);
                    }
                }
            }
            catch (Exception ex)
            {
                TraceHelper.TraceInformation(ex);
            }

            // HKCU takes precedence, so a per-user GeoPath overrides the machine-wide one even
            // though both were added to the list.
            if (!String.IsNullOrEmpty(hkcuGeoPath))
                _CurrentGeoPath = hkcuGeoPath;
            else if (!String.IsNullOrEmpty(hklmGeoPath))
                _CurrentGeoPath = hklmGeoPath;

            // Because _CurrentGeoPath is not reset at the start, a later rerun keeps the earlier
            // value when the registry yields nothing, and this fallback is then skipped.
            if(_CurrentGeoPath == null)
            {
                var path = null as string;

                if (TryGetCommonAppDataGeoPath(out path))
                    _CurrentGeoPath = path;
                else if (TryGetLocalAppDataGeoPath(out path))
                    _CurrentGeoPath = path;
            }
        }

        public string CurrentGeoPath
        {
            get 
            {
                // Elapsed milliseconds since the last refresh; past 60000 only InitializeGeoPath
                // reruns, so registry paths can be appended but nothing is removed from the list.
                if (Environment.TickCount - _LastCurrentGeoPathTick > 60000) // re-initialize once every minute
                {
                    InitializeGeoPath();
                    _LastCurrentGeoPathTick = Environment.TickCount;
                }

                return _CurrentGeoPath; 
            }
        }

        /// <summary>
        /// Writes the per-user GeoPath, which InitializeGeoPath then prefers over the HKLM value.
        /// </summary>
        public void SetGeoPath(string path)
        {
            if (string.IsNullOrEmpty(path))
                throw new ArgumentNullException("201508241329");

            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(DefaultRegPath))
                    key.SetValue("GeoPath", path);
            }
            finally
            {
                // Runs in finally, so the list and current path are rebuilt even when the registry
                // write throws; the exception still propagates to the caller.
                Initialize();
            }
        }


        public string this[int index]
        {
            get { return _SearchPaths[index]; }
        }



        public int Count
        {
            get { return _SearchPaths.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Null or empty input is ignored. Trailing separators are trimmed before the duplicate
        /// check, so after C:\Maps has been added, a later C:\maps\ is trimmed to C:\maps and
        /// rejected as a case-insensitive match.
        /// </summary>
        public void Add(string item)
        {
            if (string.IsNullOrEmpty(item))
                return;

            item = item.TrimEnd(Path.DirectorySeparatorChar);

            if (_SearchPaths.Contains(item, StringComparer.InvariantCultureIgnoreCase))
                return;

            _SearchPaths.Add(item);
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Compares case-insensitively but does not trim, so C:\Maps\ is not found even when
        /// C:\Maps is stored.
        /// </summary>
        public bool Contains(string item)
        {
            return _SearchPaths.Contains(item, StringComparer.InvariantCultureIgnoreCase);
        }

        public void CopyTo(string[] array, int arrayIndex)
        {
            _SearchPaths.CopyTo(array, arrayIndex);
        }

        public bool Remove(string item)
        {
            throw new NotImplementedException();
        }

        public IEnumerator<string> GetEnumerator()
        {
            return _SearchPaths.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _SearchPaths.GetEnumerator();
        }

        /// <summary>
        /// Cuts the value at its first NUL character; for example, D:\Geo followed by a NUL and
        /// more text becomes D:\Geo. Null, empty and NUL-free values pass through unchanged.
        /// </summary>
        string PatchRegValue(string value)
        {
            // Hack: manche Einträge behalten hinter "Profil-GeoPath" einen "\0" in der Registry...

            if (string.IsNullOrEmpty(value))
                return value;

            int zeroIndex = value.IndexOf('\0');

            if (zeroIndex < 0)
                return value;

            return value.Substring(0, zeroIndex);
        }

    }
}
