/*
 * List of document locations, used per layer for location copies.
 */
using BriveVik.Common.Winforms;
using System.Collections.Generic;

namespace BriveVik.Maps.Aggregation.Algorithms
{
    public class StandortArray : List<CDMLocation>
    {
    }
}
