namespace BriveVik.Maps.Providers.Data.References {
    using BriveVik.Projection;

    /// <summary>
    /// Defines the basic reference, that can access the source- and destination-structures of the reference.
    /// </summary>
    public interface IIntegratedReference {
        /// <summary>
        /// Gets the source <see cref="IGeographicStructure"/>-object.
        /// </summary>
        /// <value>The source.</value>
        IGeographicStructure Source { get; }
        /// <summary>
        /// Gets the destination <see cref="IGeographicStructure"/>-object.
        /// </summary>
        /// <value>The destination.</value>
        IGeographicStructure Destination { get; }
        /// <summary>
        /// Gets the list-based mapping that links rows of the source to rows of the destination,
        /// together with the column names used on each side.
        /// </summary>
        IListReference ListReference { get; }
        /// <summary>
        /// Gets whether this reference is an identity link between source and destination.
        /// </summary>
        bool IsIdentity { get; }
    }
}
