using System.Collections.Generic;
using BriveVik.Easymap.Publisher.Model.Treeview.Interfaces;

namespace BriveVik.Easymap.Publisher
{
    /// <summary>
    /// Search in the publisher model tree from one of its models.
    /// </summary>
    internal static class ModelExtensions
    {
        /// <summary>
        /// All models of type T below model (see SurrogateWorker.FindByType).
        /// </summary>
        public static List<T> FindByType<T>(this IModelWithChilds model)
        {
            return SurrogateWorker.FindByType<T>(model);
        }
    }
}
