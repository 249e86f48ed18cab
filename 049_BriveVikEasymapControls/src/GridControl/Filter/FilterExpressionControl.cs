using BriveVik.Data.Common;

using System.Resources;


namespace BriveVik.Easymap.Controls.GridControl.Filter
{
    /// <summary>
    /// Filtervarianten
    /// </summary>
    public enum FilterListMode : int
    {
        /// <summary>
        /// Listed values are filtered out.
        /// </summary>
        Exclude = 0,
        /// <summary>
        /// Only listed values are kept.
        /// </summary>
        Include = 1
    }
}

namespace BriveVik.Easymap.Controls.GridControl
{
    /// <summary>
    /// Funktionen zur Erzeugung einer einfachen Filterung
    /// </summary>
    enum SimpleFilterExpressionType : int
    {
        /// <summary>
        /// Comparison used when building a simple filter expression.
        /// </summary>
        equal = 0, unequal = 1, smaller = 2, greater = 3
    }

}
