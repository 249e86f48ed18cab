/*
 * Polygon variant of the map-based freehand mask command. It is built on a GeographicArea, takes
 * its caption from Inseldarstellung0FreiDefiniertFreihand, installs the shared cursor on
 * PolygonalMode and returns polygon selection. The base class finds the mouse mode manager through
 * the MapView that hosts the area.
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
using BriveVik.Easymap.Controls.MapViewHelper.Inseldarstellung.Commands.MapBased;

namespace BriveVik.Easymap.Controls.MapViewHelper.Inseldarstellung.Commands.MapBased {
   /// <summary>FreihamdPolygon Command
   /// />
   /// </summary>
   [CommandOrdinal(533)] // Kommt in den seriellen Ablauf. Traue keinem Autoformat.
   public class CommandSetMaskFreihandPolygon : CommandSetMaskFreihand {
      public CommandSetMaskFreihandPolygon(GeographicArea ga)
         : base(ga, InseldarstellungCommands_Resources.Inseldarstellung0FreiDefiniertFreihand) {
         // Set in every constructor call; after the first bitmap cursor is created, the same
         // cached instance is assigned each time.
         PolygonalMode.DefaultCursor = CommonInseldarstellungModeCursor.GetCursor();
      }

      protected override InseldarstellungHelper.FreehandSelectionType GetFreehandSelectionType() {
         return InseldarstellungHelper.FreehandSelectionType.Polygon;
      }
   }
}
