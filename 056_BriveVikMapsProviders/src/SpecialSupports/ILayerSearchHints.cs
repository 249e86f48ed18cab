/*
 * Decides for each property descriptor whether that property is included in search.
 */
using System.ComponentModel;

namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface ILayerSearchHints
    {
        #region Interface ILayerSearchHints

        bool IncludeInSearch(PropertyDescriptor pd);
        #endregion
    }
}
