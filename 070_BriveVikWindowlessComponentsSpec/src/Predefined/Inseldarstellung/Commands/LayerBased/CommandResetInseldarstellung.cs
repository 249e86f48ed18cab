/*
 * Layer-based command that resets the affected layers' Inseldarstellung through the helper's layer
 * collection. Its CalcEnabled also sets the check mark: the command shows as checked when the
 * layer already follows its parent, and is enabled only when the layer is in Hide mode.
 */
using System.Linq;
using BriveVik.Common.CommandSupport;
using BriveVik.Maps.Providers.Masks;
using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.LayerBased;
using BriveVik.Common.UIElements;

namespace BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.LayerBased
{
   [CommandOrdinal(550)]
   public class CommandResetInseldarstellung : LayerBasedInDstCommand
   {
      public CommandResetInseldarstellung(WindowlessComponent l)
         : base(l, BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.InseldarstellungCommands_Resources.InseldarstellungNurCaptionWieKarte)
      {
      }

      protected override bool CalcEnabled
      {
          get
          {
              if (!base.CalcEnabled) return false;

              var im = m_layer as IMaskableEx;
              // Side effect of the enable check: a layer that is not IMaskableEx, or is in
              // FollowParent, shows Checked; any other mode shows Unchecked.
              CheckState = im is null || im.MaskMode == MaskMode.FollowParent ? CheckState.Checked : CheckState.Unchecked;

              // Example: FollowParent gives Checked and disabled, Hide gives Unchecked and
              // enabled, and any other mode gives Unchecked and disabled.
              return im is not null && im.MaskMode == MaskMode.Hide;
          }
      }

      protected override bool OnDoCommand(CommandExecuteArgs commandExecuteArgs, MultiLayerCommandArgs e)
      {
         InseldarstellungHelper.LayerCollection.ResetInseldarstellung(e.AffectedLayers.ToArray());
         return true;
      }
   }
}
