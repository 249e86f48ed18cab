using System;
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Layer whose elements are drawn in colours of their own (<see cref="IColoredElement"/>), e.g.
    /// for area legends.
    /// </summary>
    public interface IColoredLayer
    {
    }

    /// <summary>
    /// Element drawn with a fill of its own.
    /// </summary>
    public interface IColoredElement
    {
        Brush Brush { get; }

        /// <summary>
        /// Reports changes of the colours; may be null.
        /// </summary>
        IColoredElementChangedNotifier ChangeNotifier { get; }
    }

    /// <summary>
    /// Reports that the colours of the elements have changed.
    /// </summary>
    public interface IColoredElementChangedNotifier
    {
        event EventHandler ColoredElementChanged;
    }
}
