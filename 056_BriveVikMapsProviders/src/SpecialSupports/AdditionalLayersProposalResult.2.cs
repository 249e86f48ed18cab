namespace BriveVik.Maps.Providers.SpecialSupports
{
    /// <summary>
    /// Proposed extra layer, given as a description and a connection string.
    /// </summary>
    public struct AdditionalLayersProposalResult
    {
        #region Constructors

        public AdditionalLayersProposalResult(string desc, string connstr)
        {
            this.Description = desc;
            this.ConnectionString = connstr;
        }
        #endregion

        #region Members

        public string Description, ConnectionString;

        #endregion
    }

    /// <summary>
    /// Proposes extra layers to connect to.
    /// </summary>
    public interface IAdditionalLayersProposal
    {
        #region Interface IAdditionalLayersProposal

        System.Collections.Generic.IEnumerable<AdditionalLayersProposalResult> GetProposedAdditionalLayerConnectionStrings();
        #endregion
    }

}
