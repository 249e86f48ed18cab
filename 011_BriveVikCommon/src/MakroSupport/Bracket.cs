namespace BriveVik.Common.MakroSupport
{
  /// <summary>
  /// Ein Bracket. Hierbei sind der Text und TextWithBrackets die gleichen Texte wenn StartToken und EndToken gleich sind
  /// </summary>
  public class Bracket
  {
    /// <summary>
    /// Erstellt einen neuen Bracket.
    /// </summary>
    /// <param name="start">Startposition des Brackets bezogen auf den Ausgangstext</param>
    /// <param name="end">Endposition des Brackets bezogen auf den Ausgangstext</param>
    /// <param name="textWithBrackets">Gibt den Text des Brackets inklusive Brackets wieder</param>
    public Bracket(int start, int end, string textWithBrackets)
    {
      Start = start;
      End = end;
      TextWithBrackets = textWithBrackets;

      // Stays empty for null text or text of two characters or fewer, such as "[]".
      Text = string.Empty;

      // Falsche Brackets?
      if (!ReferenceEquals(textWithBrackets, null))
      {
        if (textWithBrackets.Length > 2)
        {
          // Strips exactly one character from each end, whatever it is; "[abc]" gives "abc".
          Text = textWithBrackets.Substring(1, textWithBrackets.Length - 2);
        }
      }
    }

    /// <summary>
    /// StartPosition des Brackets bezogen auf den Ausgangstext beginnend bei 0
    /// </summary>
    public int Start { get; private set; }

    /// <summary>
    /// EndPosition bezogen auf den Ausgangstext beginnend bei 0
    /// </summary>
    public int End { get; private set; }

    /// <summary>
    /// Der Text des Brackets inklusive am Ausgangstext beginnend bei 0
    /// </summary>
    public string TextWithBrackets { get; private set; }

    /// <summary>
    /// Der Text des Brackets ohne Brackets
    /// </summary>
    public string Text { get; private set; }
  }
}
