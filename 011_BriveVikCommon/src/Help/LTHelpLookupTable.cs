namespace BriveVik.Common.Help
{
  /// <summary>
  /// Maps a help keyword of the program to the topic (page) of the help. The help pages are named
  /// after the keywords, so the topic is the keyword itself; null stays null.
  /// </summary>
  public static class LTHelpLookupTable
  {
    public static string LookupTopic(string keyword)
    {
      if (string.IsNullOrEmpty(keyword))
        return null;
      return keyword;
    }
  }
}
