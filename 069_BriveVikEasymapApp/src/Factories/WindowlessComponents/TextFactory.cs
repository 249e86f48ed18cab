using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using System.ComponentModel;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents
{
	/// <summary>
	/// Creates plain text elements (pasted or dropped text, report headers); the text comes from a
	/// property setter ("Text").
	/// </summary>
	[Browsable(true)]
	public class TextFactory : EMElementFactory<EMTextElement, TextControlUI>
	{
		public TextFactory()
		{
		}

		/// <summary>
		/// New text elements get the application's default font, converted from points into the
		/// element's coordinates, and a transparent fill.
		/// </summary>
		protected override void InitWithAppDefaults(WindowlessComponent wc)
		{
			base.InitWithAppDefaults(wc);
			var te = wc as TextElement;
			if (te == null)
				return;
			wc.BeginInit();
			te.Font = LayoutMetricHelper.GetPointFontInCoords(GlobalSettings.Current.DefaultFont, te);
			wc.Fill = (Brush)PredefinedBrushes.Transparent;
			wc.EndInit();
			wc.Invalidate();
		}

		protected override IImage InternalGetIcon(IconProviderArgs args)
		{
			return TextElement.GetStaticIcon(args);
		}
	}
}
