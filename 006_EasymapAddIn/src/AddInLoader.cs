/*
 * Finds add-ins through MEF and runs their lifecycle from one shared instance. Initialize builds
 * an aggregate catalog from the program's own Easymap.AddIn types and from DLLs in several AddIns
 * folders. It wraps that in a catalog that drops parts named in the machine or user exclusion
 * list, composes the container and calls Initialize on each imported IAddIn. The exclusion lists
 * are shared state: the filter and the dialog page read and edit them, and SaveExclusionList
 * writes only the user list back.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using System.Windows.Forms;
using Easymap.AddIn.Data.Provider;

namespace Easymap.AddIn
{
    internal sealed class AddInLoader : MarshalByRefObject
    {
        public static readonly AddInLoader Current = new AddInLoader();

        /// <summary>
        /// Holds the AddIns folder under the common and the per-user application data paths, and
        /// the same folder one level above each.
        /// </summary>
        private List<string> SearchPaths;
        private bool m_Initialized;

        private AddInLoader()
        {
            SearchPaths = new List<string>();
            string s1 = System.Windows.Forms.Application.CommonAppDataPath;
            string s2 = System.Windows.Forms.Application.LocalUserAppDataPath;
            SearchPaths.Add(Path.Combine(s1, "AddIns"));
            SearchPaths.Add(Path.Combine(s2, "AddIns"));
            try
            {
                // GetDirectoryName removes the last segment of each data path, so add-ins placed
                // one level higher are found as well; an error here only drops these two paths.
                s1 = Path.GetDirectoryName(s1);
                s2 = Path.GetDirectoryName(s2);
                SearchPaths.Add(Path.Combine(s1, "AddIns"));
                SearchPaths.Add(Path.Combine(s2, "AddIns"));
            }
            catch (Exception e)
            {
                TraceHelper.TraceAndReportError(e);
            }
        }

        public CompositionContainer Container { get; private set; }

        /// <summary>
        /// ComposeParts fills this with one shared instance per exported IAddIn, and recomposition
        /// is allowed, so the set can change when the catalog changes.
        /// </summary>
        [ImportMany( AllowRecomposition = true, RequiredCreationPolicy = CreationPolicy.Shared) ]
        private IEnumerable<IAddIn> AddIns { get; set; }
    
        public IEnumerable<Lazy<UserDataProvider>> UserDataProviders
        {
            // Needs Initialize to have run, because Container is null until then.
            get { return Current.Container.GetExports<UserDataProvider>(); }
        }

        /// <summary>
        /// Both lists are null until InitExclusionList runs, which the FilteredCatalog constructor
        /// does during Initialize.
        /// </summary>
        public List<string> UserExcludedTypes { get; private set; }
        public List<string> CommonExcludedTypes { get; private set; }

        public void Initialize()
        {
            var catalog = new AggregateCatalog();
            LoadAddInAssemblies(catalog);
            // Building the filtered catalog loads the exclusion lists, so filtering starts from
            // the registry state at this point.
            var filteredCatalog = new FilteredCatalog(catalog);

            Container = new CompositionContainer(filteredCatalog);
            Container.ComposeParts(this);

            // Each add-in is initialized on its own: an exception is traced and the others still
            // run. The traced name is taken from the first ExportAttribute of the class when that
            // attribute is an IAddInDescription, and is null otherwise.
            foreach (var addin in AddIns)
            {
                try
                {
                    object[] attr = addin.GetType().GetCustomAttributes(typeof(ExportAttribute), false);
                    string name = null;
                    if (attr != null && attr.Length > 0 && attr[0] is IAddInDescription)
                        name = ((IAddInDescription)attr[0]).Name;

                    Trace.TraceInformation("AddInLoader Initialize: AddIn: {0}, {1}", addin.GetType().FullName, name);
                    addin.Initialize();
                }
                catch (Exception ex)
                {
                    TraceHelper.TraceError("AddInLoader Initialize", ex);
                }
            }

            m_Initialized = true;
        }

        private void LoadAddInAssemblies(AggregateCatalog catalog)
        {
            // The order sets precedence: the program's own types come first, then the startup
            // folder, then the data folders. A DLL file name, compared without case, is taken only
            // from the first folder that yields a catalog for it.
            catalog.Catalogs.Add(CreateOwnCatalog());

            var searchPathList = new List<string>();
            searchPathList.Add(Path.Combine(System.Windows.Forms.Application.StartupPath, "AddIns"));
            searchPathList.AddRange(SearchPaths);
            var addInFileNameList = new List<string>();

            foreach (var sPath in searchPathList)
            {
                try
                {
                    if (!Directory.Exists(sPath))
                        continue;

                    foreach (string sFile in Directory.EnumerateFiles(sPath, "*.dll", SearchOption.TopDirectoryOnly))
                    {
                        string name = Path.GetFileName(sFile).ToLowerInvariant();

                        if (addInFileNameList.Contains(name))
                            continue;

                        var catalogItem = LoadAddInAssembly(sFile);
                        if (catalogItem != null)
                        {
                            addInFileNameList.Add(name);
                            catalog.Catalogs.Add(catalogItem);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A folder that fails is logged and skipped, and DLLs already added from it
                    // stay in the catalog.
                    TraceHelper.TraceInformation(String.Format("LoadAddInAssemblies: Path: {0}", sPath), ex);
                }
            }
        }

        // The add-in API was an assembly of its own and its catalog held only its types; in the one program
        // assembly those are the Easymap.AddIn namespaces (other types may rest on WPF, which Mono lacks).
        private static ComposablePartCatalog CreateOwnCatalog()
        {
            Type[] types;
            try
            {
                types = typeof(AddInLoader).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // If some types cannot be loaded, the ones that did load are kept instead of
                // failing the whole catalog.
                types = ex.Types.Where(t => t != null).ToArray();
            }
            // The ordinal prefix test also takes namespaces below it, such as
            // Easymap.AddIn.Data.Provider.
            return new TypeCatalog(types.Where(t => t.Namespace != null && t.Namespace.StartsWith("Easymap.AddIn", StringComparison.Ordinal)));
        }

        private AssemblyCatalog LoadAddInAssembly(string filename)
        {
            try
            {
                AssemblyCatalog catalog = new AssemblyCatalog(filename);

                // An assembly whose types cannot all be loaded throws here, so it is logged as a
                // warning and null is returned instead of a catalog.
                Type[] types = catalog.Assembly.GetTypes();
                try
                {
                    return catalog;
                }
                finally
                {
                    types = null;
                }
            }
            catch (Exception ex)
            {
                TraceHelper.TraceWarning(String.Format("LoadAddInAssembly: Path: {0}", filename), ex);
            }
            return null;
        }

        public void UnInitialize()
        {
            // Does nothing before composition, while AddIns is still null.
            if (AddIns == null)
                return;
            foreach (IAddIn a in AddIns)
            {
                try
                {
                    a.UnInitialize();
                }
                catch (Exception ex)
                {
                    TraceHelper.TraceError(ex);
                }
            }
            m_Initialized = false;
        }

        public void Clear()
        {
            if (m_Initialized)
                UnInitialize();

            // Clear always ends with an empty list, so a later UnInitialize finds nothing to call.
            AddIns = new List<IAddIn>();
        }

        public void InitExclusionList()
        {
            UserExcludedTypes = new List<string>();
            CommonExcludedTypes = new List<string>();

            try
            {
                // The machine list comes from machine-wide settings and the user list from
                // per-user settings, each as names split on semicolons, e.g. "A;B" gives A and B.
                // A read error leaves that list empty.
                string value = Registry.Default.ReadValueMachine("AddIns", "ExclusionList", "");
                if (!String.IsNullOrEmpty(value))
                    CommonExcludedTypes.AddRange(value.Split(';'));
            }
            catch (Exception ex)
            {
                TraceHelper.TraceInformation(ex);
            }
            try
            {
                string value = Registry.Default.ReadValueUser("AddIns", "ExclusionList", "");
                if (!String.IsNullOrEmpty(value))
                    UserExcludedTypes.AddRange(value.Split(';'));
            }
            catch (Exception ex)
            {
                TraceHelper.TraceInformation(ex);
            }
        }

        public void SaveExclusionList()
        {
            try
            {
                // Only the user list is written, joined by semicolons with empty entries skipped,
                // e.g. A, "", B becomes "A;B"; the machine list is never written here.
                string exclusionList = "";
                foreach (string s in UserExcludedTypes)
                {
                    if (String.IsNullOrEmpty(s))
                        continue;

                    if (!String.IsNullOrEmpty(exclusionList))
                        exclusionList += ";";
                    exclusionList += s;
                }
                Registry.Default.WriteValue("AddIns", "ExclusionList", exclusionList);
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex);
            }
        }

        /// <summary>
        /// Wraps the aggregate catalog, hides every part whose name is in either exclusion list and
        /// passes the inner catalog's change events through.
        /// </summary>
        class FilteredCatalog : ComposablePartCatalog, INotifyComposablePartCatalogChanged
        {
            private readonly ComposablePartCatalog _inner;
            private readonly INotifyComposablePartCatalogChanged _innerNotifyChange;
            private readonly IQueryable<ComposablePartDefinition> _partsQuery;

            public FilteredCatalog(ComposablePartCatalog inner)
            {
                _inner = inner;
                _innerNotifyChange = inner as INotifyComposablePartCatalogChanged;
                // The query is deferred, so Filter runs each time Parts is enumerated and sees the
                // lists as they are then, including edits made in the dialog.
                _partsQuery = inner.Parts.Where(def => Filter(def));
                // Loads the exclusion lists before Filter can run, since Filter reads both lists.
                AddInLoader.Current.InitExclusionList();
            }

            private bool Filter(ComposablePartDefinition definition)
            {
                // The machine list is tested first and a match returns at once; the user list is
                // only checked when the machine list does not name the part.
                bool result = !AddInLoader.Current.CommonExcludedTypes.Contains(((ICompositionElement)definition).PartName());
                if (!result)
                    return result;

                return !AddInLoader.Current.UserExcludedTypes.Contains(((ICompositionElement)definition).PartName());
            }

            public override IQueryable<ComposablePartDefinition> Parts { get { return _partsQuery; } }

            #region INotifyComposablePartCatalogChanged Members

            public event EventHandler<ComposablePartCatalogChangeEventArgs> Changed
            {
                // If the inner catalog does not send notifications, subscriptions are dropped
                // without effect.
                add { if (_innerNotifyChange != null) _innerNotifyChange.Changed += value; }
                remove { if (_innerNotifyChange != null) _innerNotifyChange.Changed -= value; }
            }

            public event EventHandler<ComposablePartCatalogChangeEventArgs> Changing
            {
                add { if (_innerNotifyChange != null) _innerNotifyChange.Changing += value; }
                remove { if (_innerNotifyChange != null) _innerNotifyChange.Changing -= value; }
            }

            #endregion
        }
    }
}
