/*
 * Hosts the sample graphic of one legend list entry in a legend table and lets the entry draw it
 * through DrawSample. The location is corrected in two steps: a non-empty Extent replaces the size
 * around the kept pivot, then the width is scaled so the width-to-height ratio matches the one a
 * SamplePainter prefers for the SampleValueStyle. Resizes rerun this through AdaptLocation,
 * guarded against recursion.
 */
using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.Controls;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendBuilders;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations.Internal
{
	/// <summary>
	/// Container element for sample in LegendTableDrawer.
	/// </summary>
	internal class LegendEntrySampleBox : WindowlessComponent, ISubordinateComponent
	{
		/// <summary>
		/// Internal element of sample.
		/// </summary>
		private ILegendListEntry _legendEntry;

		public LegendEntrySampleBox()
		{
			Border = GetInitialBorder();
			Fill = GetInitialFill();
		}

		public LegendEntrySampleBox(ILegendListEntry entry)
			: this()
		{
			_legendEntry = entry;
		}

		public SampleValueStyle SampleValueStyle { get; set; }

		public static ParallelogramF SetToPreferredWidthHeightQuotient(ParallelogramF par, SampleValueStyle svs)
		{
			ParallelogramF res = par;

			SamplePainter temp = new SamplePainter();
			temp.DrawableObject = svs?.GetDrawableObject();
			temp.WorldSize = par.Bounds.Size;
			var d = temp.GetPreferredWidthPerHeight();

			if (d == null)
				return par;


			float wh = res.Width / res.Height;
			// Example: a 40 by 20 box gives wh = 2, and a preferred ratio of 1.5 gives wh2 = 0.75,
			// the horizontal factor passed to Scale while the vertical factor stays 1.
			float wh2 = d.Value / wh;
			res = res.Scale(wh2, 1);

			return res;
		}

		public override ParallelogramF GetCorrectedLocation(ParallelogramF par)
		{
			ParallelogramF res = base.GetCorrectedLocation(par);

			// An empty Extent means no fixed size, so the base-corrected size is kept.
			if (!Extent.IsEmpty)
			{
				var pivot = res.Pivot;

				res.Width = Extent.Width;
				res.Height = Extent.Height;
				res.Pivot = pivot;
			}

			res = SetToPreferredWidthHeightQuotient(res, SampleValueStyle);

			return res;
		}

		private SizeF m_extent;
		public SizeF Extent
		{
			set
			{
				m_extent = value;
				Invalidate();
			}
			get
			{
				return m_extent;
			}
		}

		/// <summary>
		/// Lets OnResize return early when AdaptLocation raises a further resize.
		/// </summary>
		private bool m_bInResize;
		protected override void OnResize(ParallelogramF sizeOld, ParallelogramF sizeNew)
		{
			// needed if min size of the symbolclassbox is increased
			base.OnResize(sizeOld, sizeNew);

			if (m_bInResize) return;
			m_bInResize = true;

			AdaptLocation();

			m_bInResize = false;

		}

		public override Common.Interfaces.ControlBehaviour.MoveMode MoveMode => Common.Interfaces.ControlBehaviour.MoveMode.Ignore;

		protected override void internalDrawBorder(PaintArgs e)
		{ }

		protected Brush GetInitialFill() => Brushes.Transparent;

		protected Pen GetInitialBorder() => Pens.Transparent;

		public ILegendListEntry LegendListEntry
		{
			get => _legendEntry;
			set
			{
				if (_legendEntry == value) return;
				_legendEntry = value;
				Invalidate();
			}
		}

		protected override void internalDrawContent(PaintArgs e)
		{
			if (LegendListEntry == null) return;
			base.internalDrawContent(e);
			var oldT = e.Graphics.Save();
			ParallelogramF paraTemp = Viewport.Transform(e.Graphics.Transform);
			RectangleF rectImg = paraTemp.Bounds;
			// Shrinks the device-space target by one unit on each side so the sample stays inside
			// the box.
			rectImg.Inflate(-1f, -1f);

			try
			{
				// The rectangle is measured in device space and mapped back through the inverse of
				// the combined transform, so DrawSample gets coordinates in the element's own
				// space.
				e.Graphics.MultiplyTransform(InverseCompositeTransform);
				rectImg = rectImg.TransformRect(e.Graphics.Transform.Inverted());

				var dsa =  new DrawSampleArgs(e.Graphics, rectImg, SampleValueStyle, Border);

				LegendListEntry.DrawSample(dsa);
			}
			catch (Exception)
			{
				// An exception from DrawSample is shown as an error mark over the box instead of
				// propagating.
				Common.Controls.TypeEditors.Helper.EditorServiceHelper.PaintError(e.Graphics, paraTemp.Bounds.Ceiling());
			}
			finally
			{
				e.Graphics.Restore(oldT);
			}
		}
	}
}
