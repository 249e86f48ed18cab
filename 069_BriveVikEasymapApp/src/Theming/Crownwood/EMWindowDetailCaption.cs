/*
 * Restyles docking window captions with flat colors from the global scheme's caption bar entries.
 * FillColors picks the focused or default set, and GetCurrentBackColor uses it to return the
 * background that matches the parent window's current focus. Caption button images are scaled by
 * DPI once, snapped to one of three bitmap sizes, and cached.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Docking;
using BriveVik.Theming;
using BriveVik.Drawing;
using Size = System.Drawing.Size;
using Point = System.Drawing.Point;
using SizeF = System.Drawing.SizeF;

namespace BriveVik.Easymap.App.Theming.Crownwood
{
	internal class EMWindowDetailCaption : WindowDetailCaptionOffice2007
	{

		public EMWindowDetailCaption(DockingManager manager, WindowContent wc, EventHandler closeHandler, EventHandler restoreHandler, EventHandler invertAutoHideHandler, ContextHandler contextHandler) : base(manager, wc, closeHandler, restoreHandler, invertAutoHideHandler, contextHandler)
		{
		}


		protected override void FillColors(WindowDetailCaptionOffice2007.UsedColors us, bool focused)
		{
			System.Drawing.Color backColor;
			if (focused == true)
			{
				backColor = BriveVik.Theming.GlobalColorScheme.Current.CaptionBar.Focused.Background;
				// Gradient pair, border and spots all share the background color, so only the text
				// stands out from it.
				us.caption1 = backColor;
				us.caption2 = backColor;
				us.borderColor = backColor;
				us.textColor = BriveVik.Theming.GlobalColorScheme.Current.CaptionBar.Focused.Foreground;
				us.spotsColor1 = backColor;
				us.spotsColor2 = backColor;
			}
			else
			{
				backColor = BriveVik.Theming.GlobalColorScheme.Current.CaptionBar.Default.Background;
				us.caption1 = backColor;
				us.caption2 = backColor;
				us.borderColor = backColor;
				us.textColor = BriveVik.Theming.GlobalColorScheme.Current.CaptionBar.Default.Foreground;
				us.spotsColor1 = backColor;
				us.spotsColor2 = backColor;
			}
		}


		public System.Drawing.Color GetCurrentBackColor()
		{
			bool focused;

			focused = false;
			// With no parent window the caption counts as unfocused and the default background is
			// returned.
			if (ParentWindow != null)
				focused = ParentWindow.ContainsFocus;

			WindowDetailCaptionOffice2007.UsedColors us;
			us = new WindowDetailCaptionOffice2007.UsedColors();
			this.FillColors(us, focused);

			// Builds a throwaway color set through the same FillColors path the painter uses, so
			// the result matches what is drawn.
			return us.caption1;
		}


		protected override ImageList Images
		{
			get
			{
				SizeF ratio;

				// Returning the cached list keeps the size fields from being scaled a second time.
				if (_imagesOffice != null)
					return _imagesOffice;

				ratio = System.Windows.Forms.HighDPIExtensionMethods.GetAutoScaleFactor(System.IntPtr.Zero);

				_imageWidth = (int)((float)_imageWidth * ratio.Width);
				_imageHeight = (int)((float)_imageHeight * ratio.Height);

				_buttonWidth = (int)((float)_buttonWidth * ratio.Width);
				_buttonHeight = (int)((float)_buttonHeight * ratio.Height);

				// The spacer is scaled by the vertical ratio, unlike the button width.
				_buttonSpacer = (int)((float)_buttonSpacer * ratio.Height);

				// The choice goes by height: a scaled height of 25 gives the 24x22 strip, 35 gives
				// 36x33, and below 22 gives 12x11 with the base images.
				if (_imageHeight >= 33)
				{
					_imageWidth = 36;
					_imageHeight = 33;
					_imagesOffice = ResourceHelper.LoadBitmapStrip(GetType().BaseType, "Crownwood.DotNetMagic.Resources.ImagesCaptionOffice2003_33.bmp", new Size(_imageWidth, _imageHeight), new Point(0, 0));
				}
				else if (_imageHeight >= 22)
				{
					_imageWidth = 24;
					_imageHeight = 22;
					_imagesOffice = ResourceHelper.LoadBitmapStrip(GetType().BaseType, "Crownwood.DotNetMagic.Resources.ImagesCaptionOffice2003_22.bmp", new Size(_imageWidth, _imageHeight), new Point(0, 0));
				}
				else
				{
					_imageWidth = 12;
					_imageHeight = 11;
					_imagesOffice = base.Images;
				}

				return _imagesOffice;
			}
		}
	}


}
