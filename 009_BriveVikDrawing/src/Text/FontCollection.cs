/*
 * Keeps font families in an array that Add replaces rather than resizes, so an array already
 * returned by Families keeps its old length.
 */
namespace BriveVik.Drawing.Text
{
    public abstract class FontCollection
    {
        protected FontFamily[] families = new FontFamily[0];
        internal FontCollection() { }
        public FontFamily[] Families { get => families; }
        internal void Add(FontFamily family)
        {
            // Copies into an array one slot longer; three families become four, with the new one
            // last.
            var fonts = new FontFamily[families.Length + 1];
            for (int i = 0; i < families.Length; i++)
            {
                fonts[i] = families[i];
            }
            fonts[families.Length] = family;
            families = fonts;
        }
    }
}
