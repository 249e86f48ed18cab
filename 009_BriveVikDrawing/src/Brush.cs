/*
 * Defines the abstract cloneable Brush base, which gets per-owner caching from CachedObject, and a
 * Brushes registry that hands out one shared SolidBrush per Color. It also adds an extension that
 * tests a brush for transparency. Every named property calls FromColor. On the first request for a
 * color, FromColor creates a SolidBrush, clears its isModifiable flag and stores it in a static
 * dictionary. Later requests for an equal color, whether through a property or through FromColor
 * directly, get that same instance back. The dictionary is the only state these members share, and
 * it lives for the whole process.
 */
using System;
using System.Collections.Generic;

namespace BriveVik.Drawing
{
    /// <summary>
    /// Subclasses must supply Clone, and each one decides what a copy carries over. The caching
    /// flag goes unchanged to CachedObject, which uses it to decide whether GetCached reuses its
    /// stored internal object.
    /// </summary>
    public abstract class Brush : CachedObject, ICloneable
    {
        /// <summary>
        /// With caching set to false, every GetCached call on the brush throws away the previous
        /// internal object and builds a new one.
        /// </summary>
        protected Brush(bool caching = true) : base(caching)
        {
        }

        /// <summary>
        /// The return type is object because ICloneable requires it, so callers must cast the
        /// result back to Brush or to the concrete subclass.
        /// </summary>
        public abstract object Clone();
    }

    /// <summary>
    /// The constructor is private and every other member is static, so the class works only as a
    /// namespace for shared brushes and cannot be created from outside.
    /// </summary>
    public sealed class Brushes
    {
        /// <summary>
        /// Entries are keyed by Color, so two Color values that compare equal share one brush.
        /// Nothing ever removes an entry, so the dictionary grows by one brush for each distinct
        /// color ever requested.
        /// </summary>
        static Dictionary<Color, Brush> brushes = new Dictionary<Color, Brush>();
        /// <summary>
        /// Private, so no code outside this class can create a Brushes instance.
        /// </summary>
        private Brushes()
        {
        }

        /// <summary>
        /// Returns the shared brush for any color, not only the named ones, so other code in the
        /// assembly can reuse the same cache. For example, the first call with Color.Red misses,
        /// creates, flags and stores a SolidBrush. A second call finds that entry and returns the
        /// same reference, so two reads of Brushes.Red are equal by reference.
        /// </summary>
        internal static Brush FromColor(Color c)
        {
            // One lookup handles both cases. On a miss, brush comes back null and is replaced
            // below.
            if (!brushes.TryGetValue(c, out Brush brush))
            {
                // The as-cast on the next line cannot yield null, because the object was created
                // as a SolidBrush on this very line.
                brush = new SolidBrush(c);
                (brush as SolidBrush).isModifiable = false;
                // The brush is stored only after its flag has been cleared. Within one thread, a
                // brush handed out from the cache is therefore already marked non-modifiable.
                brushes[c] = brush;
            }
            // On a hit this is the instance stored by the first request, so changes made through
            // it affect every holder of that color's shared brush.
            return brush;
        }

        #region automatisch erstellte Eigenschaften

        /// <summary>
        /// These getters keep no field of their own. Each read costs one dictionary lookup, and the
        /// first read of a color creates that color's brush.
        /// </summary>
        public static Brush Transparent
        {
            get { return Brushes.FromColor(Color.Transparent); }
        }

        public static Brush AliceBlue
        {
            get { return Brushes.FromColor(Color.AliceBlue); }
        }

        public static Brush AntiqueWhite
        {
            get { return Brushes.FromColor(Color.AntiqueWhite); }
        }

        public static Brush Aqua
        {
            get { return Brushes.FromColor(Color.Aqua); }
        }

        public static Brush Aquamarine
        {
            get { return Brushes.FromColor(Color.Aquamarine); }
        }

        public static Brush Azure
        {
            get { return Brushes.FromColor(Color.Azure); }
        }

        public static Brush Beige
        {
            get { return Brushes.FromColor(Color.Beige); }
        }

        public static Brush Bisque
        {
            get { return Brushes.FromColor(Color.Bisque); }
        }

        /// <summary>
        /// Returns the same object as FromColor(Color.Black), so reference comparisons with brushes
        /// taken from either path come out equal.
        /// </summary>
        public static Brush Black
        {
            get { return Brushes.FromColor(Color.Black); }
        }

        public static Brush BlanchedAlmond
        {
            get { return Brushes.FromColor(Color.BlanchedAlmond); }
        }

        public static Brush Blue
        {
            get { return Brushes.FromColor(Color.Blue); }
        }

        public static Brush BlueViolet
        {
            get { return Brushes.FromColor(Color.BlueViolet); }
        }

        public static Brush Brown
        {
            get { return Brushes.FromColor(Color.Brown); }
        }

        public static Brush BurlyWood
        {
            get { return Brushes.FromColor(Color.BurlyWood); }
        }

        public static Brush CadetBlue
        {
            get { return Brushes.FromColor(Color.CadetBlue); }
        }

        public static Brush Chartreuse
        {
            get { return Brushes.FromColor(Color.Chartreuse); }
        }

        public static Brush Chocolate
        {
            get { return Brushes.FromColor(Color.Chocolate); }
        }

        public static Brush Coral
        {
            get { return Brushes.FromColor(Color.Coral); }
        }

        public static Brush CornflowerBlue
        {
            get { return Brushes.FromColor(Color.CornflowerBlue); }
        }

        public static Brush Cornsilk
        {
            get { return Brushes.FromColor(Color.Cornsilk); }
        }

        public static Brush Crimson
        {
            get { return Brushes.FromColor(Color.Crimson); }
        }

        public static Brush Cyan
        {
            get { return Brushes.FromColor(Color.Cyan); }
        }

        public static Brush DarkBlue
        {
            get { return Brushes.FromColor(Color.DarkBlue); }
        }

        public static Brush DarkCyan
        {
            get { return Brushes.FromColor(Color.DarkCyan); }
        }

        public static Brush DarkGoldenrod
        {
            get { return Brushes.FromColor(Color.DarkGoldenrod); }
        }

        public static Brush DarkGray
        {
            get { return Brushes.FromColor(Color.DarkGray); }
        }

        public static Brush DarkGreen
        {
            get { return Brushes.FromColor(Color.DarkGreen); }
        }

        public static Brush DarkKhaki
        {
            get { return Brushes.FromColor(Color.DarkKhaki); }
        }

        public static Brush DarkMagenta
        {
            get { return Brushes.FromColor(Color.DarkMagenta); }
        }

        public static Brush DarkOliveGreen
        {
            get { return Brushes.FromColor(Color.DarkOliveGreen); }
        }

        public static Brush DarkOrange
        {
            get { return Brushes.FromColor(Color.DarkOrange); }
        }

        public static Brush DarkOrchid
        {
            get { return Brushes.FromColor(Color.DarkOrchid); }
        }

        public static Brush DarkRed
        {
            get { return Brushes.FromColor(Color.DarkRed); }
        }

        public static Brush DarkSalmon
        {
            get { return Brushes.FromColor(Color.DarkSalmon); }
        }

        public static Brush DarkSeaGreen
        {
            get { return Brushes.FromColor(Color.DarkSeaGreen); }
        }

        public static Brush DarkSlateBlue
        {
            get { return Brushes.FromColor(Color.DarkSlateBlue); }
        }

        public static Brush DarkSlateGray
        {
            get { return Brushes.FromColor(Color.DarkSlateGray); }
        }

        public static Brush DarkTurquoise
        {
            get { return Brushes.FromColor(Color.DarkTurquoise); }
        }

        public static Brush DarkViolet
        {
            get { return Brushes.FromColor(Color.DarkViolet); }
        }

        public static Brush DeepPink
        {
            get { return Brushes.FromColor(Color.DeepPink); }
        }

        public static Brush DeepSkyBlue
        {
            get { return Brushes.FromColor(Color.DeepSkyBlue); }
        }

        public static Brush DimGray
        {
            get { return Brushes.FromColor(Color.DimGray); }
        }

        public static Brush DodgerBlue
        {
            get { return Brushes.FromColor(Color.DodgerBlue); }
        }

        public static Brush Firebrick
        {
            get { return Brushes.FromColor(Color.Firebrick); }
        }

        public static Brush FloralWhite
        {
            get { return Brushes.FromColor(Color.FloralWhite); }
        }

        public static Brush ForestGreen
        {
            get { return Brushes.FromColor(Color.ForestGreen); }
        }

        public static Brush Fuchsia
        {
            get { return Brushes.FromColor(Color.Fuchsia); }
        }

        public static Brush Gainsboro
        {
            get { return Brushes.FromColor(Color.Gainsboro); }
        }

        public static Brush GhostWhite
        {
            get { return Brushes.FromColor(Color.GhostWhite); }
        }

        public static Brush Gold
        {
            get { return Brushes.FromColor(Color.Gold); }
        }

        public static Brush Goldenrod
        {
            get { return Brushes.FromColor(Color.Goldenrod); }
        }

        /// <summary>
        /// Gray has its own cache entry, separate from DarkGray, DimGray and LightGray, because
        /// each getter passes a different Color key.
        /// </summary>
        public static Brush Gray
        {
            get { return Brushes.FromColor(Color.Gray); }
        }

        public static Brush Green
        {
            get { return Brushes.FromColor(Color.Green); }
        }

        public static Brush GreenYellow
        {
            get { return Brushes.FromColor(Color.GreenYellow); }
        }

        public static Brush Honeydew
        {
            get { return Brushes.FromColor(Color.Honeydew); }
        }

        public static Brush HotPink
        {
            get { return Brushes.FromColor(Color.HotPink); }
        }

        public static Brush IndianRed
        {
            get { return Brushes.FromColor(Color.IndianRed); }
        }

        public static Brush Indigo
        {
            get { return Brushes.FromColor(Color.Indigo); }
        }

        public static Brush Ivory
        {
            get { return Brushes.FromColor(Color.Ivory); }
        }

        public static Brush Khaki
        {
            get { return Brushes.FromColor(Color.Khaki); }
        }

        public static Brush Lavender
        {
            get { return Brushes.FromColor(Color.Lavender); }
        }

        public static Brush LavenderBlush
        {
            get { return Brushes.FromColor(Color.LavenderBlush); }
        }

        public static Brush LawnGreen
        {
            get { return Brushes.FromColor(Color.LawnGreen); }
        }

        public static Brush LemonChiffon
        {
            get { return Brushes.FromColor(Color.LemonChiffon); }
        }

        public static Brush LightBlue
        {
            get { return Brushes.FromColor(Color.LightBlue); }
        }

        public static Brush LightCoral
        {
            get { return Brushes.FromColor(Color.LightCoral); }
        }

        public static Brush LightCyan
        {
            get { return Brushes.FromColor(Color.LightCyan); }
        }

        public static Brush LightGoldenrodYellow
        {
            get { return Brushes.FromColor(Color.LightGoldenrodYellow); }
        }

        public static Brush LightGreen
        {
            get { return Brushes.FromColor(Color.LightGreen); }
        }

        public static Brush LightGray
        {
            get { return Brushes.FromColor(Color.LightGray); }
        }

        public static Brush LightPink
        {
            get { return Brushes.FromColor(Color.LightPink); }
        }

        public static Brush LightSalmon
        {
            get { return Brushes.FromColor(Color.LightSalmon); }
        }

        public static Brush LightSeaGreen
        {
            get { return Brushes.FromColor(Color.LightSeaGreen); }
        }

        public static Brush LightSkyBlue
        {
            get { return Brushes.FromColor(Color.LightSkyBlue); }
        }

        public static Brush LightSlateGray
        {
            get { return Brushes.FromColor(Color.LightSlateGray); }
        }

        public static Brush LightSteelBlue
        {
            get { return Brushes.FromColor(Color.LightSteelBlue); }
        }

        public static Brush LightYellow
        {
            get { return Brushes.FromColor(Color.LightYellow); }
        }

        public static Brush Lime
        {
            get { return Brushes.FromColor(Color.Lime); }
        }

        public static Brush LimeGreen
        {
            get { return Brushes.FromColor(Color.LimeGreen); }
        }

        public static Brush Linen
        {
            get { return Brushes.FromColor(Color.Linen); }
        }

        public static Brush Magenta
        {
            get { return Brushes.FromColor(Color.Magenta); }
        }

        public static Brush Maroon
        {
            get { return Brushes.FromColor(Color.Maroon); }
        }

        public static Brush MediumAquamarine
        {
            get { return Brushes.FromColor(Color.MediumAquamarine); }
        }

        public static Brush MediumBlue
        {
            get { return Brushes.FromColor(Color.MediumBlue); }
        }

        public static Brush MediumOrchid
        {
            get { return Brushes.FromColor(Color.MediumOrchid); }
        }

        public static Brush MediumPurple
        {
            get { return Brushes.FromColor(Color.MediumPurple); }
        }

        public static Brush MediumSeaGreen
        {
            get { return Brushes.FromColor(Color.MediumSeaGreen); }
        }

        public static Brush MediumSlateBlue
        {
            get { return Brushes.FromColor(Color.MediumSlateBlue); }
        }

        public static Brush MediumSpringGreen
        {
            get { return Brushes.FromColor(Color.MediumSpringGreen); }
        }

        public static Brush MediumTurquoise
        {
            get { return Brushes.FromColor(Color.MediumTurquoise); }
        }

        public static Brush MediumVioletRed
        {
            get { return Brushes.FromColor(Color.MediumVioletRed); }
        }

        public static Brush MidnightBlue
        {
            get { return Brushes.FromColor(Color.MidnightBlue); }
        }

        public static Brush MintCream
        {
            get { return Brushes.FromColor(Color.MintCream); }
        }

        public static Brush MistyRose
        {
            get { return Brushes.FromColor(Color.MistyRose); }
        }

        public static Brush Moccasin
        {
            get { return Brushes.FromColor(Color.Moccasin); }
        }

        public static Brush NavajoWhite
        {
            get { return Brushes.FromColor(Color.NavajoWhite); }
        }

        public static Brush Navy
        {
            get { return Brushes.FromColor(Color.Navy); }
        }

        public static Brush OldLace
        {
            get { return Brushes.FromColor(Color.OldLace); }
        }

        public static Brush Olive
        {
            get { return Brushes.FromColor(Color.Olive); }
        }

        public static Brush OliveDrab
        {
            get { return Brushes.FromColor(Color.OliveDrab); }
        }

        public static Brush Orange
        {
            get { return Brushes.FromColor(Color.Orange); }
        }

        public static Brush OrangeRed
        {
            get { return Brushes.FromColor(Color.OrangeRed); }
        }

        public static Brush Orchid
        {
            get { return Brushes.FromColor(Color.Orchid); }
        }

        public static Brush PaleGoldenrod
        {
            get { return Brushes.FromColor(Color.PaleGoldenrod); }
        }

        public static Brush PaleGreen
        {
            get { return Brushes.FromColor(Color.PaleGreen); }
        }

        public static Brush PaleTurquoise
        {
            get { return Brushes.FromColor(Color.PaleTurquoise); }
        }

        public static Brush PaleVioletRed
        {
            get { return Brushes.FromColor(Color.PaleVioletRed); }
        }

        public static Brush PapayaWhip
        {
            get { return Brushes.FromColor(Color.PapayaWhip); }
        }

        public static Brush PeachPuff
        {
            get { return Brushes.FromColor(Color.PeachPuff); }
        }

        public static Brush Peru
        {
            get { return Brushes.FromColor(Color.Peru); }
        }

        public static Brush Pink
        {
            get { return Brushes.FromColor(Color.Pink); }
        }

        public static Brush Plum
        {
            get { return Brushes.FromColor(Color.Plum); }
        }

        public static Brush PowderBlue
        {
            get { return Brushes.FromColor(Color.PowderBlue); }
        }

        public static Brush Purple
        {
            get { return Brushes.FromColor(Color.Purple); }
        }

        /// <summary>
        /// Repeated reads return one instance, so storing this brush in several places does not
        /// create copies.
        /// </summary>
        public static Brush Red
        {
            get { return Brushes.FromColor(Color.Red); }
        }

        public static Brush RosyBrown
        {
            get { return Brushes.FromColor(Color.RosyBrown); }
        }

        public static Brush RoyalBlue
        {
            get { return Brushes.FromColor(Color.RoyalBlue); }
        }

        public static Brush SaddleBrown
        {
            get { return Brushes.FromColor(Color.SaddleBrown); }
        }

        public static Brush Salmon
        {
            get { return Brushes.FromColor(Color.Salmon); }
        }

        public static Brush SandyBrown
        {
            get { return Brushes.FromColor(Color.SandyBrown); }
        }

        public static Brush SeaGreen
        {
            get { return Brushes.FromColor(Color.SeaGreen); }
        }

        public static Brush SeaShell
        {
            get { return Brushes.FromColor(Color.SeaShell); }
        }

        public static Brush Sienna
        {
            get { return Brushes.FromColor(Color.Sienna); }
        }

        public static Brush Silver
        {
            get { return Brushes.FromColor(Color.Silver); }
        }

        public static Brush SkyBlue
        {
            get { return Brushes.FromColor(Color.SkyBlue); }
        }

        public static Brush SlateBlue
        {
            get { return Brushes.FromColor(Color.SlateBlue); }
        }

        public static Brush SlateGray
        {
            get { return Brushes.FromColor(Color.SlateGray); }
        }

        public static Brush Snow
        {
            get { return Brushes.FromColor(Color.Snow); }
        }

        public static Brush SpringGreen
        {
            get { return Brushes.FromColor(Color.SpringGreen); }
        }

        public static Brush SteelBlue
        {
            get { return Brushes.FromColor(Color.SteelBlue); }
        }

        public static Brush Tan
        {
            get { return Brushes.FromColor(Color.Tan); }
        }

        public static Brush Teal
        {
            get { return Brushes.FromColor(Color.Teal); }
        }

        public static Brush Thistle
        {
            get { return Brushes.FromColor(Color.Thistle); }
        }

        public static Brush Tomato
        {
            get { return Brushes.FromColor(Color.Tomato); }
        }

        public static Brush Turquoise
        {
            get { return Brushes.FromColor(Color.Turquoise); }
        }

        public static Brush Violet
        {
            get { return Brushes.FromColor(Color.Violet); }
        }

        public static Brush Wheat
        {
            get { return Brushes.FromColor(Color.Wheat); }
        }

        /// <summary>
        /// Shared like every other property here. A caller who wants a White brush it can change
        /// should create its own SolidBrush or use Clone instead.
        /// </summary>
        public static Brush White
        {
            get { return Brushes.FromColor(Color.White); }
        }

        public static Brush WhiteSmoke
        {
            get { return Brushes.FromColor(Color.WhiteSmoke); }
        }

        public static Brush Yellow
        {
            get { return Brushes.FromColor(Color.Yellow); }
        }

        /// <summary>
        /// This is the last named color. Colors without a property can still share the cache
        /// through the internal FromColor.
        /// </summary>
        public static Brush YellowGreen
        {
            get { return Brushes.FromColor(Color.YellowGreen); }
        }

        #endregion automatisch erstellte Eigenschaften
    }

    /// <summary>
    /// Holds the extension methods for Brush, so they can be called as instance methods on any
    /// Brush value.
    /// </summary>
    public static class BrushExtensions
    {
        /// <summary>
        /// Only a SolidBrush can be reported as transparent. Any other subclass returns false,
        /// whatever it draws. A null brush also returns false instead of throwing, because the
        /// as-cast turns null into null.
        /// </summary>
        public static bool IsTransparent(this Brush brush)
        {
            var sBrush = brush as SolidBrush;
            // The && short-circuits, so Color is read only when the cast succeeded.
            return sBrush != null && sBrush.Color.IsTransparent();
        }
    }
}
