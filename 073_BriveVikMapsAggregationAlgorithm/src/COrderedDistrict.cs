/*
 * Sort record for a district: vgl orders records ascending by sort1, then by sort2. Both arguments
 * are cast to COrderedDistrict. If a NaN key makes both comparisons false, the records count as
 * equal.
 */
namespace BriveVik.Maps.Aggregation.Algorithms;

internal class COrderedDistrict
{
    public float sort1;
    public float sort2;
    public uint dwDistrikt;

    public static int vgl(object? ptr1, object? ptr2)
    {
        var elem1 = (COrderedDistrict)ptr1!;
        var elem2 = (COrderedDistrict)ptr2!;
        if (elem1.sort1 < elem2.sort1)
            return -1;
        if (elem1.sort1 > elem2.sort1)
            return 1;
        if (elem1.sort2 < elem2.sort2)
            return -1;
        if (elem1.sort2 > elem2.sort2)
            return 1;
        return 0;
    }
}
