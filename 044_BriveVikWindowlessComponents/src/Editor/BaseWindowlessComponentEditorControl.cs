/*
 * A user control that paints everything itself (UserPaint with AllPaintingInWmPaint) and fills its
 * background only in design mode. It also gives derived editors a static helper that fits new
 * bounds to old ones while keeping an anchor.
 */
using System.Drawing;
using System.Windows.Forms;
using lwc= BriveVik.WindowlessComponents;
using BriveVik.Common;
using ltd= BriveVik.Drawing;
using ltd2d= BriveVik.Drawing.Drawing2D;

namespace BriveVik.WindowlessComponents.Editor
{
	public partial class BaseWindowlessComponentEditorControl : UserControl {

		public BaseWindowlessComponentEditorControl() {
			SetStyle( ControlStyles.UserPaint, true );
			SetStyle( ControlStyles.AllPaintingInWmPaint, true ); // damit nicht erst der Hintergrund und vorne dann das Control gezeichnet wird
			SetStyle( ControlStyles.Selectable, true );
			InitializeComponent();
		}

		protected override void OnPaintBackground( PaintEventArgs e ) {
			if ( DesignMode ) {
				base.OnPaintBackground( e );
			}
		}

		/// <summary>
		/// Wraps both rectangles as parallelograms, lets ParallelogramF.PreserveAnchor combine them
		/// under anchor a, and returns the bounds of the result.
		/// </summary>
		protected static ltd.Rectangle PreserveAnchor( ltd.Rectangle oldBound, ltd.Rectangle newBounds, Anchor a ) {
			ltd.Rectangle newB= new ltd.Rectangle( new ltd2d.ParallelogramF( oldBound ).PreserveAnchor( new ltd2d.ParallelogramF( newBounds ), a, false, false ).Bounds );
			return newB;
		}

	}
}
