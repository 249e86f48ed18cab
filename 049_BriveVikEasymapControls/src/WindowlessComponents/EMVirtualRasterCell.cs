/*
 * A raster analysis cell that can be moved with its master and resized by the user only while it
 * is the sole selected object. Resizing writes the new bounds into the analysis grid's origin and
 * cell size, re-pivots the rasterizer, and selects the cell found under the new pivot.
 */
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Analysis.Layers.Elements;
using System;
using System.Linq;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
	public class EMVirtualRasterCell : Maps.Analysis.Layers.Elements.VirtualRasterCell
	{
		public EMVirtualRasterCell() { }

		/// <summary>
		/// True only when exactly one object is selected and it is this cell.
		/// </summary>
		private bool IsOnlySelectedObject => Control != null && Control.SelectedObjects.Count == 1 && Control.SelectedObjects.Contains(this);
		#region movables
		public override Common.Interfaces.ControlBehaviour.MoveMode MoveMode
		{
			get
			{
				if (this.IsOnlySelectedObject)
				{
					return Common.Interfaces.ControlBehaviour.MoveMode.IsWithMasterComponent;
				}
				else
				{
					return Common.Interfaces.ControlBehaviour.MoveMode.IsFixed;
				}
			}
		}
		public override Common.Interfaces.ControlBehaviour.SizeMode SizeMode
		{
			get
			{
				if (this.IsOnlySelectedObject)
				{
					return Common.Interfaces.ControlBehaviour.SizeMode.IsUserSizeable;
				}
				else
				{
					return Common.Interfaces.ControlBehaviour.SizeMode.IsFixed;
				}
			}
		}
		protected override void OnSpecialResize(ParallelogramF sizeNew)
		{
			if (Control == null)
			{
				return;
			}

			// The pivot is read before anything changes, because it is what locates the cell to
			// select afterwards.
			var pivotNew = sizeNew.Pivot;
			this.UnSelect();
			this.RasteranalyseImplementation.OriginX = sizeNew.Bounds.Location.X;
			this.RasteranalyseImplementation.OriginY = sizeNew.Bounds.Location.Y;
			this.RasteranalyseImplementation.GridWidth = sizeNew.Bounds.Size.Width;
			this.RasteranalyseImplementation.GridHeight = sizeNew.Bounds.Size.Height;
			this.Rasterizer.Pivot = sizeNew.Bounds.Location;
			var location = this.Rasterizer.FindCell(pivotNew);
			// The direct cast throws InvalidCastException if m_rl is not a SelfDrawnAnalysisLayer;
			// only the result is cast with as, so a missing cell just selects nothing.
			var vChild = ((Maps.Analysis.Layers.SelfDrawnAnalysisLayer)this.m_rl).GetVChild(location) as Maps.Analysis.Layers.Elements.VirtualRasterCell;
			vChild?.Select();
		}
		#endregion
	}
}
