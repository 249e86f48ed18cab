using System.ComponentModel;
using System.Linq;

namespace BriveVik.Data.Common.Scripting
{
    /// <summary>Ordnet eine Eigenschaft dem Kategorienamen <c>[.]</c> zu. Dies sorgt im <see cref="PropertyGrid" /> dafür,
    /// dass diese Eigenschaft gesondert von den anderen angezeigt wird.</summary>
    public class CategoryThisAttribute : CategoryAttribute
    {
        /// <summary>
        /// The category name "[.]" is what sets these properties apart in the grid, so changing it
        /// also changes how they are grouped.
        /// </summary>
        public CategoryThisAttribute() : base("[.]")
        {
        }

        /// <summary>
        /// This only finds this exact attribute type; an ordinary CategoryAttribute with the same
        /// name does not count.
        /// </summary>
        public static bool IsSet(PropertyDescriptor pd)
        {
            return pd.Attributes.OfType<CategoryThisAttribute>().Any();
        }
    }
}
