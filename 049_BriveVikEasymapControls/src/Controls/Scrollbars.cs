/*
 * Three scrollbar classes, built on the shared CustomScrollbar and its vertical and horizontal
 * forms, are each exposed through the IScrollbar interface. Each class implements every IScrollbar
 * property and the Scroll event explicitly by forwarding to the inherited member of the same name,
 * so code holding an IScrollbar reference reads and changes the underlying control's own state.
 * The three classes differ only in their base class and keep no state of their own.
 */
using BriveVik.Common.Controls.Scrollbars;
using BriveVik.Drawing.Wpf;
using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.Controls
{
	/// <summary>
	/// Wraps CustomScrollbar; the interface members are reachable only through an IScrollbar
	/// reference, while the class's own public surface stays as inherited.
	/// </summary>
	class EMCustomScrollbar : CustomScrollbar, IScrollbar
	{
		public EMCustomScrollbar() : base()
		{
		}

		/// <summary>
		/// Each accessor delegates to base, so any range handling of Value, Minimum and Maximum is
		/// the base control's, not added here.
		/// </summary>
		bool IScrollbar.Visible { get => base.Visible; set => base.Visible = value; }
		bool IScrollbar.Enabled { get => base.Enabled; set => base.Enabled = value; }
		int IScrollbar.Value { get => base.Value; set => base.Value = value; }
		int IScrollbar.LargeChange { get => base.LargeChange; set => base.LargeChange = value; }
		int IScrollbar.Maximum { get => base.Maximum; set => base.Maximum = value; }
		int IScrollbar.Minimum { get => base.Minimum; set => base.Minimum = value; }
		int IScrollbar.SmallChange { get => base.SmallChange; set => base.SmallChange = value; }

		/// <summary>
		/// Handlers added through the interface attach to the base Scroll event, so removal needs
		/// the same delegate instance that was added.
		/// </summary>
		event ScrollEventHandler IScrollbar.Scroll
		{
			add => base.Scroll += value;
			remove => base.Scroll -= value;
		}
	}

	/// <summary>
	/// Same forwarding as EMCustomScrollbar, over the vertical base.
	/// </summary>
	class EMVCustomScrollbar : VCustomScrollbar, IScrollbar
	{
		public EMVCustomScrollbar() : base()
		{
		}

		bool IScrollbar.Visible { get => base.Visible; set => base.Visible = value; }
		bool IScrollbar.Enabled { get => base.Enabled; set => base.Enabled = value; }
		int IScrollbar.Value { get => base.Value; set => base.Value = value; }
		int IScrollbar.LargeChange { get => base.LargeChange; set => base.LargeChange = value; }
		int IScrollbar.Maximum { get => base.Maximum; set => base.Maximum = value; }
		int IScrollbar.Minimum { get => base.Minimum; set => base.Minimum = value; }
		int IScrollbar.SmallChange { get => base.SmallChange; set => base.SmallChange = value; }

		event ScrollEventHandler IScrollbar.Scroll
		{
			add => base.Scroll += value;
			remove => base.Scroll -= value;
		}
	}

	/// <summary>
	/// Same forwarding again, over the horizontal base.
	/// </summary>
	class EMHCustomScrollbar : HCustomScrollbar, IScrollbar
	{
		public EMHCustomScrollbar() : base()
		{
		}

		bool IScrollbar.Visible { get => base.Visible; set => base.Visible = value; }
		bool IScrollbar.Enabled { get => base.Enabled; set => base.Enabled = value; }
		int IScrollbar.Value { get => base.Value; set => base.Value = value; }
		int IScrollbar.LargeChange { get => base.LargeChange; set => base.LargeChange = value; }
		int IScrollbar.Maximum { get => base.Maximum; set => base.Maximum = value; }
		int IScrollbar.Minimum { get => base.Minimum; set => base.Minimum = value; }
		int IScrollbar.SmallChange { get => base.SmallChange; set => base.SmallChange = value; }

		event ScrollEventHandler IScrollbar.Scroll
		{
			add => base.Scroll += value;
			remove => base.Scroll -= value;
		}
	}
}
