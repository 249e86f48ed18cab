/*
 * Offers template-loading commands bound to one known .ltt file, together with a factory that
 * builds one command for each matching file in the selected map's folder. The subclass skips the
 * file chooser by returning LttFilename, drops the extended-editing requirement, and takes its
 * caption and Name from the file. The factory searches for files named after the map file, then,
 * if the geography has a TopoGeo name, for files named after that in Minimal mode. A non-empty
 * search may also add one "Standard" command that resets layers, at most once overall. Any error
 * yields an empty list after being reported.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Logging;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.MELRANIA.Layer;

namespace BriveVik.Maps.Providers.MELRANIA.UI.Commands
{
  [ShowForChilds(ParentCommandModes.Context | ParentCommandModes.MainMenu)]
  public class CommandLoadSpecificLtt : CommandLoadLtt
  {
    public CommandLoadSpecificLtt(ILogicalLayer ll)
      : base(ll)
    {
    }

    public CommandLoadSpecificLtt(IEnumerable<ILogicalLayer> lls)
      : base(lls)
    {
    }

    protected override bool RequiresExtendedEditing()
    {
      return false;
    }

    protected override string GetProgressText()
    {
      // A null Text stays null.
      if (Text == null)
      {
        return Text;
      }

      // Turns the separator added by SetDynamicCaption into a colon, so "Prefix\Roads" shows as
      // "Prefix:Roads".
      return Text.Replace('\\', ':');
    }

    public void SetDynamicCaption(string caption)
    {
      Text = MelraniaCommand_Resources.Darstellungsvorlagen + "\\" + caption;
    }

    public string LttFilename
    {
      get => _lttFilename;

      set
      {
        // Assigning the same value does nothing; null or empty keeps the existing caption and
        // Name.
        if (_lttFilename == value)
        {
          return;
        }

        _lttFilename = value;
        if (!string.IsNullOrEmpty(LttFilename))
        {
          SetDynamicCaption(Path.GetFileNameWithoutExtension(LttFilename));
          // Uses the full path, so commands for different files get distinct names.
          Name = "CommandLoadSpecificLtt_" + LttFilename;
        }
      }
    }

    private string _lttFilename;

    protected override string GetLttFilename(IExecutionContext executionContext, string directory)
    {
      // The directory is ignored. A null LttFilename makes InternalExecute return unless the mode
      // is UseInternalTemplate, which never calls this method.
      return LttFilename;
    }
  }

  public class CommandLoadSpecificLttFactory
  {
    /// <summary>
    /// Replaceable creator used for every command the factory builds; if it is null,
    /// GetAvailableCommands reports the error and returns nothing.
    /// </summary>
    public static CreateCommandLoadSpecificLttDelegate CreateCommandFunc { get; set; } =
      DefaultCommandCreator;

    public static CommandLoadSpecificLtt DefaultCommandCreator(IEnumerable<ILogicalLayer> lls)
    {
      return new CommandLoadSpecificLtt(lls);
    }

    public static IEnumerable<CommandLoadSpecificLtt> GetAvailableCommands(ILogicalLayer ll)
    {
      return GetAvailableCommands(new[] { ll });
    }

    public static IEnumerable<CommandLoadSpecificLtt> GetAvailableCommands(IEnumerable<ILogicalLayer> lls)
    {
      try
      {
        // ToList runs the lazy iterator here, so exceptions from it, including directory listing
        // failures, are caught below instead of in the caller.
        return GetAvailableCommandsCore(lls).ToList();
      }
      catch (Exception e)
      {
        TraceHelper.TraceAndReportError(e, true, true);
        return new CommandLoadSpecificLtt[0];
      }
    }

    private static IEnumerable<CommandLoadSpecificLtt> GetAvailableCommandsCore(IEnumerable<ILogicalLayer> lls)
    {
      if (CreateCommandFunc == null)
      {
        throw new InvalidOperationException("8529761965: CreationFunction==null");
      }

      // Only the first layer decides the folder and the file names; if it is not a Melrania layer,
      // nothing is offered.
      var firstLayer = lls.FirstOrDefault() as MelraniaLogicalLayer;
      if (firstLayer is null)
      {
        yield break;
      }

      var melraniaFilename = firstLayer.OriginalMapName;
      var directory = Path.GetDirectoryName(melraniaFilename);
      bool includedStandardtemplate = false;
      foreach (var cl in InternalGetAvailableCommands(directory, melraniaFilename, lls, ApplyLttModes.Default, false))
      {
        includedStandardtemplate |= cl.ApplyLttMode == ApplyLttModes.UseInternalTemplate;
        yield return cl;
      }

      var topoGeo = firstLayer.Geographie?.GetTopoGeo();
      if (!string.IsNullOrEmpty(topoGeo))
      {
        // Passes the flag so the Standard command is not offered twice.
        foreach (var cl in InternalGetAvailableCommands(directory, topoGeo, lls, ApplyLttModes.Minimal, includedStandardtemplate))
        {
          yield return cl;
        }
      }
    }

    private static IEnumerable<CommandLoadSpecificLtt> InternalGetAvailableCommands(string directory, string melraniaFilename, IEnumerable<ILogicalLayer> lls, ApplyLttModes applyLttMode, bool includedStandardtemplate)
    {
      var name = Path.GetFileNameWithoutExtension(melraniaFilename);
      // Matches every .ltt file whose name starts with the given name, such as "Area.ltt" and
      // "Area Roads.ltt" for "Area".
      var lttFilenames = Directory.GetFiles(directory, name + "*.ltt");
      if ((lttFilenames.Length != 0) && !includedStandardtemplate)
      {
        // The Standard command comes before the file commands of the same search.
        var ccr0 = CreateCommandFunc(lls);
        ccr0.LttFilename = null;
        ccr0.ApplyLttMode = ApplyLttModes.UseInternalTemplate;
        ccr0.SetDynamicCaption(MelraniaCommand_Resources.Standard);
        yield return ccr0;
      }

      foreach (var f in lttFilenames)
      {
        var ccr = CreateCommandFunc(lls);
        ccr.LttFilename = f;
        ccr.ApplyLttMode = applyLttMode;
        ccr.SetDynamicCaption(GetCaption(melraniaFilename, f));
        yield return ccr;
      }
    }

    public static string GetCaption(string melraniaFilename, string lttFilename)
    {
      melraniaFilename = Path.GetFileNameWithoutExtension(melraniaFilename);
      lttFilename = Path.GetFileNameWithoutExtension(lttFilename);
      // For map "Area.map", "Area Roads.ltt" gives "Roads" and "Other.ltt" gives "Other";
      // "Area.ltt" itself gives an empty caption.
      if (!lttFilename.StartsWith(melraniaFilename))
      {
        return lttFilename;
      }

      lttFilename = lttFilename.Substring(melraniaFilename.Length);
      lttFilename = lttFilename.TrimStart();

      return lttFilename;
    }
  }
}
