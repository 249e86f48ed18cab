namespace BriveVik.Maps.Providers.Creation
{
    /// <summary>
    /// An object witch provides a pysical map creator. For example this object can be a layer
    /// </summary>
    public interface IPhysicalMapCreatorProvider
    {
        /// <summary>
        /// Returns the creator supplied by this object, for example a layer.
        /// </summary>
        IPhysicalMapCreator GetPhysicalMapCreator();
    }
}
