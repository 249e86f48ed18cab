/*
 * Turns arbitrary text into a name made of letters and digits only, writing the replacement
 * character in place of every other character.
 */
using System.Linq;
using System.Text;

namespace BriveVik.Maps.Providers.SHP.Physical.Creation.Internal;

/// <summary>
/// Diese Klasse ist als Funktionensammlung ohne Status / Objekt für verschiedene Helperfunktionen gedacht.
/// </summary>
internal static class Helper
{
    public static string CleanXMLElementName(string s, char replacement = '_', bool replaceMultipleReplacements=false)
    {
        StringBuilder sb = new StringBuilder();

        foreach (var chr in s)
        {
            if (char.IsLetterOrDigit(chr))
                sb.Append(chr);
            else {
                // With replaceMultipleReplacements set, a run of replaced characters yields a
                // single replacement, so "a  b" gives "a_b" instead of "a__b".
                if( ( !replaceMultipleReplacements ) || ( sb.Length == 0) || ( sb[sb.Length-1] != replacement  )  )
                sb.Append(replacement);
            }
        }

        return sb.ToString();
    }
}
