/*
 * Bordered scrolling panel that raises events around layout and scrollbar adjustment and lets
 * subscribers decide how auto-scroll reacts when a child control becomes active. ScrollToControl
 * asks AutoScrollToControl handlers to keep the current position, use their own, or accept the
 * default, while ScrollControlIntoView sets a flag that bypasses those handlers for an explicit
 * request.
 */
namespace BriveVik.Common.Controls.Containers {

   using BriveVik.Common.Graphics;
   using System;
   using System.Drawing;
   using System.Windows.Forms;
   using System.ComponentModel;

   public class ScrollablePanelEx : PanelWithBorder {

      /// <summary>
      /// True only during ScrollControlIntoView; it makes ScrollToControl ignore
      /// AutoScrollToControl handlers.
      /// </summary>
      [DefaultValue(true)]
      bool _ForceAutoScrollToActiveControl = false;

      public ScrollablePanelEx() : base() {
      }

      public ScrollablePanelEx(Color borderColor)
         : base(borderColor) {
      }

      public event LayoutEventHandler BeforeLayout;

      public event LayoutEventHandler AfterLayout;

      /// <summary>
      /// AfterLayout is raised in finally, so subscribers see it even when the base layout throws.
      /// </summary>
      protected override void OnLayout(LayoutEventArgs levent) {
         if (BeforeLayout != null)
            BeforeLayout(this, levent);
         try {
            base.OnLayout(levent);
            DbgCheckScrollState();
         } finally {
            if (AfterLayout != null)
               AfterLayout(this, levent);
         }
      }

      public event AutoScrollToControlEventHandler AutoScrollToControl;

      public event EventHandler AfterAdjustFormScrollbars;

      /// <summary>
      /// Raised after the base has shown or hidden the scrollbars, so handlers see the new scroll
      /// state.
      /// </summary>
      protected override void AdjustFormScrollbars(bool displayScrollbars) {
         base.AdjustFormScrollbars(displayScrollbars);
         if (AfterAdjustFormScrollbars != null)
            AfterAdjustFormScrollbars(this, EventArgs.Empty);
         DbgCheckScrollState();
      }

      protected override Point ScrollToControl(Control activeControl) {
         if (!_ForceAutoScrollToActiveControl) {
            if (AutoScrollToControl != null) {
               // The default position is computed first so handlers can compare it with the
               // current one before choosing.
               Point defaultPosition = base.ScrollToControl(activeControl);
               AutoScrollToControlEventArgs e = new AutoScrollToControlEventArgs(activeControl, AutoScrollPosition, defaultPosition, this.ClientRectangle, this.DisplayRectangle);
               e.Behaviour = AutoScrollToControlBehaviours.Default;
               // Starting the custom position at the current one means a handler that picks Custom
               // without setting it leaves the view where it is.
               e.CustomAutoScrollPosition = AutoScrollPosition;
               AutoScrollToControl(this, e);
               // None returns the current AutoScrollPosition, so focusing a child causes no scroll
               // jump.
               if (e.Behaviour == AutoScrollToControlBehaviours.None)
                  return AutoScrollPosition;
               if (e.Behaviour == AutoScrollToControlBehaviours.Custom)
                  return e.CustomAutoScrollPosition;
            }
         }

         // Reached with Default, with no handler attached, or when forced; the default position is
         // computed again.
         Point returnValue = base.ScrollToControl(activeControl);
         DbgCheckScrollState();
         return returnValue;
      }

      /// <summary>
      /// The base implementation scrolls through ScrollToControl, so the flag makes an explicit
      /// request always use the default scroll; finally clears it even if scrolling throws.
      /// </summary>
      public void ScrollControlIntoView(Control activeControl) {
         _ForceAutoScrollToActiveControl = true;
         try {
            base.ScrollControlIntoView(activeControl);
         } finally {
            _ForceAutoScrollToActiveControl = false;
         }
      }

      protected override void OnScroll(ScrollEventArgs se) {
         base.OnScroll(se);
         DbgCheckScrollState();
      }

      void DbgCheckScrollState() {
      }
   }

   /// <summary>
   /// Snapshot of the scroll situation given to AutoScrollToControl handlers; only Behaviour and
   /// CustomAutoScrollPosition are writable, and those carry the handler's answer back.
   /// </summary>
   public class AutoScrollToControlEventArgs : EventArgs {
      public AutoScrollToControlEventArgs(Control activeControl, Point currentAutoScrollPosition, Point defaultScrollPosition, Rectangle clientRectangle, Rectangle displayRectangle) {
         this.ActiveControl = activeControl;
         DefaultScrollPosition = defaultScrollPosition;
         CurrentAutoScrollPosition = currentAutoScrollPosition;
         this.ClientRectangle = clientRectangle;
         this.DisplayRectangle = displayRectangle;
      }

      public Control ActiveControl { get; private set; }
      public AutoScrollToControlBehaviours Behaviour { get; set; }
      public Point CustomAutoScrollPosition { get; set; }
      public Point DefaultScrollPosition { get; private set; }
      public Point CurrentAutoScrollPosition { get; private set; }
      public Rectangle ClientRectangle { get; private set; }
      public Rectangle DisplayRectangle { get; private set; }
   }
}
