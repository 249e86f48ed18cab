/*
 * Proposes connection strings for additional layers as a sequence of
 * AdditionalLayersProposalResult items.
 */
namespace BriveVik.Maps.Providers.SpecialSupports
{

    public interface IAdditionalLayersProposal
    {
        #region Interface IAdditionalLayersProposal

        System.Collections.Generic.IEnumerable<AdditionalLayersProposalResult> GetProposedAdditionalLayerConnectionStrings();
        #endregion
    }

}
