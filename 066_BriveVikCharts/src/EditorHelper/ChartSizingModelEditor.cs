/*
 * Property-grid editor for ChartSizingModel values: it opens a drop-down picker and draws a small
 * icon for the current value in the grid cell. EditValue gets the editor service, loads the picker
 * with the current value (Linear when the value is null), and then blocks inside DropDownControl.
 * When the picker raises CloseRequested, the handler closes the drop-down, and EditValue then
 * returns whatever the picker holds. PaintValue maps the value to one of three shared bitmaps and
 * scales it into the cell.
 */
namespace BriveVik.Charts.EditorHelper
{
   using System;
   using System.Drawing.Design;
   using System.Windows.Forms.Design;
   using BriveVik.Charts;
   using BriveVik.Charts.EditorHelper.UI;
   using BriveVik.Charts.Winforms;
   using BriveVik.Common.Controls.TypeEditors.Attributes;
   using BriveVik.Drawing;
   using BriveVik.Drawing.Drawing2D;
   using BriveVik.Drawing.Winforms;
   using Extensions = BriveVik.Drawing.Winforms.Extensions;

   [ PreferredDisplaySize(32,16) ]
   internal class ChartSizingModelEditor : UITypeEditor
   {
      /// <summary>
      /// Set on each EditValue call and read by the close handler, so it always refers to the
      /// service of the most recent edit.
      /// </summary>
      private IWindowsFormsEditorService m_edSvc;

      /// <summary>
      /// Converted once, when the type is initialised, and shared by every instance and every
      /// paint.
      /// </summary>
      public static IBitmap s_fest = Charts.prop_fest_small.FromGDI();
      public static IBitmap s_linear = Charts.prop_linear_small.FromGDI();
      public static IBitmap s_quad = Charts.prop_quadratisch_small.FromGDI();

      public override UITypeEditorEditStyle GetEditStyle( System.ComponentModel.ITypeDescriptorContext context )
      {
         return UITypeEditorEditStyle.DropDown;
      }

      public override object EditValue( System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value )
      {
         m_edSvc = ( IWindowsFormsEditorService ) provider.GetService(
            typeof( IWindowsFormsEditorService ) );
         // With no editor service no drop-down can be shown, so the edit returns null instead of
         // the incoming value.
         if( m_edSvc == null ) return null;
       
         ChartSizingModelEditControl chartSizingModelEditControl = new ChartSizingModelEditControl();
         chartSizingModelEditControl.ChartSizingModel = value == null ? ChartSizingModel.Linear : ( ChartSizingModel )value;
         chartSizingModelEditControl.CloseRequested += new EventHandler( OnChartSizingModelSelected );

         // This call returns only after the drop-down closes, so the value read next is the user's
         // final choice.
         m_edSvc.DropDownControl( chartSizingModelEditControl );
         return chartSizingModelEditControl.ChartSizingModel;
      }

      private void OnChartSizingModelSelected( object sender, EventArgs e )
      {
         if( m_edSvc == null )
            return;

         m_edSvc.CloseDropDown();
      }

      public override bool GetPaintValueSupported( System.ComponentModel.ITypeDescriptorContext context )
      {
         return true;
      }

      public override void PaintValue( PaintValueEventArgs e )
      {
         base.PaintValue( e );

         if( e.Value == null )
            return;

         IBitmap img = null;
         switch( ( ChartSizingModel ) e.Value )
         {
            case ChartSizingModel.Fest:
               img = s_fest;
               break;
            case ChartSizingModel.Linear:
               img = s_linear;
               break;
            case ChartSizingModel.Quad:
               img = s_quad;
               break;
         }

         // A value outside the three cases gets no icon and keeps only the base painting.
         if( img == null )
            return;

         // The fitted rectangle becomes the source rectangle, and the cell bounds are the
         // destination.
         RectangleF rect = RectangleOps.IsotropicFitEnlarge(
            e.Bounds.FromGDI(),
            new RectangleF( PointF.Empty, img.Size ) );

         var graphics = e.Graphics.FromGDI();
         InterpolationMode mode = graphics.InterpolationMode;
         // Nearest-neighbour keeps the small icon's pixels crisp when it is scaled up; the
         // previous mode is restored afterwards, so later grid drawing is unchanged.
         graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
         graphics.DrawImage( img, e.Bounds.FromGDI(), rect, GraphicsUnit.Pixel );
         graphics.InterpolationMode = mode;
      }
   }
}
