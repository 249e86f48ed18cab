/*
 * Sets an entity name; it is the writable counterpart of IGeographicStructure.GetEntityName, and
 * both take EntityNameArgs.
 */
namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IHasEditableEntityNames
    {
        #region Interface IHasEditableEntityNames

        void SetEntityName(EntityNameArgs ena, string s);
        #endregion
    }
}
