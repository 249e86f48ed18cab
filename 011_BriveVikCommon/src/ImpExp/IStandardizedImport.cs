using System.Data;

namespace BriveVik.Common.ImpExp
{
    /// <summary>
    /// Trims sources data into a standard shape and manages fields usage
    /// </summary>
    public interface IStandardizedImport
    {
        /// <summary>
        /// Adds a new destination usage
        /// </summary>
        void AddUsage(IUsage usg);

        /// <summary>
        /// Clears the destination usages
        /// </summary>
        void ClearUsages();

        /// <summary>
        /// Default usage for fields which are not associated with an other usage
        /// </summary>
        IUsage DefaultUsage { set; }

        /// <summary>
        /// Creates a standardized table and removes unassociated columns
        /// </summary>
        /// <returns>view structured table</returns>
        bool Import(out DataTable dt, out UsageAssign[] usageAssigns);
    }
}
