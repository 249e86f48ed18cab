using System.ComponentModel;

namespace BriveVik.Maps.Providers.Masks
{
    /// <summary>
    /// Tells whether an object uses its own mask or its parent's mask.
    /// </summary>
    public enum MaskMode
    {
        [Description("Das Objekt definiert seine Maske selbst")]
        Default,

        [Description("Das Objekt definiert selbst keine Maske, sondern übernimmt die Maske des übergeordneten Objekts")]
        Inherited
    }
}
