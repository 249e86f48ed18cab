/*
 * These freehand mask commands find their mouse mode manager through the MapView that hosts the
 * command's Map, reached by walking the WinForms parent chain of its control. The circle variant
 * takes its caption from Inseldarstellung0FreiDefiniertKreis, sets the shared cursor on
 * CircularMode and requests ellipse selection.
 */
using console = System.Console;
using scg = System.Collections.Generic;
using colln = System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Mouse;
using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung;
using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.MouseModes;
using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.LayerBased;
using BriveVik.Drawing;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Controls.MapViewHelper.Inseldarstellung.Commands.Internal;

namespace BriveVik.Easymap.Controls.MapViewHelper.Inseldarstellung.Commands.MapBased {
   using WindowlessComponents = global::BriveVik.WindowlessComponents;
   public abstract class CommandSetMaskFreihand : WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.MapBased.CommandSetMaskFreihand {
      public CommandSetMaskFreihand(GeographicArea ga, string cmdDescription)
         : base(ga, cmdDescription) {
      }

      private MapView GetMapView() {
         // Map must be non-null here, since the helper reads its Control.
         return ObjNavHelper.GetMapViewFor(this.Map);
      }

      /// <summary>
      /// Returns null when the map's control is not inside a MapView.
      /// </summary>
      protected override MouseModeManager GetMouseModeManager() {
         MapView mv = GetMapView();
         if (mv != null) {
            return mv.MouseModeManager;
         }

         return null;
      }
   }

   /// <summary>
   /// kreis Command
   /// </summary>
   [CommandOrdinal(531)] // Kommt in den seriellen Ablauf. Traue keinem Autoformat.
   public class CommandSetMaskFreihandKreis : CommandSetMaskFreihand {
      public CommandSetMaskFreihandKreis(GeographicArea ga)
         : base(ga, InseldarstellungCommands_Resources.Inseldarstellung0FreiDefiniertKreis) {
         // Reassigned on every construction; once created, the helper returns one cached cursor.
         CircularMode.DefaultCursor = CommonInseldarstellungModeCursor.GetCursor();
      }

      /// <summary>
      /// Ellipse selection; the rectangle and polygon subclasses differ only in this value, their
      /// caption and their mode.
      /// </summary>
      protected override InseldarstellungHelper.FreehandSelectionType GetFreehandSelectionType() {
         return InseldarstellungHelper.FreehandSelectionType.Ellipse;
      }
   }
}
