/*
 * Lets the key column be chosen from the available names. A preferred name is offered through
 * SupportsPreferredKeyColumn and GetPreferredKeyColumnName.
 */
using System.Collections.Generic;

namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IHasSelectableKeyColumn
    {
        #region Interface IHasSelectableKeyColumn

        IEnumerable<string> AvalailableKeyColumnNames { get; }

        string KeyColumnName { get; set; }
        bool SupportsPreferredKeyColumn { get; }

        string GetPreferredKeyColumnName();

        #endregion
    }
}
