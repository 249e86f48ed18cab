using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.Dialogs.DocInfo
{
    /// <summary>
    /// The external resources (files, services) a document depends on.
    /// </summary>
    public static class ExternalResourcesPage
    {
        /// <summary>
        /// Collects the external resources of every live (not deleted) object of the document that
        /// depends on some; each resource is listed once.
        /// </summary>
        public static IEnumerable<IExternalResource> GetDependencies(EMDocument doc)
        {
            var result = new List<IExternalResource>();
            if (doc?.RunningObjectTable == null)
            {
                return result;
            }
            foreach (ILTComponent item in doc.RunningObjectTable)
            {
                if (item == null || item.Deleted)
                {
                    continue;
                }
                if (item is IExternalResourceDependent dependent)
                {
                    var resources = dependent.GetExternalResources();
                    if (resources != null)
                    {
                        result.AddRange(resources.Where(_r => _r != null && !result.Contains(_r)));
                    }
                }
            }
            return result;
        }
    }
}
