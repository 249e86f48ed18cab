/*
 * Turns mouse-wheel input on a host control into either scrolling or zoom events. Holding Shift
 * alone scrolls horizontally, and holding Control alone scrolls vertically, but only when the host
 * is a ScrollableWindowlessHostCtrl. Any other modifier state raises WheelZoomIn or WheelZoomOut,
 * which subscribers use to do the actual zooming. Modifier keys are ignored while a gesture is
 * active, so a gesture always zooms.
 */
using System;
using System.Windows.Forms;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Key;
using BriveVik.WindowlessComponents.Special.Mouse;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special;

using BriveVik.Drawing;
using BriveVik.Geometry;

namespace BriveVik.Easymap.Controls.MapView_
{
	public class EMMouseWheelZoom : MouseWheelZoom
   {  
      /// <summary>
      /// The handler is attached to the given control right away, so wheel messages arrive as soon
      /// as the object exists.
      /// </summary>
      public EMMouseWheelZoom(EasyMapContainerCtrl ctrl)
      {
         Attach(ctrl);
      }
      public event EventHandler<MouseEventArgs> WheelZoomIn;
      public event EventHandler<MouseEventArgs> WheelZoomOut;

      /// <summary>
      /// Subscriber lists are cleared after base disposal, so later raises reach nobody and the
      /// handlers' targets are no longer referenced.
      /// </summary>
      public override void Dispose()
      {
         base.Dispose();

         WheelZoomIn = null;
         WheelZoomOut = null;
      }
      protected override void OnMouseWheel(object sender, MouseEventArgs e)
      {
         if (HostControl == null)
            return;

         WindowlessZoomableContainer zoomCon = HostControl.ZoomTarget;
         
         // Wheel turns made while any mouse button is held are ignored, as are wheels on a host
         // that has no zoom target.
         if (e.Button != 0 || zoomCon == null)
         {
            return;
         }

         

         Keys mk = Control.ModifierKeys;


         // With modifiers reset to None, a gesture falls through to the zoom branches.
         if (HostControl.IsGestureActive)
         {
            mk = Keys.None;
         }

         // The comparison is exact, so Shift+Control reaches neither scroll branch and zooms
         // instead.
         if (mk == Keys.Shift)
         {
            // A Delta of exactly 0 goes to the down/out branch.
            if (e.Delta > 0)
               (HostControl as ScrollableWindowlessHostCtrl)?.ScrollUpH();               
            else
               (HostControl as ScrollableWindowlessHostCtrl)?.ScrollDownH();   
         }
         else if (mk == Keys.Control)
         {
            if (e.Delta > 0)
               (HostControl as ScrollableWindowlessHostCtrl)?.ScrollUpV();               
            else
               (HostControl as ScrollableWindowlessHostCtrl)?.ScrollDownV();   
         }
         else if( e.Delta > 0)
         {            
            // A positive Delta zooms in, and a zero or negative Delta zooms out.
            if( WheelZoomIn != null )
               WheelZoomIn(this, e);
         }
         else
         {
            if( WheelZoomOut != null )
               WheelZoomOut(this, e);
         }
      }
   }
}
