using System.Linq;

namespace BriveVik.Drawing
{
    public static class IDrawingFactoryExtensions
    {
        /// <summary>
        /// The installed font families, as listed by the factory's font manager.
        /// </summary>
        public static FontFamily[] GetInstalledFontFamilies(this IDrawingFactory factory)
        {
            var fm = factory.GetFontManager();
            return fm == null ? new FontFamily[0] : fm.Families.ToArray();
        }
    }
}
