using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.Theming.Winforms;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using BriveVik.Common.Controls.Toolstrips;
using BriveVik.Common.Controls.HighDPI;

namespace BriveVik.Common.Controls.Toolstrips
{
	/// <summary>
	/// Specifies a toolstrip with automatically calculated size (based on a generic default font height) and scaling for high dpi devices.
	/// </summary>
	public class DefaultSizeToolStrip : ToolStrip
	{
		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		public DefaultSizeToolStrip()
		{
			// The height comes from a combo box measured once per process and shared by all
			// instances; GetPreferredSize never returns less than this.
			_Height = PreferedHeight.Value;
			ItemAdded += DefaultSizeToolStrip_ItemAdded;
			ItemRemoved += DefaultSizeToolStrip_ItemRemoved;
			// The handler is removed in Dispose, since the static settings instance would
			// otherwise keep this strip alive.
			UIInputSettings.Instance.UIInputModeChanged += UIInputModeChanged;
		}

		/// <summary>
		/// Specifies how the size of the image should be calculated.
		/// </summary>
		[DefaultValue(ImageSizingModes.AdaptPadding)]
		public ImageSizingModes ImageSizingMode
		{
			get
			{
				return m_imageSizingMode;
			}
			set
			{
				m_imageSizingMode = value;
			}
		}
		private ImageSizingModes m_imageSizingMode = ImageSizingModes.AdaptPadding;
		protected override void Dispose(bool disposing)
		{
			UIInputSettings.Instance.UIInputModeChanged -= UIInputModeChanged;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Truncates toward zero, so 16 scaled by 1.5 gives 24 and 15 scaled by 1.5 gives 22.
		/// </summary>
		private static int Scale(int v, float f)
		{
			return (int)(v * f);
		}


		private void ScaleToolstripParts(SizeF factor)
		{
			// In AdaptPadding mode the image size is left alone and only the item paddings follow
			// the preferred border width.
			if (ImageSizingMode == ImageSizingModes.AdaptImageSize)
				ImageScalingSize = new Size(Scale(ImageScalingSize.Width, factor.Width),
					Scale(ImageScalingSize.Height, factor.Height));
		}

		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);
		}

		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			// A factor of 1 leaves every size unchanged, so the base scaling, image resizing and
			// item update are skipped.
			if (factor.Width == 1.0f && factor.Height == 1.0f)
				return; // don't do anything for factor 1

			int oldHeight = Height;
			Size oldImageScalingSize = ImageScalingSize;
			// The old height and image size are captured before scaling so the trace can show both
			// values.
			base.ScaleControl(factor, specified);
			ScaleToolstripParts(factor); // because our ToolStrips sometimes have adjustments
			// Items are only re-laid out when the image size actually changed, to avoid a layout
			// pass per scale call.
			if (ImageScalingSize != oldImageScalingSize)
				this.UpdateItems();
			TraceHelper.TraceVerbose(string.Format("DefaultSizeMenuStrip.ScaleControl Name={0} (Faktor:{1}):\nHeight: {2}->{3}\nImageScalingSize: {4}->{5}",
				Name, factor.Height, oldHeight, Height, oldImageScalingSize.Height, ImageScalingSize.Height));
		}

		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
		}

		protected override void OnRendererChanged(EventArgs e)
		{
			base.OnRendererChanged(e);
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
		}

		private int _Height;

		private void UpdateItemPaddings()
		{
			int defaultBorderWidth = DefaultSizeMenuStrip.PreferredBorderWidth;
			// Layout is suspended so that changing every item's padding causes one layout pass
			// instead of one per item.
			SuspendLayout();
			try
			{
				foreach (ToolStripItem tsi in Items.Cast<ToolStripItem>())
					tsi.Padding = new Padding(DefaultSizeMenuStrip.PreferredBorderWidth);
			}
			finally
			{
				ResumeLayout();
			}
		}

		public void SetItemWidthsToItemHeights()
		{
			SuspendLayout();
			try
			{
				foreach (ToolStripItem tsi in Items.Cast<ToolStripItem>())
				{
					// A negative margin means the item is wider than tall; half of it is added on
					// each side, clamped at zero. Example: height 24, width 30 gives offset -3 per
					// side.
					int margin = tsi.Height - tsi.Width;
					int offSet = margin / 2;
					Padding padding = tsi.Padding;
					padding.Left = Math.Max(padding.Left + offSet, 0);
					padding.Right = Math.Max(padding.Right + offSet, 0);
					tsi.Padding = padding;
				}
			}
			finally
			{
				ResumeLayout();
			}
		}

		/// <summary>
		/// Initial padding is 8dpi, because ScaleControl method
		/// will be called before Constructor if control is 
		/// instantiate by deserialization.
		/// </summary>
		private void DefaultSizeToolStrip_ItemAdded(object sender, ToolStripItemEventArgs e)
		{
			if (e == null || e.Item == null)
				return;
			// Each added item gets the preferred border width as padding, overwriting whatever
			// padding it had.
			e.Item.Padding = new Padding(DefaultSizeMenuStrip.PreferredBorderWidth);

			// For menu items with ability to open sub menu tool strips
			// we will initialize with a given default padding value.
			ToolStripDropDownItem tsmi = e.Item as ToolStripDropDownItem;
			// Only drop-down items get the opening handler; ItemRemoved detaches it so removed
			// items are not left referring to this strip.
			if (tsmi != null)
				tsmi.DropDownOpening += Tsmi_DropDownOpening;
		}

		private void DefaultSizeToolStrip_ItemRemoved(object sender, ToolStripItemEventArgs e)
		{
			if (e == null || e.Item == null)
				return;
			ToolStripDropDownItem tsmi = e.Item as ToolStripDropDownItem;
			if (tsmi != null)
				tsmi.DropDownOpening -= Tsmi_DropDownOpening;
		}

		/// <summary>
		/// The context menu opened event will be used to adjust the padding for menu
		/// items. The sub menu will automatically inherit any size alterings.
		/// </summary>
		private void Tsmi_DropDownOpening(object sender, EventArgs e)
		{
			ToolStripDropDownItem tsmi = sender as ToolStripDropDownItem;
			if (tsmi == null)
				return;
			// Paddings are applied each time the drop-down opens, so items added to it later are
			// covered as well.
			DefaultSizeMenuStrip.SetMenuPaddingsRecursive(tsmi.DropDownItems, DefaultSizeMenuStrip.PreferredBorderWidth);
		}

		private void UIInputModeChanged(object sender, UIInputModeChangedEventArgs e)
		{
			// A strip without a parent is not shown, so no padding update is queued for it.
			if (Parent == null)
				return;
			// The update is deferred at lowest priority rather than run inside the settings event.
			Deferrer.EnqueueDeferredAction(UpdateItemPaddings, Deferrer.Priority.Lowest);
		}

		/// <summary>
		/// Is used for initialization of the ToolStrip.
		/// </summary>
		/// <param name="proposedSize"></param>
		/// <returns></returns>
		public override Size GetPreferredSize(Size proposedSize)
		{
			if (AutoSize)
			{
				SizeF autoScaleFactor = this.GetAutoScaleFactor();
				// The minimum height is the image height plus the scaled border width plus one
				// pixel; the width part is discarded because the width always comes from the base
				// preferred size.
				Size defaultSize = ImageScalingSize + SizeOps.Scale(new Size(10, DefaultSizeMenuStrip.PreferredBorderWidth + 1), autoScaleFactor);
				Size preferredSize = base.GetPreferredSize(proposedSize);
				if (preferredSize.Height > defaultSize.Height)
					defaultSize = preferredSize;
				defaultSize.Width = preferredSize.Width;
				// The height is never below the combo box height measured in PreferedHeight.
				return new Size(defaultSize.Width, defaultSize.Height > _Height ? defaultSize.Height : _Height);
			}
			else
			{
				Size preferredSize = base.GetPreferredSize(proposedSize);
				return new Size(preferredSize.Width, preferredSize.Height > _Height ? preferredSize.Height : _Height);
			}
		}

		public void HideHorizontalLine()
		{
			// should only be used for ToolStrips with RenderMode = 'System'
			TraceHelper.Assert(RenderMode == ToolStripRenderMode.System, false);
			HideHorizontalLine(this);
		}

		public static void HideHorizontalLine(ToolStrip ts)
		{
			// http://www.codeproject.com/KB/miscctrl/StupidWinformChanges1.aspx : Could not hide it by myself, found a dirty hack on the net
			// http://stackoverflow.com/questions/28252/how-do-i-remove-the-line-under-a-toolstrip
			// http://microsoft.public.dotnet.framework.windowsforms.controls.narkive.com/N1GaDPyZ/how-to-remove-bottom-border-of-an-toolstrip-control
			if (ts.RenderMode != ToolStripRenderMode.System)
				return; // prevent corruption of appearance of ToolStrips under all circumstances (until we find hack to remove the line)
			// The region clips the bottom two pixels of the strip, which is where the system
			// renderer draws the line; the region does not follow later resizes.
			Rectangle r = ts.Bounds;
			r.Height -= 2;
			r.Location = Point.Empty;
			ts.Region = new Region(r);
		}

		public static Lazy<int> PreferedHeight = new Lazy<int>(() =>
		{
			// The throwaway combo box exists only to measure its preferred height and is disposed
			// even if measuring throws.
			ToolStripComboBox tscb = new ToolStripComboBox();
			try
			{
				int height = tscb.GetPreferredSize(new Size(100, 100)).Height;
				return height;
			}
			finally
			{
				tscb.Dispose();
			}
		});
	}
}
