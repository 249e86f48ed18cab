using System.Collections.Generic;

namespace BriveVik.Drawing.Text
{
    public abstract class FontManager
    {
        /// <summary>
        /// Gets the families
        /// </summary>
        public abstract IEnumerable<FontFamily> Families { get; }

        /// <summary>
        /// Resolves a family to its defaultFamily
        /// </summary>
        public abstract FontFamily Resolve(FontFamily family, FontFamily defaultFamily = null);

        /// <summary>
        /// Resolves a family to its defaultFamily
        /// </summary>
        /// <returns><code>FontFamily</code></returns>
        public abstract FontFamily Resolve(string familyName, FontFamily defaultFamily = null);

        /// <summary>
        /// Returns false when the name cannot be resolved.
        /// </summary>
        public abstract bool TryResolve(string familyName, out FontFamily family);
    }
}
