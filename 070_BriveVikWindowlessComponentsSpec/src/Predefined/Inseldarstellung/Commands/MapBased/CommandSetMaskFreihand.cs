/*
 * Abstract map-based command that starts a freehand mask edit on its map. Subclasses choose the
 * mouse mode manager and the freehand selection type. The before and after events are not raised
 * around OnDoCommand. Instead, the two handlers passed to the helper's AlterMask raise them, and
 * the sealed OnBeforeCommand and OnAfterCommand overrides skip the base raising.
 */
using System;
using BriveVik.Common.CommandSupport;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers;
using System.Windows.Forms;
using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.MapBased;

namespace BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.MapBased
{
   [CommandOrdinal(30)]
   public abstract class CommandSetMaskFreihand : MapBasedInDstCommand
   {
      protected abstract InseldarstellungHelper.FreehandSelectionType GetFreehandSelectionType();
      protected abstract BriveVik.WindowlessComponents.Special.Mouse.MouseModeManager GetMouseModeManager();

      public CommandSetMaskFreihand(GeographicArea ga, string cmdDescription)
         : base(ga, cmdDescription)
      {
         SupportsMultiselect = false;
     
      }

      /// <summary>
      /// Sealed to return true without calling the base, so MapBasedInDstCommand does not raise
      /// BeforeSetMask at execute time.
      /// </summary>
      [System.ComponentModel.Browsable(false)]
      protected sealed override bool OnBeforeCommand(CommandExecuteArgs commandExecuteArgs)
      {
         return true;
      }

      [System.ComponentModel.Browsable(false)]
      protected sealed override bool OnAfterCommand(CommandExecuteArgs commandExecuteArgs, bool bSuccess)
      {
         return true;
      }

      protected virtual void OnBeforeSetMask(object sender, EventArgs e)
      {
         RaiseBeforeSetMask();
      }

      /// <summary>
      /// Always reports success, so AfterSetMask subscribers receive Cancelled false, with Map as
      /// the single affected object.
      /// </summary>
      protected virtual void OnAfterSetMask(object sender, EventArgs e)
      {
         RaiseAfterSetMask(true, new[] { Map });
      }

      protected override bool OnDoCommand( CommandExecuteArgs executeArgs )
      {
         // OnDoCommand returns true once this call returns; the events follow whenever the helper
         // invokes the two handlers.
         InseldarstellungHelper.Map.AlterMask(
           GetMouseModeManager(),
           Map,
           MaskAlterOp.Add,
           GetFreehandSelectionType(),
           OnBeforeSetMask,
           OnAfterSetMask
           );

         return true;
      }

    }
}
