namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Element of an area layer (<see cref="ILogicalAreaLayer"/>).
    /// </summary>
    public interface IElementArea : ILayerElement, INameProperty
    {
    }

    /// <summary>
    /// Element of a border layer (<see cref="ILogicalBorderLayer"/>, <see cref="ILogicalDeadBorderLayer"/>).
    /// </summary>
    public interface IElementBorder : ILayerElement
    {
    }

    /// <summary>
    /// Element of a point layer (<see cref="ILogicalPointLayer"/>).
    /// </summary>
    public interface IElementPoint : ILayerElement
    {
    }

    /// <summary>
    /// Element of an area text layer (<see cref="ILogicalAreatextLayer"/>).
    /// </summary>
    public interface IElementAreatext : ILayerElement
    {
    }

    /// <summary>
    /// Symbol point of an area (<see cref="ILogicalAreasymbolLayer"/>).
    /// </summary>
    public interface IElementAreasymbol : ILayerElement
    {
    }

    /// <summary>
    /// Text placed along a border, at one or more points (<see cref="ILogicalBordertextLayer"/>).
    /// </summary>
    public interface IElementBordertext : ILayerElement
    {
        uint PointCount { get; }

        /// <summary>
        /// The n-th placement of the text (an <see cref="IElementBordertextPoint"/>).
        /// </summary>
        ILayerElement GetPoint(uint n);
    }

    /// <summary>
    /// One placement of a border text.
    /// </summary>
    public interface IElementBordertextPoint : ILayerElement
    {
    }

    /// <summary>
    /// Element of a decoration layer (<see cref="ILogicalDecorationLayer"/>).
    /// </summary>
    public interface IElementDecoration : ILayerElement
    {
    }
}
