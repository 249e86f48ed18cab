/*
 * Abstract layer-based command that adds the elements named by a key list to the masks of all
 * affected layers. Subclasses supply the layer that defines the mask and the keys. OnDoCommand
 * checks its inputs, then calls the helper's AlterMask with MaskAlterOp.Add while a wait indicator
 * is shown. It returns false when there are no affected layers, no defining layer, or no keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.CommandSupport;
using BriveVik.Maps.Providers.Masks;
using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.LayerBased;
using BriveVik.Maps.Providers;
using System.Windows.Forms;

namespace BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.LayerBased
{
   [CommandOrdinal(10)]
   public abstract class CommandSetMaskByList : LayerBasedInDstCommand
   {
      public CommandSetMaskByList(WindowlessComponent gl)
         : base(gl, BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.InseldarstellungCommands_Resources.InseldarstellungNurCaptionNachListe)
      {
      }

      protected abstract GeographicLayer GetMaskDefiningLayer();
      protected abstract IEnumerable<object> GetMaskDefiningKeys();

      protected override bool OnDoCommand(CommandExecuteArgs commandExecuteArgs, LayerBasedInDstCommand.MultiLayerCommandArgs e)
      {
         // A null list is treated as a programming error, while an empty list only ends the
         // command with false.
         if (e.AffectedLayers == null)
            throw new ArgumentNullException();
         if (e.AffectedLayers.Count == 0)
            return false;

         // Fetched before the keys, so GetMaskDefiningKeys is not called when no layer is
         // available.
         var layer = GetMaskDefiningLayer();
         if (layer == null )
            return false;

         IEnumerable<object> keys = GetMaskDefiningKeys();
         // A null or empty key list cancels the command.
         if( keys == null || !keys.Any() )
            return false;

         // The using block disposes the wait indicator even if AlterMask throws.
         using (new PleaseWait(commandExecuteArgs.GetParentWindow()))
         {
            // The key sequence was already enumerated by Any() and is enumerated again by
            // ToList(), so a lazily built sequence from GetMaskDefiningKeys is produced twice.
            InseldarstellungHelper.LayerCollection.AlterMask(e.AffectedLayers.ToArray(), MaskAlterOp.Add, layer, keys.ToList(), false);
         }

         return true;
      }

      /// <summary>
      /// Adds no condition of its own; the result is the base result.
      /// </summary>
      protected override bool CalcEnabled
      {
         get
         {
            if (!base.CalcEnabled) return false;
            return true;
         }
      }
   }
}
