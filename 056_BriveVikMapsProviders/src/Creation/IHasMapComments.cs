/*
 * Exposes read-only MapComments for an implementing object.
 */
namespace BriveVik.Maps.Providers.Creation
{
    public interface IHasMapComments
    {
        MapComments MapComments { get; }
    }
}
