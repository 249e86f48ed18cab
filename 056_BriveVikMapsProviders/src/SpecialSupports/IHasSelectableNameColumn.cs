/*
 * Lets the name column be chosen from the available column names, as IHasSelectableKeyColumn does
 * for keys.
 */
using System.Collections.Generic;

namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IHasSelectableNameColumn
    {
        #region Interface IHasSelectableNameColumn

        IEnumerable<string> AvalailableNameColumnNames { get; }

        string NameColumnName { get; set; }
        #endregion
    }
}
