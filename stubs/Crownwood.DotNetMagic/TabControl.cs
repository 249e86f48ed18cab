// Stand-in for Crownwood DotNetMagic (Crownwood.DotNetMagic.Controls.TabControl, TabPage,
// TabPageCollection, ButtonWithStyle, and Crownwood.DotNetMagic.Common.VisualStyle,
// VisualAppearance, ResourceHelper): a tab control that paints a strip of tabs (with close and
// add buttons), shows the selected page's control, lets tabs be reordered by dragging, and calls
// the overridable drawing hooks the program's subclass replaces. Only the members the program
// calls.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Common
{
	public enum VisualStyle
	{
		IDE = 0,
		Plain = 1,
		Office2003 = 2,
		Office2007Blue = 3,
		Office2007Silver = 4,
		Office2007Black = 5,
		MediaPlayerBlue = 6,
		MediaPlayerOrange = 7,
		MediaPlayerPurple = 8,
		IDE2005 = 9
	}

	/// <summary>Loads image strips from the manifest resources of an assembly.</summary>
	public static class ResourceHelper
	{
		/// <summary>
		/// Cuts the bitmap resource into images of imageSize, making the colour of the pixel at
		/// transparentPixel transparent. A resource that the assembly does not hold gives an
		/// image list of blank images.
		/// </summary>
		public static ImageList LoadBitmapStrip(Type assemblyType, string imageName, Size imageSize, Point transparentPixel)
		{
			ImageList list = new ImageList();
			list.ImageSize = imageSize;
			list.ColorDepth = ColorDepth.Depth32Bit;
			Bitmap strip = null;
			System.IO.Stream s = assemblyType == null ? null : assemblyType.Assembly.GetManifestResourceStream(imageName);
			if (s != null)
			{
				using (s)
					strip = new Bitmap(s);
			}
			if (strip == null)
			{
				for (int i = 0; i < 8; i++)
					list.Images.Add(new Bitmap(imageSize.Width, imageSize.Height));
				return list;
			}
			Color transparent = strip.GetPixel(Math.Min(transparentPixel.X, strip.Width - 1), Math.Min(transparentPixel.Y, strip.Height - 1));
			list.TransparentColor = transparent;
			list.Images.AddStrip(strip);
			return list;
		}
	}
}

namespace Crownwood.DotNetMagic.Controls
{
	public enum VisualAppearance
	{
		MultiBox = 0,
		MultiForm = 1,
		MultiDocument = 2
	}

	public enum HideTabsModes
	{
		ShowAlways = 0,
		HideAlways = 1,
		HideUsingLogic = 2,
		HideWithoutMouse = 3
	}

	public delegate void SelectTabHandler(TabControl sender, TabPage oldPage, TabPage newPage);

	public delegate void PageMovedHandler(TabControl sender, TabPage page, int oldIndex, int newIndex);

	/// <summary>A page of a TabControl; its Control fills the page area while it is selected.</summary>
	public class TabPage : Panel
	{
		private string _title = string.Empty;
		private Control _control;
		private Image _image;
		internal TabControl _owner;

		public TabPage()
		{
			Dock = DockStyle.Fill;
			Visible = false;
			ImageIndex = -1;
		}

		public TabPage(string title) : this()
		{
			_title = title ?? string.Empty;
		}

		public TabPage(string title, Control control) : this(title)
		{
			Control = control;
		}

		public string Title
		{
			get { return _title; }
			set
			{
				_title = value ?? string.Empty;
				if (_owner != null)
					_owner.Invalidate();
			}
		}

		/// <summary>The control the page shows (docked to fill the page).</summary>
		public Control Control
		{
			get { return _control; }
			set
			{
				if (_control == value)
					return;
				if (_control != null && _control.Parent == this)
					Controls.Remove(_control);
				_control = value;
				if (value != null)
				{
					value.Dock = DockStyle.Fill;
					Controls.Add(value);
				}
			}
		}

		public Image Image
		{
			get { return _image; }
			set
			{
				_image = value;
				if (_owner != null)
					_owner.Invalidate();
			}
		}

		public int ImageIndex { get; set; }

		public string ToolTip { get; set; }

		/// <summary>True while this page is the selected one; setting true selects it.</summary>
		public bool Selected
		{
			get { return _owner != null && _owner.SelectedTab == this; }
			set
			{
				if (value && _owner != null)
					_owner.SelectedTab = this;
			}
		}
	}

	/// <summary>The pages of a TabControl.</summary>
	public class TabPageCollection : CollectionBase
	{
		private readonly TabControl _owner;

		internal TabPageCollection(TabControl owner)
		{
			_owner = owner;
		}

		public TabPage this[int index]
		{
			get { return (TabPage)List[index]; }
		}

		/// <summary>The page with this title (or control name), or null.</summary>
		public TabPage this[string title]
		{
			get
			{
				foreach (TabPage p in List)
				{
					if (p.Title == title || p.Name == title)
						return p;
				}
				return null;
			}
		}

		public TabPage Add(TabPage page)
		{
			List.Add(page);
			return page;
		}

		public void AddRange(TabPage[] pages)
		{
			foreach (TabPage p in pages)
				Add(p);
		}

		public void Insert(int index, TabPage page)
		{
			List.Insert(index, page);
		}

		public void Remove(TabPage page)
		{
			List.Remove(page);
		}

		public bool Contains(TabPage page)
		{
			return List.Contains(page);
		}

		public int IndexOf(TabPage page)
		{
			return List.IndexOf(page);
		}

		internal void Move(int from, int to)
		{
			object p = InnerList[from];
			InnerList.RemoveAt(from);
			InnerList.Insert(to, p);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			_owner.OnPageAdded((TabPage)value);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			_owner.OnPageRemoved((TabPage)value, index);
		}

		protected override void OnClear()
		{
			foreach (TabPage p in InnerList)
				_owner.DetachPage(p);
		}

		protected override void OnClearComplete()
		{
			_owner.OnPagesCleared();
		}
	}

	/// <summary>A small flat button drawn in the tab strip (close, add, scroll).</summary>
	public class ButtonWithStyle : Button
	{
		public ButtonWithStyle()
		{
			FlatStyle = FlatStyle.Flat;
			FlatAppearance.BorderSize = 0;
			TabStop = false;
		}

		public VisualStyle Style { get; set; }

		public ImageList ImageList2 { get; set; }
	}

	/// <summary>The tab control.</summary>
	public class TabControl : Control
	{
		/// <summary>Colours used for the strip's buttons.</summary>
		public class ButtonColors
		{
			public Color ActiveButtonColor;
			public Color InactiveButtonColor;
			public Color BackColor;
		}

		protected int IMAGE_BUTTON_WIDTH = 12;
		protected int IMAGE_BUTTON_HEIGHT = 12;
		protected int _buttonWidth = 14;
		protected int _buttonHeight = 14;
		protected int[,] _position;
		protected ImageList _internalImages;

		private readonly TabPageCollection _pages;
		private TabPage _selected;
		private HideTabsModes _hideTabsMode = HideTabsModes.ShowAlways;
		private bool _showAddTab;
		private bool _showClose = true;
		private VisualAppearance _appearance = VisualAppearance.MultiForm;
		private readonly ToolTip _tip = new ToolTip();
		private TabPage _dragPage;
		private int _hotIndex = -1;
		private Rectangle[] _tabRects = new Rectangle[0];
		private Rectangle _closeRect;
		private Rectangle _addRect;
		private ButtonColors _buttonColors;

		public TabControl()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			_pages = new TabPageCollection(this);
			TextColor = SystemColors.ControlText;
			CreatePositions();
		}

		#region Properties

		public TabPageCollection TabPages
		{
			get { return _pages; }
		}

		public TabPage SelectedTab
		{
			get { return _selected; }
			set
			{
				if (value != null && !_pages.Contains(value))
					return;
				SelectPage(value);
			}
		}

		public int SelectedIndex
		{
			get { return _selected == null ? -1 : _pages.IndexOf(_selected); }
			set { SelectPage(value >= 0 && value < _pages.Count ? _pages[value] : null); }
		}

		public VisualAppearance Appearance
		{
			get { return _appearance; }
			set
			{
				_appearance = value;
				PerformLayout();
				Invalidate();
			}
		}

		public VisualStyle Style { get; set; }

		public HideTabsModes HideTabsMode
		{
			get { return _hideTabsMode; }
			set
			{
				_hideTabsMode = value;
				PerformLayout();
				Invalidate();
			}
		}

		public bool ShowAddTab
		{
			get { return _showAddTab; }
			set
			{
				_showAddTab = value;
				Invalidate();
			}
		}

		public bool ShowClose
		{
			get { return _showClose; }
			set
			{
				_showClose = value;
				Invalidate();
			}
		}

		public bool ShowDropSelect { get; set; }

		public bool OfficeDockSides { get; set; }

		public Color TextColor { get; set; }

		public bool TextTips { get; set; }

		public bool UseFullHeightButtons { get; set; }

		/// <summary>
		/// Only stored: painting never reads it, so the tabs always sit in one row, and drawing
		/// stops after the first tab that ends past the space kept for the close button, whereas in
		/// the library true wraps the tabs onto several rows.
		/// </summary>
		public bool Multiline { get; set; }

		public bool PositionTop { get; set; }

		/// <summary>
		/// Only stored, as is TabPage.ImageIndex: painting draws just TabPage.Image, whereas the
		/// library also draws, for a page with an ImageIndex, that image from this list.
		/// </summary>
		public ImageList ImageList { get; set; }

		#endregion

		#region Events

		public event SelectTabHandler SelectionChanged;
		public event EventHandler SelectionChanging;
		public event EventHandler AddTabPressed;
		public event EventHandler ClosePressed;
		public event PageMovedHandler PageMoved;

		#endregion

		#region Page handling

		internal void OnPageAdded(TabPage page)
		{
			page._owner = this;
			page.Visible = false;
			if (page.Parent != this)
				Controls.Add(page);
			if (_selected == null)
				SelectPage(page);
			PerformLayout();
			Invalidate();
		}

		internal void DetachPage(TabPage page)
		{
			page._owner = null;
			if (page.Parent == this)
				Controls.Remove(page);
		}

		internal void OnPageRemoved(TabPage page, int index)
		{
			DetachPage(page);
			if (_selected == page)
			{
				_selected = null;
				TabPage next = _pages.Count == 0 ? null : _pages[Math.Min(index, _pages.Count - 1)];
				SelectPage(next, page);
			}
			PerformLayout();
			Invalidate();
		}

		internal void OnPagesCleared()
		{
			TabPage old = _selected;
			_selected = null;
			if (old != null)
				SelectionChanged?.Invoke(this, old, null);
			Invalidate();
		}

		private void SelectPage(TabPage page)
		{
			SelectPage(page, _selected);
		}

		private void SelectPage(TabPage page, TabPage old)
		{
			if (page == _selected && old == _selected)
				return;
			SelectionChanging?.Invoke(this, EventArgs.Empty);
			if (_selected != null && _selected != page)
				_selected.Visible = false;
			_selected = page;
			if (page != null)
			{
				page.Bounds = PageArea;
				page.Visible = true;
				page.BringToFront();
			}
			Invalidate();
			SelectionChanged?.Invoke(this, old, page);
		}

		#endregion

		#region Overridable drawing

		/// <summary>Sets up the table of drawing offsets (_position).</summary>
		protected virtual void CreatePositions()
		{
			_position = new int[,] {
				{ 6, 2, 2, 3, 3, 1, 1, 0, 1, 1, 2, 0, 5 },
				{ 1, 1, 0, 2, 3, 2, 1, 1, 2, 1, 3, 2, 0 }
			};
		}

		/// <summary>Builds the button images (close, add, arrows) into _internalImages.</summary>
		protected virtual void CreateImages()
		{
			if (_internalImages != null)
				return;
			_internalImages = new ImageList();
			_internalImages.ImageSize = new Size(IMAGE_BUTTON_WIDTH, IMAGE_BUTTON_HEIGHT);
			_internalImages.ColorDepth = ColorDepth.Depth32Bit;
			DefineButtonImages();
		}

		/// <summary>Redraws the button images in the current button colours.</summary>
		protected void DefineButtonImages()
		{
			if (_internalImages == null)
			{
				CreateImages();
				if (_internalImages == null)
					return;
			}
			ButtonColors bc = new ButtonColors();
			FillButtonColors(bc);
			_buttonColors = bc;
			_internalImages.Images.Clear();
			int w = IMAGE_BUTTON_WIDTH, h = IMAGE_BUTTON_HEIGHT;
			_internalImages.ImageSize = new Size(Math.Max(1, w), Math.Max(1, h));
			// 0: close, 1: add
			Bitmap close = new Bitmap(Math.Max(1, w), Math.Max(1, h));
			using (Graphics g = Graphics.FromImage(close))
			using (Pen p = new Pen(bc.ActiveButtonColor, Math.Max(1, w / 8)))
			{
				g.DrawLine(p, w / 4, h / 4, w * 3 / 4, h * 3 / 4);
				g.DrawLine(p, w * 3 / 4, h / 4, w / 4, h * 3 / 4);
			}
			Bitmap add = new Bitmap(Math.Max(1, w), Math.Max(1, h));
			using (Graphics g = Graphics.FromImage(add))
			using (Pen p = new Pen(bc.ActiveButtonColor, Math.Max(1, w / 8)))
			{
				g.DrawLine(p, w / 2, h / 5, w / 2, h * 4 / 5);
				g.DrawLine(p, w / 5, h / 2, w * 4 / 5, h / 2);
			}
			_internalImages.Images.Add(close);
			_internalImages.Images.Add(add);
			Invalidate();
		}

		protected virtual void FillButtonColors(ButtonColors bc)
		{
			bc.ActiveButtonColor = ForeColor;
			bc.InactiveButtonColor = SystemColors.GrayText;
			bc.BackColor = BackColor;
		}

		protected virtual Color OfficeBackColor
		{
			get { return SystemColors.Control; }
		}

		protected virtual bool UseSpecialTabForSelection()
		{
			return true;
		}

		/// <summary>Draws the frame of one tab; rectTab may be adjusted for the text.</summary>
		protected virtual void DrawTabBorder(ref Rectangle rectTab, TabPage page, Graphics g)
		{
			DrawOffice2016TabBorder(page, g, rectTab, page.Selected ? BackColor : OfficeBackColor, GetOffice2007BorderColor());
		}

		/// <summary>Fills a tab and outlines it in the border colour.</summary>
		protected void DrawOffice2016TabBorder(TabPage page, Graphics g, Rectangle rectTab, Color backColor, Color borderColor)
		{
			using (SolidBrush b = new SolidBrush(backColor))
				g.FillRectangle(b, rectTab);
			if (page.Selected && UseSpecialTabForSelection())
			{
				using (Pen p = new Pen(borderColor))
					g.DrawRectangle(p, rectTab.X, rectTab.Y, rectTab.Width - 1, rectTab.Height - 1);
			}
		}

		protected virtual Color GetOffice2007BorderColor()
		{
			Color mod = LtOffice2007ColorTableMods.GetBorderColor(Style);
			return mod.IsEmpty ? SystemColors.ControlDark : mod;
		}

		/// <summary>Draws the lines between the tab strip and the page area.</summary>
		protected virtual void DrawInnerBorders(Graphics g)
		{
			Rectangle strip = TabStripArea;
			using (Pen p = new Pen(GetOffice2007BorderColor()))
				g.DrawLine(p, 0, strip.Bottom - 1, ClientSize.Width, strip.Bottom - 1);
		}

		protected virtual Color GetTabTextColor(TabPage page, bool highlightText)
		{
			return highlightText || page.Selected ? TextColor : ControlPaint.Light(TextColor, 0.5f);
		}

		protected virtual int GetMinimumTabHeight()
		{
			return 20;
		}

		/// <summary>Width a tab needs for its title, image and close button.</summary>
		protected virtual int GetTabPageSpace(Graphics g, TabPage page)
		{
			int w = TextRenderer.MeasureText(g, page.Title, Font).Width + 12;
			if (page.Image != null)
				w += page.Image.Width + 4;
			if (_showClose && _appearance == VisualAppearance.MultiDocument)
				w += IMAGE_BUTTON_WIDTH + 6;
			return w;
		}

		protected virtual ButtonWithStyle CreateTabButtonWithStyle()
		{
			return new ButtonWithStyle();
		}

		#endregion

		#region Layout and painting

		private bool TabsShown
		{
			get
			{
				switch (_hideTabsMode)
				{
					case HideTabsModes.HideAlways:
						return false;
					case HideTabsModes.HideUsingLogic:
						return _pages.Count > 1;
					default:
						return true;
				}
			}
		}

		private int TabHeight
		{
			get { return Math.Max(GetMinimumTabHeight(), Font.Height + 8); }
		}

		private Rectangle TabStripArea
		{
			get
			{
				if (!TabsShown)
					return Rectangle.Empty;
				bool bottom = _appearance == VisualAppearance.MultiBox && !PositionTop;
				int h = TabHeight;
				return bottom ? new Rectangle(0, ClientSize.Height - h, ClientSize.Width, h) : new Rectangle(0, 0, ClientSize.Width, h);
			}
		}

		private Rectangle PageArea
		{
			get
			{
				Rectangle rc = ClientRectangle;
				Rectangle strip = TabStripArea;
				if (strip.IsEmpty)
					return rc;
				if (strip.Y == 0)
				{
					rc.Y = strip.Bottom;
					rc.Height -= strip.Height;
				}
				else
				{
					rc.Height -= strip.Height;
				}
				return rc;
			}
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			if (_selected != null)
				_selected.Bounds = PageArea;
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			using (SolidBrush b = new SolidBrush(BackColor))
				e.Graphics.FillRectangle(b, ClientRectangle);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			CreateImages();
			Graphics g = e.Graphics;
			Rectangle strip = TabStripArea;
			_tabRects = new Rectangle[_pages.Count];
			_closeRect = Rectangle.Empty;
			_addRect = Rectangle.Empty;
			if (!strip.IsEmpty)
			{
				using (SolidBrush b = new SolidBrush(OfficeBackColor))
					g.FillRectangle(b, strip);
				int x = strip.X + 2;
				int reserved = (_showClose && _appearance != VisualAppearance.MultiDocument ? _buttonWidth + 4 : 0);
				for (int i = 0; i < _pages.Count; i++)
				{
					TabPage page = _pages[i];
					int w = GetTabPageSpace(g, page);
					Rectangle rect = new Rectangle(x, strip.Y + 2, w, strip.Height - 3);
					_tabRects[i] = rect;
					Rectangle rectTab = rect;
					DrawTabBorder(ref rectTab, page, g);
					int tx = rectTab.X + 6;
					if (page.Image != null)
					{
						g.DrawImage(page.Image, tx, rectTab.Y + (rectTab.Height - page.Image.Height) / 2, page.Image.Width, page.Image.Height);
						tx += page.Image.Width + 4;
					}
					Rectangle textRect = new Rectangle(tx, rectTab.Y, Math.Max(0, rectTab.Right - tx), rectTab.Height);
					if (_showClose && _appearance == VisualAppearance.MultiDocument && page.Selected)
					{
						Rectangle close = new Rectangle(rectTab.Right - IMAGE_BUTTON_WIDTH - 4, rectTab.Y + (rectTab.Height - IMAGE_BUTTON_HEIGHT) / 2, IMAGE_BUTTON_WIDTH, IMAGE_BUTTON_HEIGHT);
						if (_internalImages != null && _internalImages.Images.Count > 0)
							g.DrawImage(_internalImages.Images[0], close);
						_closeRect = close;
						textRect.Width -= IMAGE_BUTTON_WIDTH + 4;
					}
					TextRenderer.DrawText(g, page.Title, Font, textRect, GetTabTextColor(page, i == _hotIndex),
						TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
					x += w + 1;
					if (x > strip.Right - reserved)
						break;
				}
				if (_showAddTab)
				{
					_addRect = new Rectangle(x + 2, strip.Y + (strip.Height - IMAGE_BUTTON_HEIGHT) / 2, IMAGE_BUTTON_WIDTH, IMAGE_BUTTON_HEIGHT);
					if (_internalImages != null && _internalImages.Images.Count > 1)
						g.DrawImage(_internalImages.Images[1], _addRect);
				}
				if (_showClose && _appearance != VisualAppearance.MultiDocument && _pages.Count > 0)
				{
					_closeRect = new Rectangle(strip.Right - _buttonWidth - 2, strip.Y + (strip.Height - IMAGE_BUTTON_HEIGHT) / 2, IMAGE_BUTTON_WIDTH, IMAGE_BUTTON_HEIGHT);
					if (_internalImages != null && _internalImages.Images.Count > 0)
						g.DrawImage(_internalImages.Images[0], _closeRect);
				}
				DrawInnerBorders(g);
			}
			base.OnPaint(e);
		}

		private int TabAt(Point pt)
		{
			for (int i = 0; i < _tabRects.Length; i++)
			{
				if (_tabRects[i].Contains(pt))
					return i;
			}
			return -1;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (!_closeRect.IsEmpty && _closeRect.Contains(e.Location))
				{
					ClosePressed?.Invoke(this, EventArgs.Empty);
				}
				else if (!_addRect.IsEmpty && _addRect.Contains(e.Location))
				{
					AddTabPressed?.Invoke(this, EventArgs.Empty);
				}
				else
				{
					int i = TabAt(e.Location);
					if (i >= 0)
					{
						SelectPage(_pages[i]);
						_dragPage = _pages[i];
					}
				}
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			int i = TabAt(e.Location);
			if (_dragPage != null && (e.Button & MouseButtons.Left) != 0 && i >= 0)
			{
				int from = _pages.IndexOf(_dragPage);
				if (from >= 0 && i != from)
				{
					_pages.Move(from, i);
					Invalidate();
					PageMoved?.Invoke(this, _dragPage, from, i);
				}
			}
			if (i != _hotIndex)
			{
				_hotIndex = i;
				Invalidate();
				if (TextTips && i >= 0)
					_tip.SetToolTip(this, _pages[i].ToolTip ?? _pages[i].Title);
				else
					_tip.SetToolTip(this, null);
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			_dragPage = null;
			base.OnMouseUp(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			if (_hotIndex >= 0)
			{
				_hotIndex = -1;
				Invalidate();
			}
			base.OnMouseLeave(e);
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_tip.Dispose();
				if (_internalImages != null)
					_internalImages.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
