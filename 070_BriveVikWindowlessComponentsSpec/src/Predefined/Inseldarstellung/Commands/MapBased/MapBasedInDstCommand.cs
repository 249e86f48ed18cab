/*
 * Base for commands that act on one GeographicArea held in Map. Its display text replaces the
 * placeholder [Caption] with the map's caption. Every execution raises BeforeSetMask before the
 * command runs. Afterwards it raises AfterSetMask with the success flag and Map as the only
 * affected object. The command is disabled while Map is null.
 */
using System;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Common.CommandSupport;
using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands;

namespace BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.MapBased
{
   public abstract class MapBasedInDstCommand : InseldarstellungCommand
   {
      #region Properties

      private GeographicArea m_map;

      public GeographicArea Map
      {
         get { return m_map; }
         set { m_map = value; }
      }

      #endregion

      public MapBasedInDstCommand(GeographicArea ga, string cmdDescription)
          : base(cmdDescription)
      {
         Map = ga;
      }

      /// <summary>
      /// Example: a text "Mask of [Caption]" with Map.Caption "North" becomes "Mask of North"; with
      /// no Map, the placeholder stays in the text.
      /// </summary>
      protected override string PrepareDisplayableText()
      {
         string sRes = base.PrepareDisplayableText();

         if (Map is not null)
           sRes = sRes.Replace("[Caption]", Map.Caption);

         return sRes;
      }

      #region RaisingBeforeAndAfter

      protected override bool OnBeforeCommand(CommandExecuteArgs executeArgs)
      {
         bool bSuccess = base.OnBeforeCommand(executeArgs);
         // Raised after the base hook and regardless of its result.
         RaiseBeforeSetMask();
         return bSuccess;
      }

      protected override bool OnAfterCommand(CommandExecuteArgs executeArgs, bool bSuccess)
      {
         // Because the base OnExecute calls this from a finally block, AfterSetMask is raised even
         // when OnDoCommand throws, and then Cancelled is true.
         RaiseAfterSetMask(bSuccess, new WindowlessComponent[] {Map});
         return base.OnAfterCommand(executeArgs, bSuccess);
      }
      #endregion

      #region inject

      protected override bool CalcEnabled => base.CalcEnabled && Map is not null;
   

      #endregion
   }
}
