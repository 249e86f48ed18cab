/*
 * Lists the LayerElementsRanges an object supports and sets one of them as its current range.
 */
using System.Collections.Generic;

namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IModifyLayerElementsRanges
    {
        #region Interface IModifyLayerElementsRanges

        IEnumerable<LayerElementsRanges> GetSupportedLayerElementsRanges();
        void SetLayerElementsRange(LayerElementsRanges layerElementsRanges);
        #endregion
    }
}
