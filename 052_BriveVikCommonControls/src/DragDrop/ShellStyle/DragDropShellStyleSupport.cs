/*
 * Gives a drag started from a control the Explorer look: the shell draws the bitmap under the
 * cursor and shows a drop description built from an effect text and the caption.
 * `CreateShellStyleDataObject` must be called first and its result passed to the drag, because
 * both the drag image and the descriptions are stored in that wrapped data object. Each
 * `GiveFeedback` whose effect differs from the last one writes a new description. `AfterDragDrop`
 * or `Dispose` unhooks the handler.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BriveVik.Common.Controls.DragDrop.ShellStyle.Internal;
using BriveVik.Common.DragDropHelper;

namespace BriveVik.Common.Controls.DragDrop.ShellStyle
{
	/// <summary>
	/// Explorer-style drag: the shell draws the image, and the effect texts are handed to it as
	/// drop description. Where the shell helper is missing the drag runs without image.
	/// </summary>
	public class DragDropShellStyleSupport : IDisposable
	{
		private const string DropDescriptionFormat = "DropDescription";

		private Control m_control;
		private readonly System.Drawing.Bitmap m_image;
		private readonly string m_caption;
		private ComAwareDataObject m_dataObject;
		/// <summary>
		/// Starts at an impossible effect value so the first feedback always writes a description.
		/// `AfterDragDrop` resets it the same way.
		/// </summary>
		private DragDropEffects m_lastEffect = (DragDropEffects)(-1);

		public DragDropShellStyleSupport(Control control, System.Drawing.Bitmap image, string caption)
		{
			m_control = control;
			m_image = image;
			m_caption = caption;
			if (m_control != null)
				m_control.GiveFeedback += Control_GiveFeedback;
		}

		public string NoneEffectText { get; set; }

		public string MoveEffectText { get; set; }

		public string CopyEffectText { get; set; }

		public string LinkEffectText { get; set; }

		public event EventHandler<DragDropIconSupport.EffectTextRequestedArgs> EffectTextRequested;

		/// <summary>
		/// Wraps the caller's data; the drag must be started with the returned object.
		/// </summary>
		public IDataObject CreateShellStyleDataObject(IDataObject dataObject)
		{
			// A new wrapper each time. Feedback writes go to the most recent one.
			m_dataObject = new ComAwareDataObject(dataObject);
			InitializeDragImage();
			return m_dataObject;
		}

		private void InitializeDragImage()
		{
			if (m_image == null)
				return;
			var helper = ShellDragDropHelperFactory.Instance as IDragSourceHelper;
			if (helper == null)
				return;

			IntPtr hbmp = IntPtr.Zero;
			try
			{
				hbmp = m_image.GetHbitmap();
				// The offset puts the cursor at the image centre. Example: a 64 x 48 image gives
				// an offset of (32, 24).
				var shdi = new ShDragImage
				{
					sizeDragImage = new Win32Size { cx = m_image.Width, cy = m_image.Height },
					ptOffset = new Win32Point { x = m_image.Width / 2, y = m_image.Height / 2 },
					hbmpDragImage = hbmp,
					crColorKey = 0xFFFFFFFF
				};
				helper.InitializeFromBitmap(ref shdi, m_dataObject);
				// The shell owns the bitmap now.
				hbmp = IntPtr.Zero;
			}
			catch (Exception)
			{
				// Ignore exceptions for the drag helper.
			}
			finally
			{
				if (hbmp != IntPtr.Zero)
					DeleteObject(hbmp);
			}
		}

		private string GetEffectText(DragDropEffects effect)
		{
			string text;
			if ((effect & DragDropEffects.Move) != 0)
				text = MoveEffectText;
			else if ((effect & DragDropEffects.Copy) != 0)
				text = CopyEffectText;
			else if ((effect & DragDropEffects.Link) != 0)
				text = LinkEffectText;
			else
				text = NoneEffectText;

			var handler = EffectTextRequested;
			if (handler != null)
			{
				var args = new DragDropIconSupport.EffectTextRequestedArgs(effect, text);
				handler(this, args);
				text = args.Text;
			}
			return text;
		}

		private void Control_GiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
			// Before a data object exists there is nowhere to write. While the effect is
			// unchanged, the description already set is kept.
			if (m_dataObject == null || e.Effect == m_lastEffect)
				return;
			m_lastEffect = e.Effect;
			SetDropDescription(GetEffectText(e.Effect), m_caption, e.Effect);
		}

		private void SetDropDescription(string message, string insert, DragDropEffects effect)
		{
			// DROPIMAGE_INVALID = -1, NONE = 0, COPY = 1, MOVE = 2, LINK = 4
			int type = 0;
			if ((effect & DragDropEffects.Move) != 0)
				type = 2;
			else if ((effect & DragDropEffects.Copy) != 0)
				type = 1;
			else if ((effect & DragDropEffects.Link) != 0)
				type = 4;

			// The shell replaces `%1` in the message with `szInsert`. Example: Move with
			// `MoveEffectText` "Verschieben" and caption "Bild" gives "Verschieben %1" with insert
			// "Bild". The effect texts have no defaults here, so without a text or handler the
			// message stays empty.
			var dd = new DropDescription
			{
				type = type,
				szMessage = string.IsNullOrEmpty(message) ? string.Empty : message + " %1",
				szInsert = insert ?? string.Empty
			};
			try
			{
				// The structure is marshalled to unmanaged memory, copied into a byte array and
				// handed over as a stream under the "DropDescription" format. The unmanaged block
				// is freed in every case.
				int size = Marshal.SizeOf(typeof(DropDescription));
				IntPtr ptr = Marshal.AllocHGlobal(size);
				try
				{
					Marshal.StructureToPtr(dd, ptr, false);
					var bytes = new byte[size];
					Marshal.Copy(ptr, bytes, 0, size);
					m_dataObject.SetData(DropDescriptionFormat, new MemoryStream(bytes));
				}
				finally
				{
					Marshal.FreeHGlobal(ptr);
				}
			}
			catch (Exception)
			{
				// Ignore exceptions for the drag helper.
			}
		}

		/// <summary>
		/// Called when the drag has ended; stops the effect texts.
		/// </summary>
		public void AfterDragDrop()
		{
			if (m_control != null)
				m_control.GiveFeedback -= Control_GiveFeedback;
			// Lets a later drag with the same effect write its description again.
			m_lastEffect = (DragDropEffects)(-1);
		}

		public void Dispose()
		{
			AfterDragDrop();
			m_control = null;
			m_dataObject = null;
		}

		[DllImport("gdi32.dll")]
		private static extern bool DeleteObject(IntPtr hObject);
	}
}
