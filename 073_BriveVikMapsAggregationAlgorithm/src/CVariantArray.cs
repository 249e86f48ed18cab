/*
 * A list of VARIANT values with no members of its own.
 */
using System.Collections.Generic;

namespace BriveVik.Maps.Aggregation.Algorithms
{
    public class CVariantArray : List<VARIANT>
    {
    }
}
