using System;
using System.Linq;

namespace BriveVik.Drawing.Text
{
    /// <summary>
    /// A font collection 
    /// </summary>
    public abstract class PrivateFontCollection : IDisposable
    {
        /// <summary>
        /// Gets an array of <typeparamref name="FontFamily"/> objects which are found in the collection.
        /// </summary>
        public abstract FontFamily[] Families { get; }

        /// <summary>
        /// Adds a font from a file to the collection
        /// </summary>
        public abstract void AddFontFile(string filename);

        /// <summary>
        /// Adds a font from memory to the collection
        /// </summary>
        public abstract void AddMemoryFont(IntPtr fontData, int length);

        /// <summary>
        /// Disposes the collection and all internal objects.
        /// </summary>
        public abstract void Dispose();
    }
}
