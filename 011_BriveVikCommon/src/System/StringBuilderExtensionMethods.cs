using System.Text;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace System
{
    public static class StringBuilderExtensionMethods
    {
        /// <summary>
        /// Fügt dem StringBuilder neuen Text hinzu. Wenn es nicht der erste Text ist, wird vorher
        /// der Separator eingefügt, sonst wird lediglich der Text angehängt.
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="value"></param>
        /// <param name="separator"></param>
        /// <returns></returns>
        /// <remarks>
        /// Das Namensargument "value" wird die Funktion gut addressierbar machen, weil 
        /// sb.AppendWithSeparator(...) zu schreiben
        /// schöner ist, als sb.Append(...).
        /// </remarks>
        public static void AppendWithSeparator([MaybeNull]this StringBuilder sb, [MaybeNull] string value, string separator)
        {
            if (sb == null)
                return;
            // The separator goes in only when something is already there, including text added by
            // other means; a null or empty first value still means no separator next time.
            if (sb.Length > 0)
            {
                sb.Append(separator);
            }
            sb.Append(value);
        }
    }
}
