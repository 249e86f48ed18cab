/*
 * Reads and writes the non-public Boolean field ownHandle of System.Drawing.Icon through
 * reflection. The field lookup is cached on first use; where the runtime has no such field, the
 * setter does nothing and the getter returns false.
 */
using System.Drawing;
using System.Reflection;

namespace BriveVik.Drawing.Winforms.IconInternals
{
    /// <summary>
    /// Erweiterungsmethoden.
    /// </summary>
    internal static class IconExtensions
    {
        private static FieldInfo? _ownHandleField;

        private static FieldInfo? OwnHandleField
        {
            get
            {
                if (_ownHandleField != null)
                {
                    return _ownHandleField;
                }

                // A failed lookup leaves the cache null, so each later access repeats the lookup.
                _ownHandleField = typeof(System.Drawing.Icon).GetField("ownHandle", BindingFlags.Instance | BindingFlags.NonPublic);
                return _ownHandleField;
            }
        }

        /// <summary>
        /// Setzt Wert <see cref="Icon.ownHandle" />.
        /// </summary>
        /// <param name="i">Icon,</param>
        /// <param name="b">Wert.</param>
        public static void SetAutodisposeHandle(this System.Drawing.Icon i, bool b)
        {
            if (OwnHandleField != null)
            {
                OwnHandleField.SetValue(i, b);
            }
        }

        /// <summary>
        /// Gibt Wert <see cref="Icon.ownHandle" /> wieder.
        /// </summary>
        /// <param name="i">Icon,</param>
        /// <returns>Wert.</returns>
        public static bool GetAutodisposeHandle(this System.Drawing.Icon i)
        {
            // The short-circuit keeps GetValue from running when the field is missing.
            return OwnHandleField != null && (bool)OwnHandleField.GetValue(i)!;
        }
    }
}
