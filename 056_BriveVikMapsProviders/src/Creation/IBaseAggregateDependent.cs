/*
 * Gives read and write access to a set of logical layers called base aggregates.
 */
using System.Collections.Generic;

namespace BriveVik.Maps.Providers.Creation
{
    public interface IBaseAggregateDependent
    {
        #region Interface IBaseAggregateDependent

        IEnumerable<ILogicalLayer> BaseAggregates { get; set; }

        #endregion
    }

}
