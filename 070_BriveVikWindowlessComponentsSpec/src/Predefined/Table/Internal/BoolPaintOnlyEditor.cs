/*
 * Paints a boolean value as a check mark, with a preferred size of 16 by 16. It draws a glyph from
 * the Wingdings 2 font when that font is installed, and otherwise a standard Windows Forms check
 * box. The result of the font check and the font itself sit in static fields shared by all
 * instances, and the font is rebuilt whenever the size or style it needs changes.
 */
using System;
using System.ComponentModel;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.TypeEditors.Attributes;
using BriveVik.Common.Graphics;
using BriveVik.Common.TypeEditors.Attributes;
using PreferredDisplaySizeAttribute = BriveVik.Common.TypeEditors.Attributes.PreferredDisplaySizeAttribute;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Winforms;
using Point = BriveVik.Drawing.Point;
using Rectangle = BriveVik.Drawing.Rectangle;

namespace BriveVik.WindowlessComponents.Special.Predefined.Table.Internal
{
	[PreferredDisplaySize(16, 16), NoBorderPaintRequired]
	internal class BoolPaintOnlyEditor : LTTypeEditor
	{
		static BoolPaintOnlyEditor()
		{
			s_sfCenter = (StringFormat)StringFormat.GenericTypographic.Clone();
			s_sfCenter.LineAlignment = StringAlignment.Center;
			s_sfCenter.Alignment = StringAlignment.Center;
		}
		public BoolPaintOnlyEditor()
		{
			// The installed fonts are scanned only once per process; later instances reuse the
			// cached answer.
			UseWindings = IsWindingsAvailable();
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}
		static StringFormat s_sfCenter;
		/// <summary>
		/// Null means the fonts have not been checked yet.
		/// </summary>
		static bool? s_windingsAvailable;
		static Font s_windings;

		private static bool IsWindingsAvailable()
		{
			if (s_windingsAvailable != null)
				return s_windingsAvailable.Value;

			var fonts = new InstalledFontCollection();
			s_windingsAvailable = fonts.Families.Where(fm => fm.Name == "Wingdings 2").FirstOrDefault() != null;
			return s_windingsAvailable.Value;
		}

		public bool UseWindings { get; set; }
		private System.Windows.Forms.Control GetControl(PaintValueEventArgs e)
		{
			if (e.Context == null)
				return null;
			return e.Context.GetService(typeof(System.Windows.Forms.Control)) as System.Windows.Forms.Control;
		}
		public override void PaintValue(PaintValueEventArgs e)
		{
			base.PaintValue(e);

			bool isChecked = false;
			// A null value, or one that Convert.ToBoolean rejects such as a non-numeric string,
			// paints as unchecked.
			if (e.Value != null)
			{
				try
				{
					isChecked = Convert.ToBoolean(e.Value);
				}
				catch
				{
				}
			}
			Rectangle rc = e.Bounds;
			// One pixel is trimmed on each side, so 16x16 bounds become 14x14, and bounds of 2
			// pixels or less in either direction draw nothing.
			rc.Inflate(-1, -1);
			if (rc.Height <= 0 || rc.Width <= 0)
				return;
			if (UseWindings)
			{
				string s = isChecked
					? "R"
					: "£";
				var ctl = GetControl(e);
				// Without a host control the font height follows the rectangle and the glyph is
				// black; with one, the font size, style and colour follow the control.
				if (ctl == null)
				{
					if (s_windings == null || s_windings.Size != rc.Height)
					{
						// The old font is disposed only after the field points to its replacement.
						var oldFont = (object)s_windings as IDisposable;
						s_windings = new Font("Wingdings 2", rc.Height);
						if (oldFont != null)
							oldFont.Dispose();
					}
					e.Graphics.DrawString(s, s_windings, Brushes.Black, rc, s_sfCenter);
				}
				else
				{
					using (SolidBrush br = new SolidBrush(ctl.ForeColor.FromGDI()))
					{
						if (s_windings == null || s_windings.Size != ctl.Font.Size || s_windings.Style != ctl.Font.FromGDI().Style)
						{
							var oldFont = (object)s_windings as IDisposable;
							s_windings = new Font("Wingdings 2", ctl.Font.Size, ctl.Font.FromGDI().Style);
							if (oldFont != null)
								oldFont.Dispose();
						}
						e.Graphics.DrawString(s, s_windings, br, rc, s_sfCenter);
					}
				}
				return;
			}
			var gr = e.Graphics.ToGDI();
			if (isChecked)
				ControlPaint.DrawCheckBox(gr, rc.ToGDI(), ButtonState.Checked);
			else
				ControlPaint.DrawCheckBox(gr, rc.ToGDI(), ButtonState.Normal);
		}
	}
}
