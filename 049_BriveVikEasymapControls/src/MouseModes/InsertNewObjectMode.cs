/*
 * Mouse mode that inserts an object produced by an ElementFactory. A left press anchors a preview,
 * a left drag resizes it, and a left release chooses the insert area. A release within Toleranz
 * counts as a click, which keeps the factory's default location, while a larger drag uses the
 * dragged rectangle. The insert is done by sending the factory as simulated WM_DRAGOVER and
 * WM_DRAGDROP messages to the host, so its normal drop handling creates the object, and then the
 * mode reports finished. Other buttons and all key events are marked handled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Utilities;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Mouse;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.Drawing.Winforms;

using Point = System.Drawing.Point;
using PointF = BriveVik.Drawing.PointF;
using RectangleF = BriveVik.Drawing.RectangleF;
using SizeF = BriveVik.Drawing.SizeF;

namespace BriveVik.Easymap.Controls.MouseModes
{
   internal class InsertNewObjectMode : BaseMouseMode
   {
      /// <summary>
      /// A drag smaller than this in both width and height is treated as a click, measured in the
      /// same units as the event point.
      /// </summary>
      private int m_toleranz =5;               
      public InsertNewObjectMode(EasyMapContainerCtrl c)
        : base(c)
      {
		  
      }
      public InsertNewObjectMode(EasyMapContainerCtrl c, ElementFactory ef)
        : base(c)
      {
         ElementFactory=ef;
      }
      public int Toleranz
      {
         get
         {
            return m_toleranz;
         }
         set
         {
            m_toleranz=value;
         }
      }
      ElementFactory m_ef;
      public ElementFactory ElementFactory
      {
         get
         {
            return m_ef;
         }
         // The cursor resets to a cross and then takes the first non-inherited LeftCursor
         // CursorAttribute of the factory's inner type. A null factory leaves the cross cursor and
         // the linear flag unchanged.
         set
         {
            m_ef = value;
         
            m_Cursor = Cursors.Cross;

            if (m_ef!=null)
            {
               Type t = m_ef.GetInnerType();

               object[] atts = t.GetCustomAttributes(typeof(CursorAttribute), false);

               foreach (CursorAttribute ca in atts)
               {
                  if (ca.CursorType == CursorType.LeftCursor)
                  {
                     m_Cursor = ca.Cursor;
                     break;
                  }
               }
				m_bCreatesLinearComponent = TypeHelpers.MatchType(t, typeof(ILinearComponent));
            }
         }
      }
	   PointF m_fpt;
      /// <summary>
      /// The rectangle is anchored at the press point. Its width and height go negative when
      /// dragging up or left.
      /// </summary>
      RectangleF m_rect;
      protected bool m_bCreatesLinearComponent;
      /// <summary>
      /// These effects are offered in the simulated drag events. The default is Link.
      /// </summary>
      private DragDropEffects m_effects = DragDropEffects.Link;
      public DragDropEffects DragDropEffects 
      {
         get
         {
            return m_effects;
         }
         set
         {
            m_effects = value;
         }
      }
      /// <summary>
      /// The preview is a corner-to-corner line for linear components, with coordinates truncated
      /// to integers, and a rectangle for anything else.
      /// </summary>
      protected override BriveVik.Drawing.Drawing2D.IGraphicsPath GetCurrentAuxiliaries(BriveVik.Drawing.IDrawingFactory drawingFactory)
      {
         IGraphicsPath path = drawingFactory.CreateGraphicsPath(FillMode.Alternate);

         if (m_bCreatesLinearComponent)
         {
            path.AddLine(new PointF((int)m_rect.Left, (int)m_rect.Top), new PointF((int)m_rect.Right, (int)m_rect.Bottom));            
         }
         else
         {
            path.AddRectangle((RectangleF)m_rect.Ceiling());
         }

         return path;
      }
      protected override void OnMouseDown(MouseEventArgsF e)
      {
         if (e.Button != MouseButtons.Left)
         {
            e.Handled=true;
            return;
         }

         m_fpt = e.Point;
         // A zero-size rectangle at the press point starts the preview.
         m_rect = new RectangleF(m_fpt, new SizeF(0, 0));
         
         base.StartDisplayAuxiliaries();

         e.Handled = true;		 
		}
      protected override void OnMouseDrag(MouseEventArgsF e)
      {
         if (e.Button != MouseButtons.Left)
         {
            e.Handled=true;
            return;
         }

         base.UpdateView();

         // For example, an anchor at (10,10) dragged to (4,30) gives width -6 and height 20.
         m_rect.Width = e.Point.X - m_rect.X;
         m_rect.Height = e.Point.Y - m_rect.Y;

         base.UpdateView();


         e.Handled=true;
      }

      protected override void OnMouseMove(MouseEventArgsF e)
      {
         // Each move sends a drag-over carrying the factory, so the host can react as for a real
         // drag. Screen coordinates come from the rounded-up point.
         Point screenPoint = Host.PointToScreen(e.Point.Ceiling().ToGDI());
         System.Windows.Forms.DragEventArgs de = new System.Windows.Forms.DragEventArgs(m_ef, BriveVik.Common.DragDropHelper.CurrentKeyState.Value, screenPoint.X, screenPoint.Y, m_effects, DragDropEffects.Link);
         DragEventArgsF nde = new DragEventArgsF(de, e.Point, false, false);
         Host.SendMessage(MessageTypes.WM_DRAGOVER, nde, nde.Point);

         e.Handled=true;
      }
      protected override void OnMouseHover(MouseEventArgsF e)
      {
         e.Handled=true;
      }
      protected override void OnMouseDoubleClick(MouseEventArgsF e)
      {
         e.Handled=true;
      }
      /// <summary>
      /// Returns true for a width of 3 and height of -4 when Toleranz is 5, or whenever IsAreaEmpty
      /// reports the rectangle empty.
      /// </summary>
      bool RectIsPoint(RectangleF rect)
      {
         if (Math.Abs(rect.Width) < Toleranz && Math.Abs(rect.Height) < Toleranz)
            return true;

         if (rect.IsAreaEmpty())
            return true;

         return false;
      }
      protected override void OnMouseUp(MouseEventArgsF e)
      {
         if (e.Button != MouseButtons.Left)
         {
            e.Handled = true;
            return;
         }

         PointF fpt = e.Point;

         // This check runs before the preview stops, so on this path the mode stays active and
         // does not call FireFinished.
         if (ElementFactory == null || ElementFactory.InitalRootLocation.IsEmpty)
         {
            Exception exc = new Exception(MapView_.MouseModes.InsertNewObjectMode_Resources.CannotInsertObjBecauseOfInvalidInitialSize);

            BriveVik.Common.Logging.TraceHelper.DisplayError(this.Host.ToIWindow(), exc, true);
            return;
         }

         StopDisplayAuxiliaries();

         UpdateView();
         
         // A click restores the default initial location and clears both flags. A drag passes the
         // rectangle with both "only" flags set.
         if (RectIsPoint(m_rect))
         {
            ElementFactory.InitalRootLocation = ElementFactory.DefaultInitalRootLocation;
            ElementFactory.UseInitialLocationOnly = false;
            ElementFactory.UseInitialSizeOnly = false;            
         }
         else
         {
            ElementFactory.InitalRootLocation = m_rect;
            ElementFactory.UseInitialLocationOnly = true;
            ElementFactory.UseInitialSizeOnly = true;
         }

         Point screenPoint = Host.PointToScreen(fpt.Ceiling().ToGDI());
         System.Windows.Forms.DragEventArgs de = new System.Windows.Forms.DragEventArgs(m_ef, BriveVik.Common.DragDropHelper.CurrentKeyState.Value, screenPoint.X, screenPoint.Y, m_effects, DragDropEffects.Link);
         DragEventArgsF nde = new DragEventArgsF(de, fpt, false, false);

         Host.SendMessage(MessageTypes.WM_DRAGOVER, nde, nde.Point);

         // The drop is sent only when a drag-over handler accepted it. The Handled and Catched
         // flags are reset first so the drop starts clean, and the mode finishes either way.
         if (nde.Handled)
         {            
            nde.Handled = false;
            nde.Catched = false;
            Host.SendMessage(MessageTypes.WM_DRAGDROP, nde, nde.Point);
         }

         e.Handled = true;
         FireFinished();
      }

      protected override void OnPaint(PaintEventArgs e)
      {
      }

      /// <summary>
      /// Key events are marked handled while this mode is active.
      /// </summary>
      protected override void OnKeyPress(KeyPressEventArgsF e)
      {
         e.Handled=true;
      }

      protected override void OnKeyDown(KeyEventArgsF e)
      {
         e.Handled=true;
      }

      protected override void OnKeyUp(KeyEventArgsF e)
      {
         e.Handled=true;
      }

      Cursor m_Cursor;

      /// <summary>
      /// Set through the ElementFactory setter, and null until a factory is assigned.
      /// </summary>
      public override Cursor Cursor
      {
         get { return this.m_Cursor; }              
      }

      public override void Dispose()
      {
	  }
   }
}
