using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace BriveVik.Common.Help
{
  /// <summary>
  /// HelpProvider of the program: the help is a set of HTML pages, one per topic, below
  /// DefaultHelpNamespace (a folder or web address). A provider starts with that namespace.
  /// </summary>
  public class LTHelpProvider : HelpProvider
  {
    private static string s_defaultHelpNamespace;

    public LTHelpProvider()
    {
      HelpNamespace = DefaultHelpNamespace;
    }

    /// <summary>
    /// Base address of the help pages; by default the folder "Help" beside the program.
    /// </summary>
    public static string DefaultHelpNamespace
    {
      get
      {
        if (s_defaultHelpNamespace == null)
          s_defaultHelpNamespace = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help");
        return s_defaultHelpNamespace;
      }
      set { s_defaultHelpNamespace = value; }
    }

    /// <summary>
    /// Address of the help page of a topic (the topic itself if it is already an absolute address).
    /// </summary>
    public static string GetHelpUrl(string topic)
    {
      return GetHelpUrl(DefaultHelpNamespace, topic);
    }

    private static string GetHelpUrl(string helpNamespace, string topic)
    {
      if (!string.IsNullOrEmpty(topic) && Uri.IsWellFormedUriString(topic, UriKind.Absolute))
        return topic;
      if (string.IsNullOrEmpty(helpNamespace))
        helpNamespace = DefaultHelpNamespace;
      if (string.IsNullOrEmpty(topic))
        return helpNamespace;
      string page = Path.HasExtension(topic) ? topic : topic + ".htm";
      if (Uri.IsWellFormedUriString(helpNamespace, UriKind.Absolute) && !helpNamespace.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
        return helpNamespace.TrimEnd('/') + "/" + Uri.EscapeDataString(page);
      return new Uri(Path.Combine(helpNamespace, page)).AbsoluteUri;
    }

    /// <summary>
    /// Shows the help page of a topic (or an absolute address).
    /// </summary>
    public static void ShowHelp(Control parent, string topicOrUrl)
    {
      ShowHelp(parent, DefaultHelpNamespace, topicOrUrl);
    }

    /// <summary>
    /// Shows the help page of a topic below the given help namespace.
    /// </summary>
    public static void ShowHelp(Control parent, string helpNamespace, string topic)
    {
      string url = GetHelpUrl(helpNamespace, topic);
      try
      {
        System.Windows.Forms.Help.ShowHelp(parent, url);
      }
      catch (Exception e)
      {
        Trace.TraceWarning("LTHelpProvider: help page {0} not shown: {1}", url, e.Message);
      }
    }

    /// <summary>
    /// Sets the control's help topic from the LTHelpAttribute of obj. Without one, the control
    /// gets no help, unless skipIfNoHelpSupported leaves its current setting.
    /// </summary>
    public void SetLTHelpObject(Control c, object obj, bool skipIfNoHelpSupported)
    {
      if (c == null)
        return;
      LTHelpAttribute attribute = LTHelpAttribute.GetHelpAttribute(obj);
      if (attribute == null || string.IsNullOrEmpty(attribute.HelpKeyword))
      {
        if (skipIfNoHelpSupported)
          return;
        SetHelpKeyword(c, null);
        SetShowHelp(c, false);
        return;
      }
      SetHelpKeyword(c, LTHelpLookupTable.LookupTopic(attribute.HelpKeyword));
      SetHelpNavigator(c, HelpNavigator.Topic);
      SetShowHelp(c, true);
    }
  }
}
