using System;

namespace BriveVik.Drawing
{
    /// <summary>
    /// Font family of this drawing layer: a family name plus, once a back end resolved it, the
    /// back end's own family object (Native, e.g. a System.Drawing.FontFamily).
    /// </summary>
    public class FontFamily : IEquatable<FontFamily>
    {
        public FontFamily(string name)
            : this(name, null)
        {
        }

        public FontFamily(string name, object native)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            Name = name;
            Native = native;
        }

        public string Name { get; internal set; }

        /// <summary>
        /// The back end's family object; null while the family is only known by name.
        /// </summary>
        public object Native { get; set; }

        /// <summary>
        /// The family name; the language is not used, the name has only one language.
        /// </summary>
        public string GetName(int language)
        {
            return Name;
        }

        /// <summary>
        /// The family that the font managers fall back to.
        /// </summary>
        public static FontFamily GenericSegoeUI
        {
            get { return new FontFamily("Segoe UI"); }
        }

        /// <summary>
        /// Families are equal when their names are equal, ignoring case.
        /// </summary>
        public bool Equals(FontFamily other)
        {
            return other != null && string.Equals(Name, other.Name, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as FontFamily);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Name);
        }

        public override string ToString()
        {
            return string.Format("[{0}: Name={1}]", GetType().Name, Name);
        }
    }
}
