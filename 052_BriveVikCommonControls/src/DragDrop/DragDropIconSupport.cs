using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Cursors;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.DragDropHelper
{
	/// <summary>
	/// While it lives, the drags started from the control show a cursor with the dragged image,
	/// its caption and the text of the current effect. Dispose ends it.
	/// </summary>
	public class DragDropIconSupport : IDisposable
	{
		public static string DefaultElementeText = "Elemente";
		public static string DefaultCaptionMove = "Verschieben";
		public static string DefaultCaptionCopy = "Kopieren";
		public static string DefaultCaptionLink = "Verknüpfen";

		/// <summary>
		/// Asks for the text shown for an effect; a handler may replace <see cref="Text"/>.
		/// </summary>
		public class EffectTextRequestedArgs : EventArgs
		{
			public EffectTextRequestedArgs(DragDropEffects effect, string text)
			{
				Effect = effect;
				Text = text;
			}

			public DragDropEffects Effect { get; private set; }

			public string Text { get; set; }
		}

		private Control m_control;
		private readonly IImage m_image;
		private readonly string m_caption;
		private readonly Dictionary<string, Cursor> m_cursors = new Dictionary<string, Cursor>();

		public DragDropIconSupport(Control control, IImage image, string caption)
		{
			m_control = control;
			m_image = image;
			m_caption = caption;
			if (m_control != null && BitmapCursor.Enabled)
				m_control.GiveFeedback += Control_GiveFeedback;
		}

		/// <summary>
		/// One component shows its own icon and caption, several show the count.
		/// </summary>
		public DragDropIconSupport(Control control, IEnumerable<ILTComponent> components)
			: this(control, GetIcon(SingleOrNull(components)), GetCaption(components))
		{
		}

		private static ILTComponent SingleOrNull(IEnumerable<ILTComponent> components)
		{
			if (components == null)
				return null;
			var list = components.Take(2).ToList();
			return list.Count == 1 ? list[0] : null;
		}

		private static string GetCaption(IEnumerable<ILTComponent> components)
		{
			if (components == null)
				return DefaultElementeText;
			var single = SingleOrNull(components);
			if (single != null)
				return GetCaption(single);
			return string.Format("{0} {1}", components.Count(), DefaultElementeText);
		}

		public string NoneEffectText { get; set; }

		public string MoveEffectText { get; set; } = DefaultCaptionMove;

		public string CopyEffectText { get; set; } = DefaultCaptionCopy;

		public string LinkEffectText { get; set; } = DefaultCaptionLink;

		public event EventHandler<EffectTextRequestedArgs> EffectTextRequested;

		public static string GetCaption(ILTComponent cmp)
		{
			if (cmp == null)
				return DefaultElementeText;
			if (!string.IsNullOrEmpty(cmp.Caption))
				return cmp.Caption;
			return cmp.Name;
		}

		/// <summary>
		/// The component's icon, if it provides one; otherwise null.
		/// </summary>
		public static IImage GetIcon(ILTComponent cmp)
		{
			var provider = cmp as IIconProvider;
			if (provider == null)
				return null;
			try
			{
				return provider.GetIcon(new IconProviderArgs(new Size(32, 32), Color.Transparent, WinformsFactory.Default));
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// The text for the effect: the one set here, then what a handler of
		/// <see cref="EffectTextRequested"/> makes of it.
		/// </summary>
		public string GetEffectText(DragDropEffects effect)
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
				var args = new EffectTextRequestedArgs(effect, text);
				handler(this, args);
				text = args.Text;
			}
			return text;
		}

		private static Cursor GetBaseCursor(DragDropEffects effect)
		{
			if ((effect & DragDropEffects.Move) != 0)
				return Cursors.Default;
			if ((effect & DragDropEffects.Copy) != 0)
				return Cursors.Default;
			if ((effect & DragDropEffects.Link) != 0)
				return Cursors.Default;
			return Cursors.No;
		}

		private void Control_GiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
			string effectText = GetEffectText(e.Effect);
			string text = string.IsNullOrEmpty(effectText) ? m_caption : m_caption + Environment.NewLine + effectText;
			string key = ((int)e.Effect).ToString() + "|" + text;

			Cursor cursor;
			if (!m_cursors.TryGetValue(key, out cursor))
			{
				try
				{
					cursor = BitmapCursor.CreateIconCursor(m_image, GetBaseCursor(e.Effect), text);
				}
				catch (Exception)
				{
					// The system cannot make such cursors: the standard ones are used from now on.
					BitmapCursor.Enabled = false;
					cursor = null;
				}
				m_cursors[key] = cursor;
			}
			if (cursor == null)
				return;

			e.UseDefaultCursors = false;
			Cursor.Current = cursor;
		}

		public void Dispose()
		{
			if (m_control != null)
			{
				m_control.GiveFeedback -= Control_GiveFeedback;
				m_control = null;
			}
			foreach (var cursor in m_cursors.Values)
			{
				if (cursor != null && !BitmapCursor.DisposeCursor(cursor))
					cursor.Dispose();
			}
			m_cursors.Clear();
		}
	}
}
