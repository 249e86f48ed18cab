using System;

namespace BriveVik.Common.ComponentModel
{
    /// <summary>
    /// Dieses Attribut ist als Alternative zur normalen EditorAttribute gedacht.
    /// Anders als dort wird ein Editor nicht
    /// mit Typname registriert, sondern mit Objekttyp selbst.  (So muß man nicht den ganzen Namespace-Namen
    /// und den Namen der Assembly in dem vorhanden ist kennen, man muß auch im Nachhinein bei der Registrierung
    /// den Typ nicht umbenennen!)
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class EditorForAttribute : Attribute
    {
        #region Constructors

        public EditorForAttribute()
        {
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public EditorForAttribute(Type objectType, Type editorBaseType)
            : this()
        {
            if (objectType == null)
            {
                throw new ArgumentNullException(nameof(objectType));
            }
            if (editorBaseType == null)
            {
                throw new ArgumentNullException(nameof(editorBaseType));
            }

            ObjectType = objectType;
            EditorBaseType = editorBaseType;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Liefert den Basistyp des Editors, zum Beispiel System.Drawing.Design.UITypeEditor
        /// </summary>
        public Type EditorBaseType { get; private set; }

        /// <summary>
        /// Liefert den Typ des Objekts, für welches der Editor registriert wird.
        /// Anders als bei der normalen EditorAttribute wird hier nicht der Name.Namespace.Typename verwendet, sondern der Typ, womit das Registrieren der Komponente einfacher wird.
        /// </summary>
        /// <value>The type of the object.</value>
        public Type ObjectType { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Equality compares only ObjectType. EditorBaseType is ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == this) return true;
            if (obj is EditorForAttribute a)
            {
                return a.ObjectType == ObjectType;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // The hash is taken from ObjectType alone, matching Equals.
            return ObjectType?.GetHashCode() ?? 0;
        }
        #endregion

        /// <summary>
        /// Throws ArgumentNullException if ObjectType or EditorBaseType is null, as with the
        /// parameterless constructor. The exception comes from EditorRegistry.Register.
        /// </summary>
        public static void Register(EditorForAttribute a, Type tEditor, bool synchronize = true)
        {
            if (a == null)
            {
                throw new ArgumentNullException(nameof(a));
            }
            EditorRegistry.Register(a.ObjectType, tEditor, a.EditorBaseType, synchronize);
        }
    }
}
