using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Boxes
{
	/// <summary>
	/// Rich text box whose font settings (bold, italic, underline, strikeout, face name, size) can
	/// be read and set for a selection of mixed fonts, each character keeping its other settings,
	/// and that also aligns paragraphs justified.
	/// </summary>
	public class AdvRichTextBox : RichTextBox
	{
		private const int EM_SETPARAFORMAT = 0x0447;
		private const int EM_GETPARAFORMAT = 0x043D;
		private const int PFM_ALIGNMENT = 0x00000008;
		private const short PFA_JUSTIFY = 4;

		[StructLayout(LayoutKind.Sequential)]
		private struct PARAFORMAT
		{
			public int cbSize;
			public uint dwMask;
			public short wNumbering;
			public short wReserved;
			public int dxStartIndent;
			public int dxRightIndent;
			public int dxOffset;
			public short wAlignment;
			public short cTabCount;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			public int[] rgxTabs;
		}

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref PARAFORMAT lParam);

		private static bool ParaFormatSupported
		{
			get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SelectionFontBoldness
		{
			get { return HasStyle(FontStyle.Bold); }
			set { SetStyle(FontStyle.Bold, value); }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SelectionFontItalics
		{
			get { return HasStyle(FontStyle.Italic); }
			set { SetStyle(FontStyle.Italic, value); }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SelectionFontUnderline
		{
			get { return HasStyle(FontStyle.Underline); }
			set { SetStyle(FontStyle.Underline, value); }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SelectionFontStrikeout
		{
			get { return HasStyle(FontStyle.Strikeout); }
			set { SetStyle(FontStyle.Strikeout, value); }
		}

		/// <summary>Sets the face name of the selected characters, keeping their size and style.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string SelectionFontFaceName
		{
			get { return SelectionFont != null ? SelectionFont.Name : null; }
			set
			{
				if (string.IsNullOrEmpty(value))
					return;
				ChangeFonts(f => new Font(value, f.Size, f.Style, f.Unit));
			}
		}

		/// <summary>Sets the size in points of the selected characters, keeping their face and style.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public float SelectionFontSize
		{
			get { return SelectionFont != null ? SelectionFont.SizeInPoints : 0f; }
			set
			{
				if (value <= 0)
					return;
				ChangeFonts(f => new Font(f.FontFamily, value, f.Style, GraphicsUnit.Point));
			}
		}

		/// <summary>Alignment of the selected paragraphs, justified included.</summary>
		[DefaultValue(TextAlign.Left)]
		public TextAlign SelectionAlignmentAdv
		{
			get
			{
				if (ParaFormatSupported && IsHandleCreated)
				{
					PARAFORMAT pf = NewParaFormat();
					SendMessage(Handle, EM_GETPARAFORMAT, IntPtr.Zero, ref pf);
					if (pf.wAlignment == PFA_JUSTIFY)
						return TextAlign.Justify;
				}
				switch (SelectionAlignment)
				{
					case HorizontalAlignment.Right:
						return TextAlign.Right;
					case HorizontalAlignment.Center:
						return TextAlign.Center;
					default:
						return TextAlign.Left;
				}
			}
			set
			{
				switch (value)
				{
					case TextAlign.Right:
						SelectionAlignment = HorizontalAlignment.Right;
						break;
					case TextAlign.Center:
						SelectionAlignment = HorizontalAlignment.Center;
						break;
					case TextAlign.Justify:
						// Justified paragraphs need the rich edit control's paragraph format; where
						// that is not available the text stays left aligned.
						SelectionAlignment = HorizontalAlignment.Left;
						if (ParaFormatSupported)
						{
							PARAFORMAT pf = NewParaFormat();
							pf.dwMask = PFM_ALIGNMENT;
							pf.wAlignment = PFA_JUSTIFY;
							SendMessage(Handle, EM_SETPARAFORMAT, IntPtr.Zero, ref pf);
						}
						break;
					default:
						SelectionAlignment = HorizontalAlignment.Left;
						break;
				}
			}
		}

		private static PARAFORMAT NewParaFormat()
		{
			PARAFORMAT pf = new PARAFORMAT();
			pf.rgxTabs = new int[32];
			pf.cbSize = Marshal.SizeOf(typeof(PARAFORMAT));
			return pf;
		}

		/// <summary>True when every selected character has the style.</summary>
		private bool HasStyle(FontStyle style)
		{
			Font font = SelectionFont;
			if (font != null)
				return (font.Style & style) == style;
			bool all = true;
			ForEachCharacter(f => all &= (f.Style & style) == style, false);
			return all;
		}

		private void SetStyle(FontStyle style, bool on)
		{
			ChangeFonts(f => new Font(f, on ? f.Style | style : f.Style & ~style));
		}

		/// <summary>
		/// Gives each selected character (or the whole selection when it has one font) the font
		/// made from its current one.
		/// </summary>
		private void ChangeFonts(Func<Font, Font> change)
		{
			Font font = SelectionFont;
			if (font != null || SelectionLength == 0)
			{
				SelectionFont = change(font ?? Font);
				return;
			}
			ForEachCharacter(f => SelectionFont = change(f), true);
		}

		private void ForEachCharacter(Action<Font> action, bool changes)
		{
			int start = SelectionStart;
			int length = SelectionLength;
			if (changes)
				SuspendLayout();
			try
			{
				for (int i = start; i < start + length; i++)
				{
					Select(i, 1);
					action(SelectionFont ?? Font);
				}
			}
			finally
			{
				Select(start, length);
				if (changes)
					ResumeLayout();
			}
		}
	}
}
