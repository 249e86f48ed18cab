/*
 * Abstract map-based command that adds the elements named by a key list to its map's mask.
 * Subclasses supply the defining layer and the keys. The command returns false without a map, a
 * defining layer or any key; otherwise it calls the helper's map AlterMask with MaskAlterOp.Add
 * under a wait indicator.
 */
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.CommandSupport;
using BriveVik.Maps.Providers.Masks;
using System.Windows.Forms;
using BriveVik.Maps.Providers;

namespace BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.MapBased
{
   [CommandOrdinal(10)]
   public abstract class CommandSetMaskByList : MapBasedInDstCommand
   {
      protected abstract GeographicLayer GetMaskDefiningLayer();
      protected abstract IEnumerable<object> GetMaskDefiningKeys();

      public CommandSetMaskByList(GeographicArea ga)
         : base(ga, BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.InseldarstellungCommands_Resources.Inseldarstellung0NachListe)
      {
         // Multiselect is switched off for this command.
         SupportsMultiselect = false;
      }

      protected override bool OnDoCommand(CommandExecuteArgs executeArgs)
      {
         // Guards direct execution; CalcEnabled already disables the command when Map is null.
         if (Map is null)
            return false;

         var layer = GetMaskDefiningLayer();
         if (layer == null )
            return false;

         // As in the layer-based variant, the key sequence is enumerated once by Any() and again
         // by ToList().
         IEnumerable<object> keys = GetMaskDefiningKeys();
         // A null or empty key list cancels the command.
         if( keys == null || !keys.Any() )
            return false;

         using (new PleaseWait(executeArgs.GetParentWindow()))
         {
            // The using block ends the wait indicator even if AlterMask throws.
            InseldarstellungHelper.Map.AlterMask(Map, MaskAlterOp.Add, layer, keys.ToList(), false);
         }

         return true;
      }

      protected override bool CalcEnabled => base.CalcEnabled && (Map is not null);
   }
}
