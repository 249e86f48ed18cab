/*
 * Decides, one key at a time, whether a typed character may enter a text box, based on the
 * expected format and the current culture's number symbols. The TextBox overload passes the box's
 * text and caret position to the string overload. That overload accepts control characters, one
 * decimal separator for Float, a leading sign for Integer and Float, dots for IPAddress and
 * digits, and rejects everything else.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;

namespace BriveVik.Common.Controls.Textfields
{
	/// <summary>
	/// Format of the text in the edit.
	/// </summary>
	public enum EditCommitFormat{None, Integer, Float, IPAddress, PositiveInteger,
		/// <summary>
		/// These aliases share values, so String and the others equal None, and Int32 equals
		/// Integer.
		/// </summary>
		String = None, Text = None, Undefined = None, UseToString = None, typecast = None,
		Int32 = Integer, Double = Float, Numeric = Float};

	public static class EditCommitFormatOps
	{
		public static bool AllowedInputKey(EditCommitFormat inputFormat, TextBox tb, char zeichen)
		{
			return AllowedInputKey(inputFormat, tb.Text, tb.SelectionStart, zeichen);
		}

		public static bool AllowedInputKey(EditCommitFormat inputFormat, string existingText, int insertPosition, char zeichen)
		{
			if (inputFormat==EditCommitFormat.None)
				return true;

			// Characters below 32, such as backspace, pass so that editing keys keep working.
			if (zeichen<32)
				return true;

			string c = new string(new char[]{zeichen});

			NumberFormatInfo inf = Thread.CurrentThread.CurrentCulture.NumberFormat;

			// With ',' as separator, typing ',' into "12" is accepted. A second ',' into "12,5"
			// falls through to the digit check and is rejected.
			if (inputFormat==EditCommitFormat.Float &&
				!existingText.Contains(inf.NumberDecimalSeparator) &&
				inf.NumberDecimalSeparator.Contains(c))
				return true;
			
			if (inputFormat==EditCommitFormat.Float || inputFormat==EditCommitFormat.Integer)
			{
				// A sign is accepted only at position 0 and only while the text holds no '-' or
				// '+', e.g. '-' before "42".
				if (insertPosition==0 &&
					!existingText.Contains("-") &&
					!existingText.Contains("+"))
				{
					if (inf.PositiveSign.Contains(c))
						return true;
					if (inf.NegativeSign.Contains(c))
						return true;
				}
			}

			// IPAddress additionally allows the dot separating the octets.
			if (inputFormat==EditCommitFormat.IPAddress && zeichen=='.')
				return true;

			// Only digits remain allowed here.
			for(int i=0; i<inf.NativeDigits.Length; i++)
			{
				if (inf.NativeDigits[i].Contains(c))
					return true;
			}

			return false;
		}
	}
}
