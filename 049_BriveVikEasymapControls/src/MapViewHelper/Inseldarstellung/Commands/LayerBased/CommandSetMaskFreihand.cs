/*
 * These freehand mask commands take their mouse mode manager from the MapView that hosts the
 * command's layer, found by walking the WinForms parent chain. The abstract base leaves the shape
 * to subclasses. The circle variant requests an ellipse, takes its caption from a resource string
 * and installs the shared Inseldarstellung cursor on CircularMode.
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
   using WindowlessComponents = global::BriveVik.WindowlessComponents;
   public abstract class CommandSetMaskFreihand : WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.LayerBased.CommandSetMaskFreihand {
      public CommandSetMaskFreihand(WindowlessComponent l, string cmdDescription)
         : base(l, cmdDescription) {
      }

      private MapView GetMapView() {
         return ObjNavHelper.GetMapViewFor(this.m_layer);
      }

      /// <summary>
      /// Returns null when the layer's control is not inside a MapView, so the base class then has
      /// no manager.
      /// </summary>
      protected override MouseModeManager GetMouseModeManager() {
         MapView mv = GetMapView();
         if(mv != null) {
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
      public CommandSetMaskFreihandKreis(WindowlessComponent l)
      : base(l, InseldarstellungCommands_Resources.InseldarstellungNurCaptionFreiDefiniertKreis) {
         // Each construction reassigns the cursor; once bitmap cursors are enabled and the cursor
         // is created, GetCursor hands back the cached instance.
         CircularMode.DefaultCursor = CommonInseldarstellungModeCursor.GetCursor();
      }

      /// <summary>
      /// Ellipse selection; the polygon and rectangle subclasses differ only in this value, their
      /// caption resource and the mode whose cursor they set.
      /// </summary>
      protected override InseldarstellungHelper.FreehandSelectionType GetFreehandSelectionType() {
         return InseldarstellungHelper.FreehandSelectionType.Ellipse;
      }
   }
}
