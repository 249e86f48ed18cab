/*
 * Rectangle variant of the layer-based freehand mask command. It differs from the circle and
 * polygon variants only in its caption resource, the RectangularMode whose default cursor it sets
 * and the rectangle selection type it returns.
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

namespace BriveVik.Easymap.Controls.MapViewHelper.Inseldarstellung.Commands.LayerBased {
   /// <summary>
   /// rechteck 
   /// />
   /// </summary>
   [CommandOrdinal(532)] // Kommt in den seriellen Ablauf. Traue keinem Autoformat.
   public class CommandSetMaskFreihandRechteck : CommandSetMaskFreihand {
      public CommandSetMaskFreihandRechteck(WindowlessComponent l)
      : base(l, InseldarstellungCommands_Resources.InseldarstellungNurCaptionFreiDefiniertRechteck) {
         // Overwrites the cursor of RectangularMode on each construction, with the same cached
         // cursor once that has been created.
         RectangularMode.DefaultCursor = CommonInseldarstellungModeCursor.GetCursor();
      }

      /// <summary>
      /// The base command reads this to choose rectangle selection; the mouse mode manager it uses
      /// comes from the layer's hosting MapView.
      /// </summary>
      protected override InseldarstellungHelper.FreehandSelectionType GetFreehandSelectionType() {
         return InseldarstellungHelper.FreehandSelectionType.Rectangle;
      }
   }
}
