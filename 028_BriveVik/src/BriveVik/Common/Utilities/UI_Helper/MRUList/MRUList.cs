/*
 * Keeps a most-recently-used file list in the user registry, with recent files under SubKey and
 * pinned ones under SubKey plus "_Pinned". Each value is named by its position: "0", "1" and so
 * on. AddFile and RemoveFile rewrite a stored key through SaveItem and then call LoadList, which
 * rebuilds the in-memory list from both keys with pinned entries first, so Items reflects the
 * registry after each change. VersionIndependend chooses between the shared user key and the
 * per-version application key, and SubKey has to be set before Load.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Microsoft.Win32;
using BriveVik.Common.Logging;
using BriveVik.Common.IO;
using BriveVik.Common.Registry;
using System.Linq;

namespace BriveVik.Common.Utilities.UI_Helper.MRUList
{
    /// <summary>
    /// One entry. Equality and hashing ignore the letter case of Filename, so pinned and unpinned
    /// entries for the same file match when LoadList merges them.
    /// </summary>
    public class MRUItem : IMRUItem
    {
        #region IMRUItem member
        public string Filename
        {
            get;
            set;
        }

        public bool Pinned
        {
            get;
            set;
        }

        public string GetFilename()
        {
            return UrlPath.GetFileName(Filename);
        }

        public string GetDirectoryName()
        {
            return UrlPath.GetDirectoryName(Filename);
        }

        public string GetNormalized()
        {
            return UrlPath.GetNormalized(Filename);
        }
        #endregion

        #region Object overrides

        /// <summary>
        /// Two items count as equal when the hashes of their lower-cased filenames match; a null
        /// Filename hashes to 0.
        /// </summary>
        public override bool Equals(object obj)
        {
            var em = obj as MRUItem;
            if (em != null)
                return GetHashCode() == em.GetHashCode();
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return Filename?.ToLowerInvariant()?.GetHashCode() ?? 0;
        }

        public override string ToString()
        {
            return Filename ?? "";
        }
        #endregion Object overrides
    }

    public class MRUList : Component, IDisposable, IMRUList
    {
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Registers with the designer container before initialising; a null container fails at the
        /// Add call.
        /// </summary>
        public MRUList(System.ComponentModel.IContainer container)
        {
            /// <summary>
            /// Required for Windows.Forms Class Composition Designer support
            /// </summary>
            container.Add(this);
            InitializeComponent();
        }

        public MRUList()
        {
            InitializeComponent();
        }

        public new void Dispose()
        {
            base.Dispose();
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Returns the backing list itself, so its contents change on every LoadList.
        /// </summary>
        public IEnumerable<IMRUItem> Items
        {
            get { return m_Files; }
        }

        #region Properties ------------------------------------------------------------------------------------------------------------------------
        protected bool insertSeperator = false;
        protected List<MRUItem> m_Files = new List<MRUItem>();
        /// <summary>
        /// No lower bound is enforced; a value of 0 or less makes SaveItem write no entries.
        /// </summary>
        protected int m_MaxItems = 5;
        /// <summary>
        /// True stores under the shared user key; false stores under
        /// Application.UserAppDataRegistry, whose path includes the product version.
        /// </summary>
        protected bool versionIndependend = true;
        protected string subKey = "MRU";

        /// <summary>
        /// Zeigt an, ob ein Trennstrich vor den Liste eingefügt werden soll
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(false)]
        public bool InsertSeperator { get { return insertSeperator; } set { insertSeperator = value; } }


        /// <summary>
        /// Maximale Anzahl an Dateien die in der Liste angezeigt werden
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(5)]
        public int MaxItems { get { return m_MaxItems; } set { m_MaxItems = value; } }

        [Category("Behavior")]
        [DefaultValue(true)]
        public bool VersionIndependend { get { return versionIndependend; } set { versionIndependend = value; } }

        /// <summary>
        /// Der Unterschlüssel unter dem die MRU gespeichert wird.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue("MRU")]
        public virtual string SubKey { get { return subKey; } set { subKey = value; } }

        /// <summary>
        /// Has to be called to read the registry; the constructors leave Items empty.
        /// </summary>
        public void Load()
        {
            LoadList();
        }
        #endregion Properties ------------------------------------------------------------------------------------------------------------------------

        #region MRUList load ------------------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Orders registry value names by numeric value and puts names that are not integers last,
        /// e.g. "2", "10", "x" keep that order, where string order would give "10", "2", "x".
        /// </summary>
        private static int SortNumeric(string s1, string s2)
        {
            if (!int.TryParse(s1, out var i1))
                i1 = int.MaxValue;
            if (!int.TryParse(s2, out var i2))
                i2 = int.MaxValue;
            return i1.CompareTo(i2);
        }

        protected void LoadList()
        {
            // Clearing first means that a registry failure below leaves an empty or partial list
            // rather than stale entries.
            m_Files.Clear();
            try
            {
                using (var key = OpenKey())
                {
                    if (key != null)
                    {
                        var names = key.GetValueNames().ToList();
                        names.Sort(SortNumeric);
                        foreach (var s in names)
                        {
                            string v = Convert.ToString(key.GetValue(s));
                            // Blank values are skipped, so gaps in the stored list do not produce
                            // empty items.
                            if (!string.IsNullOrWhiteSpace(v))
                                m_Files.Add(new MRUItem() { Filename = v, Pinned = false });
                        }
                    }
                }
                // Pinned entries replace matching unpinned ones and are moved to the front;
                // they keep their stored order, so the first pinned name ends up first.
                using (var key = OpenPinnedKey())
                {
                    if (key != null)
                    {
                        var names = key.GetValueNames().ToList();
                        names.Sort(SortNumeric);
                        int pos = 0;
                        foreach (var s in names)
                        {
                            string v = Convert.ToString(key.GetValue(s));
                            var eItem = new MRUItem() { Filename = v, Pinned = true };
                            // Remove uses MRUItem.Equals, so an unpinned copy that differs only in
                            // case is dropped before the pinned one is inserted at pos.
                            m_Files.Remove(eItem);
                            m_Files.Insert(pos++, eItem);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.TraceAndReportError(true, true);
            }
        }
        #endregion MRUList load ------------------------------------------------------------------------------------------------------------------------

        #region save and load list helpers
        /// <summary>
        /// Opens or creates the pinned key. The version-independent branch goes through the
        /// project's Registry helper; the other branch creates the subkey if it is missing.
        /// </summary>
        private RegistryKey OpenPinnedKey()
        {
            RegistryKey result = null;
            if (versionIndependend)
                result = Common.Registry.Registry.Default.OpenUserKey(subKey + "_Pinned", true);
            else
                result = System.Windows.Forms.Application.UserAppDataRegistry.CreateSubKey(subKey + "_Pinned");
            return result;
        }

        /// <summary>
        /// Removes the whole pinned key so the next write starts from an empty set of names; any
        /// exception is ignored.
        /// </summary>
        private void DeletePinnedKey()
        {
            try
            {
                if (versionIndependend)
                    Common.Registry.Registry.Default.RemovePath(subKey + "_Pinned");
                else
                    System.Windows.Forms.Application.UserAppDataRegistry.DeleteSubKey(subKey + "_Pinned", false);
            }
            catch
            {
            }
        }

        private RegistryKey OpenKey()
        {
            RegistryKey result = null;
            if (versionIndependend)
                result = Common.Registry.Registry.Default.OpenUserKey(subKey, true);
            else
                result = System.Windows.Forms.Application.UserAppDataRegistry.CreateSubKey(subKey);
            return result;
        }

        private void DeleteKey()
        {
            try
            {
                if (versionIndependend)
                    Common.Registry.Registry.Default.RemovePath(subKey);
                else
                    System.Windows.Forms.Application.UserAppDataRegistry.DeleteSubKey(subKey, false);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Read-modify-write of one stored list: reads the values in numeric order, drops every
        /// entry whose normalized path matches filename ignoring case, and puts filename first
        /// unless remove is true. It then deletes the key and rewrites the survivors as "0", "1"
        /// and so on. Deleting first removes names above the new count, e.g. a list shrinking from
        /// 5 to 4 entries would otherwise keep a stale "4".
        /// </summary>
        private void SaveItem(string filename, bool pinned, bool remove)
        {
            try
            {
                var llist = new List<string>();
                using (var key = pinned ? OpenPinnedKey() : OpenKey())
                {
                    // Without a key there is nothing to read or rewrite, so the method returns
                    // without writing.
                    if (key == null)
                        return;

                    var names = key.GetValueNames().ToList();
                    names.Sort(SortNumeric);
                    foreach (var s in names)
                    {
                        string v = Convert.ToString(key.GetValue(s));
                        if (!string.IsNullOrWhiteSpace(v))
                            llist.Add(v);
                    }
                }

                var fnNormalized = UrlPath.GetNormalized(filename);
                // Comparing normalized paths keeps one file from appearing twice under different
                // spellings; the new name is stored as given, not normalized.
                llist.RemoveAll(s => string.Equals(UrlPath.GetNormalized(s), fnNormalized, StringComparison.InvariantCultureIgnoreCase));
                if (!remove)
                    llist.Insert(0, filename);

                if (pinned)
                    DeletePinnedKey();
                else
                    DeleteKey();

                using (var key = pinned ? OpenPinnedKey() : OpenKey())
                {
                    if (key == null)
                        return;

                    int i = 0;
                    foreach (var v in llist)
                    {
                        // The check runs before writing, so at most MaxItems entries are
                        // written, e.g. five with the default of 5.
                        if (i >= MaxItems)
                            break;
                        key.SetValue(i.ToString(), v);
                        ++i;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.TraceAndReportError(true, true);
            }
        }
        #endregion save and load list helpers

        #region AddFile / RemoveFile ------------------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Fügt einen Eintrag in die MRU Liste hinzu.
        /// </summary>
        /// <param name="FileName">Dateiname der hinzugefügt werden soll.</param>
        /// <param name="pinned">True, wenn das Object immer vor den anderen Elementen angezeigt werden soll.</param>
        public void AddFile(string FileName, bool pinned = false)
        {
            // Blank names are ignored and nothing is written.
            if (string.IsNullOrWhiteSpace(FileName))
                return;

            // A pinned file is also written to the unpinned list, so it stays among the recent
            // files if it is later removed from the pinned list.
            SaveItem(FileName, false, false);
            if (pinned)
                SaveItem(FileName, true, false);

            // Reloading rebuilds Items from the registry so that it reflects both writes.
            LoadList();
        }

        /// <summary>
        /// Entfern eine Datei aus der MRU Liste
        /// </summary>
        /// <param name="FileName">Dateiname der entfernt werden soll</param>
        public void RemoveFile(string FileName, bool pinned = false)
        {
            var item = new MRUItem() { Filename = FileName };
            // Only the list chosen by pinned is changed. Removing a pinned file with pinned false
            // leaves its pinned entry, which LoadList keeps at the front.
            SaveItem(FileName, pinned, true);
            LoadList();
        }
        #endregion AddFile / RemoveFile ------------------------------------------------------------------------------------------------------------------------

        /// <summary>
        /// Maps an extension to a per-extension subkey, e.g. ".pdf" or "pdf" gives "MRU\PDF"; null
        /// or empty throws ArgumentNullException.
        /// </summary>
        public static string GetMRUSubkeyForExtension(string ext)
        {
            if (string.IsNullOrEmpty(ext))
            {
                throw new ArgumentNullException("ext");
            }
            ext = ext.TrimStart('.');
            return "MRU\\" + ext.ToUpper();
        }

        /// <summary>
        /// SubKey is set before Load, so the new list reads that extension's stored entries.
        /// </summary>
        public static MRUList GetMRUListForExtension(string ext)
        {
            var subkey = GetMRUSubkeyForExtension(ext);
            var l = new MRUList() { SubKey = subkey };
            l.Load();
            return l;
        }
    }
}
