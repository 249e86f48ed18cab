/*
 * Makes the BriveVik colour operations (add, extremize, darken, lighten, mix) callable as
 * extension methods directly on System.Drawing.Color values, so WinForms code needs no explicit
 * conversion. Every argument and result passes through FromGDI and ToGDI.
 */
namespace BriveVik.Drawing.Winforms
{
    public static class ColorExtensionMethods
    {
        public static global::System.Drawing.Color Add(this global::System.Drawing.Color a, global::System.Drawing.Color b)
        {
            // Each method converts to the BriveVik colour type, does the work there, and converts
            // back, so results follow that type's rules.
            return ColorExtensions.Add(a.FromGDI(), b.FromGDI()).ToGDI();
        }
        /// <summary>
        /// The overloads without a percentage leave the amount to the BriveVik method's own
        /// overload.
        /// </summary>
        public static global::System.Drawing.Color Extremize(this global::System.Drawing.Color c)
        {
            return c.FromGDI().Extremize().ToGDI();
        }
        public static global::System.Drawing.Color Extremize(this global::System.Drawing.Color c, float percentDecimal)
        {
            return c.FromGDI().Extremize(percentDecimal).ToGDI();
        }
        public static global::System.Drawing.Color Dark(this global::System.Drawing.Color c)
        {
            return c.FromGDI().Dark().ToGDI();
        }
        public static global::System.Drawing.Color Dark(this global::System.Drawing.Color c, float fPercent)
        {
            return c.FromGDI().Dark(fPercent).ToGDI();
        }
        public static global::System.Drawing.Color Light(this global::System.Drawing.Color c)
        {
            return c.FromGDI().Light().ToGDI();
        }
        public static global::System.Drawing.Color Light(this global::System.Drawing.Color c, float fPercent)
        {
            return c.FromGDI().Light(fPercent).ToGDI();
        }
        /// <summary>
        /// The percentage is passed on unchanged; only the two colours are converted before mixing.
        /// </summary>
        public static global::System.Drawing.Color Mix(this global::System.Drawing.Color c, global::System.Drawing.Color color2, float fPercentColor1)
        {
            return c.FromGDI().Mix(color2.FromGDI(), fPercentColor1).ToGDI();
        }
    }
}
