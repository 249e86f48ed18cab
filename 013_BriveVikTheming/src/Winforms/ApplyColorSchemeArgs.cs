using System;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Theming.Defaults;

namespace BriveVik.Theming.Winforms
{
	/// <summary>
	/// What <see cref="AmbientColorTheming.ApplyColorScheme"/> applies: the colour scheme, whether
	/// colours and flat styles are set, and the DPI the control is shown at.
	/// </summary>
	public class ApplyColorSchemeArgs : EventArgs
	{
		public ApplyColorSchemeArgs(int dpi, float scaleFactor, IUIColorScheme colorScheme)
		{
			Dpi = dpi;
			ScaleFactor = scaleFactor;
			ColorScheme = colorScheme ?? SystemColorScheme.Instance;
			ApplyColors = true;
			ApplyFlatStyle = false;
			Recursive = true;
		}

		public int Dpi { get; private set; }

		/// <summary>Dpi / 96.</summary>
		public float ScaleFactor { get; private set; }

		public IUIColorScheme ColorScheme { get; private set; }

		/// <summary>When true fore- and background colours are set from <see cref="ColorScheme"/>.</summary>
		public bool ApplyColors { get; set; }

		/// <summary>When true controls supporting a flat appearance are switched to it.</summary>
		public bool ApplyFlatStyle { get; set; }

		/// <summary>When false only the control itself is themed, not its children.</summary>
		public bool Recursive { get; set; }

		private static int GetDpi(Control c)
		{
			try
			{
				if (c != null && c.IsHandleCreated)
				{
					using (System.Drawing.Graphics g = c.CreateGraphics())
						return (int)Math.Round(g.DpiX);
				}
			}
			catch (Exception)
			{
			}
			return 96;
		}

		private static ApplyColorSchemeArgs Create(Control c, IUIColorScheme scheme, bool applyColors, bool flat)
		{
			int dpi = GetDpi(c);
			return new ApplyColorSchemeArgs(dpi, dpi / 96f, scheme) { ApplyColors = applyColors, ApplyFlatStyle = flat };
		}

		/// <summary>
		/// Themed control inside the main window: the application's scheme, flat controls.
		/// </summary>
		public static ApplyColorSchemeArgs ThemedControlDefault(Control c)
		{
			return Create(c, GlobalColorScheme.Current, true, true);
		}

		/// <summary>
		/// Dialog drawn with the dialog variant of the application's scheme.
		/// </summary>
		public static ApplyColorSchemeArgs ThemedDialogDefault(Control c)
		{
			IUIColorScheme s = GlobalColorScheme.Current;
			return Create(c, s.DialogColorScheme ?? s, true, true);
		}

		/// <summary>
		/// Dialog in the plain system colours, whatever the application's scheme is.
		/// </summary>
		public static ApplyColorSchemeArgs UnthemedDialogDefault(Control c)
		{
			return Create(c, SystemColorScheme.Instance, true, false);
		}
	}
}
