/*
 * A named list of CAreaID values that adds no members of its own.
 */
namespace BriveVik.Maps.Aggregation.Algorithms
{
    using System.Collections.Generic;

    public class CAreaIDArray : List<CAreaID>
    {
    }
}
