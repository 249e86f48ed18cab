using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Help;
using BriveVik.Common.Xml;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special.Zoomautomatik;

namespace BriveVik.WindowlessComponents.Special.Special
{
	/// <summary>
	/// Host control of a page: the root holds one <see cref="Paper"/> (the
	/// <see cref="Zeichenflaeche"/>), on which maps and decorations are placed.
	/// </summary>
	public class PaperBasedContainerCtrl : Key.ScrollableWindowlessHostCtrl
	{
		/// <summary>Old and new page when the page of the control is replaced.</summary>
		public class ZeichenflaecheChangedEventArgs : EventArgs
		{
			public ZeichenflaecheChangedEventArgs(Paper oldZeichenflaeche, Paper newZeichenflaeche)
			{
				OldZeichenflaeche = oldZeichenflaeche;
				NewZeichenflaeche = newZeichenflaeche;
			}

			public Paper OldZeichenflaeche { get; private set; }

			public Paper NewZeichenflaeche { get; private set; }
		}

		public PaperBasedContainerCtrl()
		{
			// The scroll bars follow the view however it moves (zoom, pan, wheel).
			Root.ViewportChanged += Root_ViewportChanged;
		}

		#region Page

		public event EventHandler<ZeichenflaecheChangedEventArgs> BeforeZeichenflaecheChanged;

		public event EventHandler<ZeichenflaecheChangedEventArgs> AfterZeichenflaecheChanged;

		private Paper m_zeichenflaeche;

		/// <summary>The page shown by the control.</summary>
		public Paper Zeichenflaeche
		{
			get { return m_zeichenflaeche; }
			set
			{
				if (ReferenceEquals(m_zeichenflaeche, value))
					return;

				var old = m_zeichenflaeche;
				var args = new ZeichenflaecheChangedEventArgs(old, value);
				BeforeZeichenflaecheChanged?.Invoke(this, args);

				if (old != null && Root.Childs.Contains(old))
					Root.RemoveChild(old);
				m_zeichenflaeche = value;
				if (value != null && !Root.Childs.Contains(value))
					Root.AddChild(value);
				// The view shows the whole new page.
				if (value != null)
					Root.ResetView();

				OnZeichenflaecheChanged(old, value);
				AfterZeichenflaecheChanged?.Invoke(this, args);
			}
		}

		/// <summary>
		/// The new page becomes the selection target; the root stays the zoom target (zooming the
		/// page moves the root's viewport).
		/// </summary>
		/// <summary>
		/// Whether a missing page may be reported to the user; hosts of temporary copies turn
		/// this off.
		/// </summary>
		protected virtual bool ShowMissingPaperError
		{
			get { return true; }
		}

		protected virtual void OnZeichenflaecheChanged(Paper zfOld, Paper zfNew)

		{
			if (zfNew != null)
			{
				SelectionTarget = zfNew;
				// The page is the metric container shown (its paper measure); metric helpers and
				// exports cast Control.MeasurementTarget to the component.
				MeasurementTarget = zfNew;
			}
			Invalidate();
		}

		/// <summary>How the page computes its output scale.</summary>
		public ScaleCalculationModes ScaleCalculationMode
		{
			get { return m_zeichenflaeche?.ScaleCalculationMode ?? default(ScaleCalculationModes); }
		}

		#endregion

		#region Search

		public List<T> FindByType<T>(bool listDeleted) where T : class
		{
			return LTComponentHelper.FindByType<T>(this, listDeleted);
		}

		public List<ILTComponent> FindByType(Type t, bool listDeleted)
		{
			return LTComponentHelper.FindByType(this, t, listDeleted);
		}

		public ILTComponent FindComponentByName(string name)
		{
			return LTComponentHelper.FindComponentByName(this, name);
		}

		public List<T> GetSelectedObjects<T>()
		{
			return SelectedObjects.OfType<T>().ToList();
		}

		#endregion

		/// <summary>A pixel size scaled to the resolution of the screen the control is on (96 dpi = 1:1).</summary>
		public int GetDpiAware(int pixels)
		{
			return (int)Math.Round(pixels * DeviceDpi / 96.0);
		}

		/// <summary>The object that represents this control to the outside (e.g. the sheet of the add-in API).</summary>
		public object Wrapper { get; set; }

		/// <summary>Shows the help topic of the selected object (or of the page).</summary>
		public void DoShowHelp()
		{
			object target = UniqueSelectedObject ?? (object)m_zeichenflaeche ?? this;
			var attr = LTHelpAttribute.GetHelpAttribute(target);
			LTHelp.ShowHelp(this, attr?.HelpKeyword);
		}

		#region Scrollbars

		private const int ScrollRange = 1000;

		private HScrollBar m_hScrollbar;
		private VScrollBar m_vScrollbar;

		/// <summary>Scroll bar outside the control that pans the page horizontally.</summary>
		public HScrollBar HScrollbar
		{
			get { return m_hScrollbar; }
			set
			{
				if (m_hScrollbar != null)
					m_hScrollbar.Scroll -= Scrollbar_Scroll;
				m_hScrollbar = value;
				if (m_hScrollbar != null)
				{
					InitScrollbar(m_hScrollbar);
					m_hScrollbar.Scroll += Scrollbar_Scroll;
				}
			}
		}

		/// <summary>Scroll bar outside the control that pans the page vertically.</summary>
		public VScrollBar VScrollbar
		{
			get { return m_vScrollbar; }
			set
			{
				if (m_vScrollbar != null)
					m_vScrollbar.Scroll -= Scrollbar_Scroll;
				m_vScrollbar = value;
				if (m_vScrollbar != null)
				{
					InitScrollbar(m_vScrollbar);
					m_vScrollbar.Scroll += Scrollbar_Scroll;
				}
			}
		}

		private static void InitScrollbar(ScrollBar sb)
		{
			sb.Minimum = 0;
			// The arrows and page clicks reach Maximum - LargeChange + 1: ScrollRange, the spanned area's edge.
			sb.Maximum = ScrollRange + ScrollRange / 10 - 1;
			sb.LargeChange = ScrollRange / 10;
			sb.SmallChange = ScrollRange / 100;
			sb.Value = ScrollRange / 2;
		}

		/// <summary>
		/// Moves the view over the page (the viewport of the zoom target, as panning and the wheel
		/// do): an arrow or page click by its step from where the view is, up to the spanned area's
		/// edge, the thumb so that the view's centre lies at the scrolled fraction of <see cref="ScrollArea"/>.
		/// </summary>
		private void Scrollbar_Scroll(object sender, ScrollEventArgs e)
		{
			var zt = ZoomTarget;
			var vp = zt?.Viewport;
			var loc = ScrollArea(zt);
			var sb = (ScrollBar)sender;
			if (vp == null || loc == null || e.Type == ScrollEventType.EndScroll)
				return;
			var bounds = loc.Bounds;
			var center = vp.Bounds.GetCenter();
			float fraction = (float)e.NewValue / ScrollRange;
			int step = e.Type == ScrollEventType.SmallIncrement ? sb.SmallChange : e.Type == ScrollEventType.SmallDecrement ? -sb.SmallChange
				: e.Type == ScrollEventType.LargeIncrement ? sb.LargeChange : e.Type == ScrollEventType.LargeDecrement ? -sb.LargeChange : 0;
			var m = new BriveVik.Drawing.Drawing2D.Matrix();
			if (sender == m_hScrollbar)
				m.Translate(step != 0 ? StepTo((float)step / ScrollRange * bounds.Width, center.X, bounds.Left, bounds.Right) : bounds.Left + fraction * bounds.Width - center.X, 0);
			else
				m.Translate(0, step != 0 ? StepTo((float)step / ScrollRange * bounds.Height, center.Y, bounds.Top, bounds.Bottom) : bounds.Top + fraction * bounds.Height - center.Y);
			zt.Viewport = vp.Transform(m);
			e.NewValue = sb.Value;
			Invalidate();
		}

		/// <summary>
		/// An arrow or page click's step of the view's centre, which stops at the spanned area's edge
		/// (the bar's end) and moves no further where the centre already lies beyond it.
		/// </summary>
		private static float StepTo(float step, float center, float min, float max)
		{
			return step > 0 ? Math.Max(0, Math.Min(step, max - center)) : Math.Min(0, Math.Max(step, min - center));
		}

		/// <summary>
		/// Sets the bars to the view's centre as a fraction of the spanned area, as
		/// <see cref="Scrollbar_Scroll"/> reads them, so an arrow moves the view from where it is.
		/// </summary>
		private void Root_ViewportChanged(object sender, EventArgs e)
		{
			var zt = ZoomTarget;
			var loc = ScrollArea(zt);
			if (sender != zt || loc == null)
				return;
			var bounds = loc.Bounds;
			var center = zt.Viewport.Bounds.GetCenter();
			if (m_hScrollbar != null)
				m_hScrollbar.Value = ToScrollValue((center.X - bounds.Left) / bounds.Width);
			if (m_vScrollbar != null)
				m_vScrollbar.Value = ToScrollValue((center.Y - bounds.Top) / bounds.Height);
		}

		/// <summary>
		/// What the bars span: the sheet when the root is the zoom target (so at either end of a bar the view's centre
		/// lies on the sheet's edge), else the target's default view.
		/// </summary>
		private BriveVik.Drawing.Drawing2D.ParallelogramF ScrollArea(WindowlessZoomableContainer zt)
		{
			return zt == Root && m_zeichenflaeche != null ? m_zeichenflaeche.Location : zt?.DefaultViewport;
		}

		private static int ToScrollValue(float fraction)
		{
			return Math.Max(0, Math.Min(ScrollRange, (int)Math.Round(fraction * ScrollRange)));
		}

		#endregion

		#region IXmlSerializable

		public override void ReadXml(XmlReader reader)
		{
			var helper = new LTXmlReaderHelper(reader);
			string zfName = helper.GetAttribute("Zeichenflaeche");
			helper.ReadElements(base.ReadXml);

			// The page comes back as a child of the root.
			var zf = (zfName != null ? FindComponentByName(zfName) as Paper : null)
				?? Root.Childs.OfType<Paper>().FirstOrDefault();
			if (zf != null)
			{
				var old = m_zeichenflaeche;
				if (old != null && old != zf && Root.Childs.Contains(old))
					Root.RemoveChild(old);
				m_zeichenflaeche = zf;
				OnZeichenflaecheChanged(old, zf);
			}
		}

		public override void WriteXml(XmlWriter writer)
		{
			var helper = new LTXmlWriterHelper(writer);
			helper.WriteAttributeString("Zeichenflaeche", m_zeichenflaeche?.Name);
			helper.WriteBaseClass(base.WriteXml);
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				HScrollbar = null;
				VScrollbar = null;
				BeforeZeichenflaecheChanged = null;
				AfterZeichenflaecheChanged = null;
			}
			base.Dispose(disposing);
		}
	}
}
