using System;
using System.Text;

namespace BriveVik.Maps.VectorTiles.Graphics.Internal;

/// <summary>
/// Word wrap text processor
/// </summary>
public static class LineBreaker
{
    /// <summary>
    /// Automatic word wrap with intelligent breaking
    /// </summary>
    /// <param name="text">Original text</param>
    /// <param name="maxLen">Maximum number of characters per line</param>
    /// <param name="lookupRange">Search offset range</param>
    /// <returns>Text with newlines inserted</returns>
    public static string Wrap(string text, int maxLen, int lookupRange = 4)
    {
        // Null, empty text or a non-positive limit return the input unchanged.
        if (string.IsNullOrEmpty(text) || maxLen <= 0)
        {
            return text;
        }

        if (text.Length <= maxLen)
        {
            return text;
        }

        StringBuilder result = new StringBuilder();
        int start = 0;

        while (start < text.Length)
        {
            int remaining = text.Length - start;
            if (remaining <= maxLen)
            {
                result.Append(text.Substring(start));
                break;
            }

            // Calculate theoretical break point
            int idealPos = start + maxLen;
            // The backward search covers at most lookupRange positions and never goes before the
            // line start.
            int searchStart = Math.Max(start, idealPos - lookupRange);

            // Find optimal break point
            int breakPos = -1;
                
            // Priority 1: Search backward for valid break point
            for (int i = idealPos; i > searchStart; i--)
            {
                if (IsValidBreak(text, start, i))
                {
                    breakPos = i;
                    break;
                }
            }

            // Priority 2: If no break found, search forward
            if (breakPos == -1)
            {
                // Past the limit the first valid break is taken, so a line can exceed maxLen when
                // no nearby break exists.
                for (int i = idealPos + 1; i <= text.Length; i++)
                {
                    if (IsValidBreak(text, start, i))
                    {
                        breakPos = i;
                        break;
                    }
                }
            }

            // Last resort: Keep the remaining text on one line
            if (breakPos == -1)
            {
                result.Append(text.Substring(start));
                break;
            }

            // Process current line
            result.Append(text.Substring(start, breakPos - start).TrimEnd());
            if (breakPos < text.Length)
            {
                result.Append('\n');
            }

            // Skip leading spaces
            start = breakPos;
            // Leading spaces of the next line are skipped, so runs of spaces collapse at the
            // break.
            while (start < text.Length && text[start] == ' ')
            {
                start++;
            }
        }

        return result.ToString();
    }

    /// <summary>
    /// breakIndex must be at least 1; the scans in Wrap start above the line start.
    /// </summary>
    private static bool IsValidBreak(string text, int lineStart, int breakIndex)
    {
        char prevChar = text[breakIndex - 1];
            
        // Case 1: Break after space (highest priority)
        if (prevChar == ' ')
        {
            return true;
        }
            
        // Case 2: Break after minus/slash when:
        // - Current fragment > 2 characters
        // - Next character is not a space
        if (prevChar == '-' || prevChar == '/')
        {
            // Calculate current fragment length (including separator)
            int fragmentLength = breakIndex - lineStart;
            // Breaking after a short fragment such as "A-" is refused so a lone prefix does not
            // stand on its own line.
            if (fragmentLength <= 2)
            {
                return false;
            }
                
            // Forbid breaking before space
            if (breakIndex < text.Length && text[breakIndex] == ' ')
            {
                return false;
            }
                
            return true;
        }

        return false;
    }
}
