/*
 * Map-based command that removes the Inseldarstellung from its GeographicArea through the helper.
 * Afterwards it switches direct children that are in Hide mode with no own mask back to
 * FollowParent, but only when the map itself is no longer masked. It is enabled only while the map
 * is masked.
 */
using BriveVik.Maps.Providers.Masks;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.MapBased;

namespace BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.MapBased
{
   [CommandOrdinal(540)]
   public class CommandRemoveInseldarstellung : MapBasedInDstCommand
   {
      public CommandRemoveInseldarstellung(GeographicArea ga)
          : base(ga, BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.InseldarstellungCommands_Resources.Inseldarstellung0Aufheben)
      {
         ;
      }

      /// <summary>
      /// The base check already requires Map to be set, and the &amp;&amp; stops before
      /// Map.IsMasked when it is not.
      /// </summary>
      protected override bool CalcEnabled => base.CalcEnabled && Map.IsMasked;

      protected override bool OnDoCommand(CommandExecuteArgs executeArgs)
      {
         InseldarstellungHelper.Map.RemoveInseldarstellung(Map);

         // Called after the removal so the Mask check inside sees the map's new state.
         SyncUnrealInseldarstellungen(Map);

         return true;
      }

      /// <summary>
      /// If the area still has a mask, nothing changes. Otherwise each direct child that is
      /// IMaskableEx, in Hide mode and without its own mask is set to FollowParent; deeper
      /// descendants are not visited.
      /// </summary>
      public static void SyncUnrealInseldarstellungen(GeographicArea ga)
      {
          if (ga.Mask is not null)
              return;

         foreach( var c in ga.Childs )
         {
            IMaskableEx imx = c as IMaskableEx;
            if( imx is not null )
               // Diese Dst ist falsch Gemalt
               if( imx.MaskMode == MaskMode.Hide && imx.Mask is null )
                  imx.MaskMode = MaskMode.FollowParent;
         }
      }
   }
}
