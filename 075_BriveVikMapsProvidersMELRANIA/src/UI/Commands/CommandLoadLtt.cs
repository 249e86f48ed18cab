/*
 * Applies an .ltt template file to one or more selected Melrania layers, or resets them to their
 * internal template, and reports progress along the way. OnUpdate shows and enables the command
 * only when at least one selected layer qualifies and, unless a subclass opts out, extended
 * editing is allowed. OnExecute first takes a progress action ID and then runs InternalExecute,
 * which shows a warning, gets a file, and loops over the layers according to ApplyLttMode. It then
 * raises a final finished progress event. Inside a MultiCommandExecutionContext, the warning, the
 * percentages, the action ID and the final event are shared across all commands of that context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Interfaces;
using BriveVik.Common.UIServices;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Maps.Providers.Properties;
using UIElements = BriveVik.Common.UIElements;

namespace BriveVik.Maps.Providers.MELRANIA.UI.Commands
{
  [ShowForChilds(ParentCommandModes.Context | ParentCommandModes.MainMenu)]
  public class CommandLoadLtt : Command, IProgressReporter
  {
    /// <summary>
    /// Fired for every layer before that layer is checked, and once more at the end when this
    /// command finishes the progress.
    /// </summary>
    public WeakEvent<ProgressEventHandler> ProgressChanged { get; set; }

    /// <summary>
    /// Holds every layer passed in, qualifying or not; CanExecFor filters them at update and at
    /// execution time.
    /// </summary>
    private List<ILogicalLayer> m_lls = new List<ILogicalLayer>();
    /// <summary>
    /// Progress args reused across one execution; set back to null after the loop and after the
    /// final event.
    /// </summary>
    private ProgressEventArgs _pea;
    /// <summary>
    /// All progress events of one run carry this ID, so a listener can group them.
    /// </summary>
    private Guid _progressActionID;

    public CommandLoadLtt(IEnumerable<ILogicalLayer> lls)
      : base(@"Layout\Darstellungsvorlage laden...")
    {
      m_lls.AddRange(lls);
      SupportsMultiselect = true;
      ProgressChanged = new WeakEvent<ProgressEventHandler>();
    }

    public CommandLoadLtt(ILogicalLayer ll)
      : this(new[] { ll })
    {
    }

    /// <summary>
    /// Only Melrania layers qualify, and area layers are always excluded.
    /// </summary>
    private static bool CanExecFor(ILogicalLayer ll)
    {
      return (ll is MelraniaLogicalLayer) && !(ll is MelraniaAreaLayer);
    }

    protected virtual bool RequiresExtendedEditing()
    {
      return true;
    }

    protected override void OnUpdate(CommandUpdateArgs updateArgs)
    {
      base.OnUpdate(updateArgs);
      // One qualifying layer is enough to show the command; non-qualifying layers are skipped
      // during execution.
      var canExecute = m_lls.Any(CanExecFor);
      if (RequiresExtendedEditing())
      {
        canExecute &= AssemblyGlobalProperties.AllowExtendedEditing();
      }

      Visible = canExecute;
      Enabled = Visible;
    }

    /// <summary>
    /// Returns null when there is no calling window, no file chooser service, or the user does not
    /// confirm with OK; InternalExecute then returns without touching any layer.
    /// </summary>
    protected virtual string GetLttFilename(IExecutionContext executionContext, string directory)
    {
      IFileChooser chooser = executionContext.GetService<IFileChooser>();
      if ((executionContext.GetCallingWindow() == null) || (chooser == null))
      {
        return null;
      }

      var args = new FileChooserArgs(
        executionContext.GetCallingWindow(),
        FileChooserTypes.Open,
        MelraniaCommand_Resources.Darstellungsvorlagen + " (*.ltt)|*.ltt",
        null, directory
      );

      var ret = chooser.ShowFileChooser(args);
      if (ret != UIElements.DlgResult.OK)
      {
        return null;
      }

      return args.Filename;
    }

    public ApplyLttModes ApplyLttMode { get; set; }

    private UIElements.DlgResult ShowWarning(IExecutionContext executionContext)
    {
      IMessageBox messageBox = executionContext.GetService<IMessageBox>();
      // With no window or no message box service, the warning counts as accepted and execution
      // continues.
      if ((executionContext.GetCallingWindow() == null) || (messageBox == null))
      {
        return UIElements.DlgResult.OK;
      }

      var ret = messageBox.ShowMessageBox(
                  executionContext.GetCallingWindow(),
                  MelraniaCommand_Resources.WarnungDarstellungsvorlageAnwenden, "",
                  UIElements.MBButtons.OKCancel, UIElements.MBIcon.Warning);

      return ret;
    }

    /// <summary>
    /// Scales this command's local percent into the combined range of a multi-command run. With 4
    /// commands, this one third (i = 2) and a local 50, the result is (200 + 50) / 4 = 62.5. The
    /// local value is used unchanged when there is no multi context or this command is not in its
    /// list.
    /// </summary>
    private float GetProgressPercent(IExecutionContext e, float localPercent)
    {
      var multiContext = e as MultiCommandExecutionContext;
      if (multiContext == null)
      {
        return localPercent;
      }

      int i = 0;
      foreach (var cmd in multiContext.Commands)
      {
        if (cmd == this)
        {
          return ((i * 100.0f) + localPercent) / multiContext.Commands.Count();
        }

        i++;
      }

      return localPercent;
    }

    private Guid GetProgressActionID(IExecutionContext e)
    {
      var multiContext = e as MultiCommandExecutionContext;
      // A standalone run gets a fresh ID on each execution.
      return multiContext?.ExecutionID ?? Guid.NewGuid();
    }

    private bool ShouldFinishProgress(IExecutionContext e)
    {
      var multiContext = e as MultiCommandExecutionContext;
      // In a multi-command run only the last consumer sends the finished event; a standalone run
      // always sends it.
      return multiContext?.IsLastConsumer ?? true;
    }

    protected virtual string GetProgressText()
    {
      return Text;
    }

    protected virtual void OnBeforeSetExternalTemplate(MelraniaLogicalLayer melraniaLayer)
    {
    }

    protected virtual bool DisposePrevoiusTemplate() => true;

    protected override void OnExecute(CommandExecuteArgs executeArgs)
    {
      base.OnExecute(executeArgs);
      _progressActionID = GetProgressActionID(executeArgs.ExecutionContext);
      InternalExecute(executeArgs);
      // Also runs after InternalExecute returns early (no file chosen, no qualifying layer), but
      // not after it throws, for example on Cancel.
      RaiseProgressFinished(executeArgs);
    }

    private void InternalExecute(CommandExecuteArgs executeArgs)
    {
      var multiContext = executeArgs.ExecutionContext as MultiCommandExecutionContext;
      // Only the first consumer of a multi-command run asks, so the user sees one warning. Cancel
      // throws before any layer is changed.
      var showWarning = multiContext?.IsFirstConsumer ?? true;
      if (showWarning)
      {
        if (ShowWarning(executeArgs.ExecutionContext) == UIElements.DlgResult.Cancel)
        {
          throw new OperationCanceledException();
        }
      }

      if (m_lls.Count == 0)
      {
        return;
      }

      // The cast succeeds whenever a layer is found, since CanExecFor requires
      // MelraniaLogicalLayer; null means no layer qualifies.
      var firstLayer = m_lls.FirstOrDefault(CanExecFor) as MelraniaLogicalLayer;
      if (firstLayer == null)
      {
        return;
      }

      // The first qualifying layer's map folder is the chooser's start folder.
      var directory = Path.GetDirectoryName(firstLayer.OriginalMapName);
      string ltt_filename = null;
      // UseInternalTemplate needs no file, so no chooser is shown for it.
      if (ApplyLttMode != ApplyLttModes.UseInternalTemplate)
      {
        ltt_filename = GetLttFilename(executeArgs.ExecutionContext, directory);
        if (ltt_filename == null)
        {
          return;
        }
      }

      _pea = new ProgressEventArgs(this, GetProgressText(),
        percent: 0,
        finished: false,
        actionID: _progressActionID
      );

      int cnt = 0;

      foreach (var layer in m_lls)
      {
        // The percent is computed before the increment, so 4 layers report 0, 25, 50 and 75
        // locally; 100 is reached only by the final event.
        _pea.Percent = GetProgressPercent(executeArgs.ExecutionContext, cnt++ * 100.0f / m_lls.Count);
        _pea.Text = GetProgressText() + "\n" + layer.ToString();
        ProgressChanged.Fire(this, _pea);

        if (!CanExecFor(layer))
        {
          continue;
        }

        var melraniaLayer = layer as MelraniaLogicalLayer;
        if (melraniaLayer is null)
        {
          continue;
        }

        // Runs for every qualifying layer in every mode, including before Reset.
        OnBeforeSetExternalTemplate(melraniaLayer);

        if (ApplyLttMode == ApplyLttModes.UseInternalTemplate)
        {
          melraniaLayer.Reset();
          continue;
        }

        // Copies only the Grenzdarstellung entries with IDs 8000 to 8999 that the layer already
        // has, each as a clone, and calls WantModTemplate before each SetDarstellung. Exceptions
        // are not caught here, so they abort the remaining layers; finally still closes the
        // template.
        if (ApplyLttMode == ApplyLttModes.Minimal)
        {
          MGeoTemplate tpl = null;
          try
          {
            tpl = new MGeoTemplate(melraniaLayer.Geographie, false);
            tpl.Open(ltt_filename, TemplateOpenFlags.Unknown131088,
              melraniaLayer.Geographie.GetFeinsteEbene().GetEbenenID());
            var enumerator = new MGeoEnumerator();
            var darst = tpl.GetFirstGrenzdarstellung(enumerator);
            while (darst is object)
            {
              if (darst.ID >= 8000 && darst.ID < 9000 && melraniaLayer.GetGrenzdarstellung(darst.ID) is object)
              {
                var clone = darst.CloneTyped();
                melraniaLayer.WantModTemplate();
                melraniaLayer.SetDarstellung(clone);
              }

              darst = tpl.GetNextGrenzdarstellung(enumerator);
            }
          }
          finally
          {
            tpl?.Close();
          }
        }
        else
        {
          MGeoTemplate tpl = null;
          try
          {
            tpl = new MGeoTemplate(melraniaLayer.Geographie, false);
            tpl.Open(ltt_filename, TemplateOpenFlags.Normal, melraniaLayer.Geographie.GetFeinsteEbene().GetEbenenID());
            // The finally below closes tpl after this call too, as well as after a failed Open.
            melraniaLayer.SetExternalTemplate(tpl, DisposePrevoiusTemplate());
          }
          catch (MMelraniaException ex)
          {
            // Cause 32 aborts the whole command; any other MMelraniaException only skips this
            // layer.
            if (ex.Cause == 32)
            {
              throw;
            }

            continue;
          }
          finally
          {
            tpl?.Close();
          }
        }
      }

      _pea = null;
    }

    private void RaiseProgressFinished(CommandExecuteArgs executeArgs)
    {
      if (!ShouldFinishProgress(executeArgs.ExecutionContext))
      {
        return;
      }

      // A fresh args object under the same action ID, marked 100 percent and finished.
      _pea = new ProgressEventArgs(this, GetProgressText(),
        percent: 0,
        finished: false,
        actionID: _progressActionID
      );
      _pea.Percent = 100;
      _pea.Finished = true;
      ProgressChanged.Fire(this, _pea);
      _pea = null;
    }
  }
}
