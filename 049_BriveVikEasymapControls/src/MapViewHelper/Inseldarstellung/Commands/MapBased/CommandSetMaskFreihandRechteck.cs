/*
 * Rectangle variant of the map-based freehand mask command. It differs from the circle and polygon
 * variants only in its caption resource Inseldarstellung0FreiDefiniertRechteck, the
 * RectangularMode it gives the shared cursor and the rectangle selection type it returns.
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
using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.MapBased;
using BriveVik.Easymap.Controls.MapViewHelper.Inseldarstellung.Commands.Internal;

namespace BriveVik.Easymap.Controls.MapViewHelper.Inseldarstellung.Commands.MapBased {
   /// <summary>
   /// rechteck 
   /// </summary>
   [CommandOrdinal(532)] // Kommt in den seriellen Ablauf. Traue keinem Autoformat.
   public class CommandSetMaskFreihandRechteck : CommandSetMaskFreihand {
      public CommandSetMaskFreihandRechteck(GeographicArea ga)
         : base(ga, InseldarstellungCommands_Resources.Inseldarstellung0FreiDefiniertRechteck) {
         // Overwrites RectangularMode's default cursor on each construction, using the cached
         // cursor once it exists.
         RectangularMode.DefaultCursor = CommonInseldarstellungModeCursor.GetCursor();
      }

      /// <summary>
      /// Read by the base command; the mouse mode manager it uses comes from the MapView that hosts
      /// the area.
      /// </summary>
      protected override InseldarstellungHelper.FreehandSelectionType GetFreehandSelectionType() {
         return InseldarstellungHelper.FreehandSelectionType.Rectangle;
      }
   }
}
