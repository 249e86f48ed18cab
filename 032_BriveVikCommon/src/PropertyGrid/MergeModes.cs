/*
 * Defines an enumeration with two modes, Union and Intersect.
 */
namespace BriveVik.Common.PropertyGrid
{
    public enum MergeModes
    {
        Union,
        Intersect,
    }

}
