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
        Inherited,

        [Description("Das Objekt wird ohne jede Maske dargestellt")]
        ShowNoMaskAtAll,

        /// <summary>Ungemaskt, die ganze Welt (= ShowNoMaskAtAll).</summary>
        UnmaskedFullWorld = ShowNoMaskAtAll,

        /// <summary>Eigene Maske (= Default).</summary>
        Own = Default,
        Self = Default,
        /// <summary>Abweichende, eigene Maske; ohne Maske wird nichts maskiert (= Default).</summary>
        Exclude = Default,
        Hide = Default,
        Overlays = Default,
        Intersection = Default,

        /// <summary>Maske des übergeordneten Objekts (= Inherited).</summary>
        FollowParent = Inherited,
        Inherit = Inherited,
        Normal = Inherited,
        None = Inherited,
        Underys = Inherited,
        Add = Inherited
    }
}
