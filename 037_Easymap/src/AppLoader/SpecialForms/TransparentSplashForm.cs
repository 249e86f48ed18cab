/*
 * Shows the form as a per-pixel-alpha layered window. CreateParams adds the layered extended
 * style, and OnLoad then pushes BackgroundImage to the screen through UpdateLayeredWindow from a
 * memory device context. Any exception in those native calls is swallowed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Easymap.AppLoader.SpecialForms
{
	public class TransparentSplashForm : Form
	{
		public TransparentSplashForm()
		{
			Load += TransparentSplashForm_Load;
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				// UpdateLayeredWindow only works on windows created with this style, so it must be
				// set here at creation.
				cp.ExStyle |= API.WS_EX_LAYERED;
				return cp;
			}
		}

		public void UpdateFormDisplay(Image backgroundImage)
		{
			IntPtr screenDc = IntPtr.Zero;
			IntPtr memDc = IntPtr.Zero;
			IntPtr bitmapHandle = IntPtr.Zero;
			IntPtr oldBitmapHandle = IntPtr.Zero;

			try
			{
				// Inside the try, so that without user32/gdi32 (Mono) the form keeps its plain
				// background image.
				screenDc = API.GetDC(IntPtr.Zero);
				memDc = API.CreateCompatibleDC(screenDc);
				var parentBitmap = new Bitmap(backgroundImage);
				// Transparent black background keeps the image's alpha in the HBITMAP.
				bitmapHandle = parentBitmap.GetHbitmap(Color.FromArgb(0));
				oldBitmapHandle = API.SelectObject(memDc, bitmapHandle);

				var size = new Size(parentBitmap.Size.Width, parentBitmap.Size.Height);
				var pointSource = new Point(0, 0);
				var topPos = new Point(Left, Top);

				API.BLENDFUNCTION blend = default(API.BLENDFUNCTION);
				blend.BlendOp = API.AC_SRC_OVER;
				blend.BlendFlags = 0;
				blend.SourceConstantAlpha = 255;
				// With constant alpha 255, each pixel's own alpha decides its opacity.
				blend.AlphaFormat = API.AC_SRC_ALPHA;

				API.UpdateLayeredWindow(Handle, screenDc, ref topPos, ref size, memDc, ref pointSource, 0, ref blend, API.ULW_ALPHA);
				parentBitmap.Dispose();
				API.ReleaseDC(IntPtr.Zero, screenDc);
				if (bitmapHandle != IntPtr.Zero)
				{
					// Our bitmap is deselected before deletion.
					API.SelectObject(memDc, oldBitmapHandle);
					API.DeleteObject(bitmapHandle);
				}

				API.DeleteDC(memDc);
			}
			catch (Exception)
			{
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// BackgroundImage must already be set when this runs.
			UpdateFormDisplay(BackgroundImage);
		}

		private void TransparentSplashForm_Load(object sender, EventArgs e)
		{
			
		}
	}
}
