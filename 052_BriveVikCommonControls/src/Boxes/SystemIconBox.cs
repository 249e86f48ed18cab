/*
 * Shows the stock system icon for a message box icon type, centred in a 32 by 32 box. Each change
 * of IconType converts the icon to a new bitmap and disposes the one shown before.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Boxes
{
	/// <summary>
	/// Shows one of the system message box icons (information, warning, error, question).
	/// </summary>
	public class SystemIconBox : PictureBox
	{
		/// <summary>
		/// Information is the default, so a new box shows an icon at once.
		/// </summary>
		private MessageBoxIcon m_iconType = MessageBoxIcon.Information;

		public SystemIconBox()
		{
			SizeMode = PictureBoxSizeMode.CenterImage;
			Size = new Size(32, 32);
			UpdateImage();
		}

		[DefaultValue(MessageBoxIcon.Information)]
		public MessageBoxIcon IconType
		{
			get { return m_iconType; }
			set
			{
				m_iconType = value;
				UpdateImage();
			}
		}

		internal static Icon GetSystemIcon(MessageBoxIcon type)
		{
			switch (type)
			{
				case MessageBoxIcon.Error: // = Hand, Stop
					return SystemIcons.Error;
				case MessageBoxIcon.Warning: // = Exclamation
					return SystemIcons.Warning;
				case MessageBoxIcon.Question:
					return SystemIcons.Question;
				case MessageBoxIcon.Information: // = Asterisk
					return SystemIcons.Information;
				// None (and any unknown value) yields null, leaving the box empty.
				default:
					return null;
			}
		}

		private void UpdateImage()
		{
			Icon ic = GetSystemIcon(m_iconType);
			Image old = Image;
			// The old image is disposed only after it has been replaced, so the box never holds a
			// disposed image; any image assigned directly to Image is disposed here too.
			Image = ic != null ? ic.ToBitmap() : null;
			if (old != null)
				old.Dispose();
		}
	}
}
