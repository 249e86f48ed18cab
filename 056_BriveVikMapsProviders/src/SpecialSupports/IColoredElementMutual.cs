using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.SpecialSupports
{
    /// <summary>
    /// Element whose fill can be set from outside.
    /// </summary>
    public interface IColoredElementMutual : IColoredElement
    {
        void SetBrush(Brush b);
    }
}
