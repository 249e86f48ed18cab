/*
 * Governs changing a physical layer reference: AllowChange reports whether a change is allowed,
 * and PhysicalLayerID holds the key as an object.
 */
namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IChangeablePhysicalMapLayer
    {
        #region Interface IChangeablePhysicalMapLayer

        bool AllowChange();
        /// <summary>
        /// Interner Schlüssel wie von Implementierung bereitgestellt.
        /// </summary>
        object PhysicalLayerID
        {
            get;
            set;
        }

        #endregion Interface IChangeablePhysicalMapLayer
    }
}
