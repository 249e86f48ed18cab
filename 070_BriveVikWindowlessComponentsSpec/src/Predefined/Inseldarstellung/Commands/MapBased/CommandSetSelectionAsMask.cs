/*
 * Map-based command that adds the currently marked areas to its map's mask through the helper's
 * SetToMarked. It is enabled only when the host's selection belongs to this map. The selection
 * target must also be a GeographicLayer whose logical layer is an IMaskProvider.
 * GetGeographicAreaFor finds the map a component belongs to by walking up its parents.
 */
using BriveVik.Maps.Providers.Masks;
using BriveVik.Common.CommandSupport;
using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.MapBased;
using System.Windows.Forms;

namespace BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.MapBased
{
   [CommandOrdinal(510)]
   public class CommandSetSelectionAsMask : MapBasedInDstCommand
   {
      public CommandSetSelectionAsMask(GeographicArea ga)
         : base(ga, BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.InseldarstellungCommands_Resources.Inseldarstellung0MarkierteGebiete)
      {
         SupportsMultiselect = false;
      }

      protected override bool OnDoCommand(CommandExecuteArgs executeArgs)
      {
         using (new PleaseWait(executeArgs.GetParentWindow()))
         {
            // Runs under the wait indicator, which is disposed even if SetToMarked throws.
            InseldarstellungHelper.Map.SetToMarked(Map, MaskAlterOp.Add, false);
         }
         return true;
      }

      /// <summary>
      /// Walks up Parent links until it reaches a GeographicArea or null. Example: for a selected
      /// element whose parent is a layer whose parent is an area, it returns that area. A component
      /// with no GeographicArea ancestor gives null.
      /// </summary>
      internal static GeographicArea GetGeographicAreaFor(WindowlessComponent wc)
      {
         while (wc is not null and not GeographicArea)
            wc = wc.Parent;

         return wc as GeographicArea;
      }

      protected override bool CalcEnabled
      {
         get
         {
            if( ! base.CalcEnabled ) return false;
            // Map is not null here because the base check, from MapBasedInDstCommand, already
            // requires it.
            IWindowlessHost whc = Map.Control;
            // Starts from a host with at least one selected object; each following step can only
            // turn the result false.
            bool bOk = whc is not null && whc.SelectedObjects.Count > 0;
            if (whc is not null)
            {
               bOk = bOk && whc.SelectionTarget.IsChildOf(Map);
               bOk = bOk && whc.SelectionTarget is GeographicLayer;
               // The cast is reached only after the previous line confirmed the target is a
               // GeographicLayer, because && stops at the first false.
               bOk = bOk && ((GeographicLayer)whc.SelectionTarget).LogicalLayer is IMaskProvider;
               // Also requires the selection's root value to lie under this same map, not just the
               // selection target.
               bOk = bOk && GetGeographicAreaFor( whc.SelectedObjects.RootValue ) == Map;
            }
            return bOk;
         }
      }
   }
}
