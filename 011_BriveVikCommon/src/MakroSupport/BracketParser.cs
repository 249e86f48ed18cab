using System.Collections.Generic;

namespace BriveVik.Common.MakroSupport
{
  /// <summary>
  /// BracketParser
  /// </summary>
  public class BracketParser
  {
    /// <summary>
    /// Neuer Brackert parser
    /// </summary>
    public BracketParser()
    {
    }

    /// <summary>
    /// Neuer Bracert parser
    /// </summary>
    public BracketParser(char startToken, char endToken)
    {
      // More token pairs can be added through StartTokens and EndTokens; nothing keeps both lists
      // the same length.
      m_listStartTokens.Add(startToken);
      m_listEndTokens.Add(endToken);
    }

    private List<char> m_listStartTokens = new List<char>();

    /// <summary>
    /// Bracket Start Token eg '['
    /// </summary>
    public List<char> StartTokens
    {
      get { return m_listStartTokens; }
    }

    private List<char> m_listEndTokens = new List<char>();

    /// <summary>
    /// Bracket End Token eg ']'
    /// </summary>
    public List<char> EndTokens
    {
      get { return m_listEndTokens; }
    }

    /// <summary>
    /// Ein Token zum Maskieren.
    /// </summary>
    public char EscapeToken { get; set; }

    /// <summary>
    /// Ist die letzte Quote nicht schließend, wird die folgende Zeichenkette nicht gewertet.
    /// </summary>
    public bool IgnoreQuotesVBStyle { get; set; }

    /// <summary>
    /// Bracket Parser
    /// </summary>
    /// <param name="s">String to examine</param>
    /// <returns>List of brackets</returns>
    public List<Bracket> FindBrackedStrings(string s)
    {
      // Zeichen, die die maskierenden Zeichen maskieren stören sonst
      char escapeCharacter = EscapeToken;

      int bracketLevel = 0;
      int lastBracketStart = 0;

      List<Bracket> retval = new List<Bracket>();
      bool isInQuotedRange = false;

      // A null string throws here.
      for (int pos = 0; pos < s.Length; pos++)
      {
        char token = s[pos];
        if (IgnoreQuotesVBStyle)
        {
          if (token == '"')
          {
            // Each double quote toggles the quoted state, so tokens between an odd quote and the
            // next one are skipped, as is everything after an unclosed quote.
            isInQuotedRange = !isInQuotedRange;
          }
        }
        int posExaminierenderToken = pos;

        if (!isInQuotedRange && m_listStartTokens.Contains(token) && !(bracketLevel > 0 && m_listEndTokens.Contains(token)))
        {
          // Nachschauen ob das Token maskiert ist
          if (pos > 0 && escapeCharacter != '\0' && s[pos - 1] == escapeCharacter && (pos <= 1 || s[pos - 2] != escapeCharacter))
          {
            //Token ist maskiert
          }
          else
          {
            // Only the outermost start is remembered; nested brackets are contained in the outer
            // result, not reported separately.
            if (bracketLevel == 0)
              lastBracketStart = posExaminierenderToken;

            bracketLevel++;
          }
        }
        else if (!isInQuotedRange && m_listEndTokens.Contains(token))
        {
          // Nachschauen ob das Token maskiert ist
          if (pos > 0 && escapeCharacter != '\0' && s[pos - 1] == escapeCharacter && (pos <= 1 || s[pos - 2] != escapeCharacter))
          {
            //Token ist maskiert
          }
          else
          {
            // A bracket is reported only when the outermost level closes; "[a[b]c]" yields one
            // bracket spanning positions 0 to 6.
            if (bracketLevel == 1)
            {
              int lastBracketEnd = posExaminierenderToken;
              string sBracketText = s.Substring(lastBracketStart, lastBracketEnd - lastBracketStart + 1);
              retval.Add(new Bracket(lastBracketStart, lastBracketEnd, sBracketText));
            }

            // Stray end tokens at level zero are ignored instead of making the level negative; an
            // unclosed bracket at the end is never reported.
            if (bracketLevel > 0)
              bracketLevel--;
          }
        }
      }

      return retval;
    }

    /// <summary>
    /// Bracket Parser, liefert nur die Texte der Brackets
    /// </summary>
    /// <param name="s">String to examine</param>
    /// <param name="withoutBrackets">true: Text ohne die Bracket-Tokens, false: inklusive</param>
    /// <returns>Texte der gefundenen Brackets</returns>
    public IEnumerable<string> FindBrackedStrings(string s, bool withoutBrackets)
    {
      foreach (Bracket b in FindBrackedStrings(s))
      {
        yield return withoutBrackets ? b.Text : b.TextWithBrackets;
      }
    }
  }
}
