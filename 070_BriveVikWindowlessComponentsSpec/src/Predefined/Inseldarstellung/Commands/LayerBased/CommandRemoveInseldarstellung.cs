/*
 * Layer-based command that removes the masks from the affected layers through the helper's layer
 * collection. It then corrects layers left in Hide mode without a mask of their own under a parent
 * that has no mask. It is enabled only when the command's layer is maskable and currently has a
 * mask.
 */
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.CommandSupport;
using BriveVik.Maps.Providers.Masks;
using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.LayerBased;
using BriveVik.Maps.Providers;

namespace BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.LayerBased
{
   [CommandOrdinal(540)]
   public class CommandRemoveInseldarstellung: LayerBasedInDstCommand
   {
      public CommandRemoveInseldarstellung(WindowlessComponent l)
         : base(l, BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.InseldarstellungCommands_Resources.InseldarstellungNurCaptionAufheben)
      {
      }

      /// <summary>
      /// Requires the base conditions plus an IMaskableEx layer whose Mask is set; a layer without
      /// a mask has nothing to remove.
      /// </summary>
      protected override bool CalcEnabled
      {
         get
         {
            if (!base.CalcEnabled) return false;
            IMaskableEx im = m_layer as IMaskableEx;
            return im is not null && im.Mask is not null;
         }
      }

      protected override bool OnDoCommand(CommandExecuteArgs commandExecuteArgs, MultiLayerCommandArgs e)
      {
         InseldarstellungHelper.LayerCollection.RemoveInseldarstellung(e.AffectedLayers.ToArray());

         // Runs after the removal so it sees the parents' state once the masks are gone.
         SyncUnrealInseldarstellungen(e.AffectedLayers);

         return true;
      }

      /// <summary>
      /// For each layer that is IMaskableEx, whose parent is IMaskable and has no mask: if the
      /// layer is in Hide mode with no own mask, its mode is reset to FollowParent. Example: a
      /// layer in Hide with Mask null under an unmasked parent becomes FollowParent; the same layer
      /// under a masked parent is left unchanged.
      /// </summary>
      public static void SyncUnrealInseldarstellungen(List<WindowlessComponent> layers)
      {
         foreach( var l in layers )
         {
            IMaskableEx imx = l as IMaskableEx;
            IMaskable im = l.Parent as IMaskable;
            if( imx is not null && im is not null && im.Mask is null )
            {
               // Diese Dst ist falsch Gemalt
               if( imx.MaskMode == MaskMode.Hide && imx.Mask is null )
                  imx.MaskMode = MaskMode.FollowParent;
            }
         }
      }
   }
}
