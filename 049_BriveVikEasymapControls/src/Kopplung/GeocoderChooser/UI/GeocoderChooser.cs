/*
 * A WinForms control for choosing one of several geocoding methods. Each method is a settings page
 * placed alone on a TabPage inside a card layout whose tabs are hidden at run time, and an image
 * radio-button list selects among them. Each radio item's Tag holds its page, so checking an item
 * activates that page. Activation hands the current table and map to the new page, updates the
 * switch button and raises GeocoderChanged. Most settings are written to every page, while reads
 * come from the first or the current page; a static helper maps geocoder kinds to XAML icons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Data.Common;
using BriveVik.Easymap.Controls.Kopplung.EditController;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.RadioButtonGroups;
using BriveVik.Common.UIElements;
using BriveVik.Common.Logging;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.Controls.Kopplung.GeocoderChooser.UI {

	/// <summary>
	/// Komponente, mit der man zwischen Geocodern umschalten kann. Stellt die Daten der aktuell
	/// gewählten Geocoding-Methode zur Verfügung.
	/// </summary>
	public partial class GeocoderChooser : AutoScaleUserControl {
		/// <summary>
		/// Stored so that pages added later through AddCustomGeocoder receive the same controller.
		/// </summary>
		private IEMEditingController _editingController;
		
		// Merkzettel zur Umkehrung des Umschaltknopfes
		private String m_buttonSwitchGeocoderInitialText;

		/// <summary>
		/// Null means every geocoder type is allowed; the AllowedGeocoderTypes setter enables or
		/// disables items from it.
		/// </summary>
		private Predicate<Type> _allowedGeocoderTypes;

		/// <summary>
		/// Kept only for the getter; each page holds its own copy.
		/// </summary>
		private Predicate<BriveVik.Data.Common.Column> m_colFilter;

		private UITypeDescriptor m_tableDescriptor = UITypeDescriptor.Default;

		public GeocoderChooser() {
			InitializeComponent();

			// The designer text is captured before any switch so SetButtonText can restore it
			// whenever card 0 is shown again.
			m_buttonSwitchGeocoderInitialText = buttonSwitchGeocoder.Text;

			TraceHelper.Assert(this.AutoScaleMode == DefaultAutoScaleMode, false);

			// Tabs are hidden only at run time, so the designer can still move between the cards.
			if (!DesignMode) {
				this.cardLayoutPanelGeocoders.HideTabs();
			}

			// Must follow InitializeComponent, since items and pages are paired by position: the
			// first radio item with the first tab holding an IGeocoderSettingsPage, and so on.
			RefreshItemPanelTags();
			
			InitAutoScroll();
			
			
			// Checks itemPanelItemGebietsnummer, whose page sits on card 0, the card selected in
			// InitializeComponent, so the item and the shown card agree.
			this.itemPanel1.CheckedItem = this.itemPanelItemGebietsnummer;
			TraceHelper.Assert(this.panelMapObjectGeocoder.AutoScaleMode == AutoScaleMode.Inherit, false);
			TraceHelper.Assert(this.panelLatLonGeocoder.AutoScaleMode == AutoScaleMode.Inherit, false);
			// The pages inherit scaling, as asserted above, so font scaling is applied once here
			// for the whole control.
			this.ApplyAutoScaleModeFont(typeof(GeocoderChooser));

			this.itemPanelItemGebietsnummer.IconProvider = new XamlImageIconProvider(Geocoder_Resources.MapObjectGeocoder);
			this.itemPanelItemLatLon.IconProvider = new XamlImageIconProvider(Geocoder_Resources.LatLonGeocoder);
		}

		[DefaultValue(null)]
		public IEMEditingController EditingController {
			get {
				return _editingController;
			}
			set {
				// Assigning the same controller again does not push it to the pages again.
				if (_editingController == value) {
					return;
				}
				_editingController = value;
				foreach (IGeocoderSettingsPage p in this.GetSettingsPages()) {
					p.EditingController = value;
				}
			}
		}

		protected override AutoScaleMode DefaultAutoScaleMode {
			get {
				return AutoScaleMode.Inherit;
			}
		}

		/// <summary>
		/// Geht nicht weiter unten als der Button
		/// </summary>
		public override Size MinimumSize {
			get {
				// Only the height of this fixed minimum is used; the width comes from the pages
				// below.
				Size size = PreferredSizeCalculations.CalcMinimumSizeFixed(this, 680, 180);
				int height = size.Height;

				// Width is the widest page minimum plus a margin of 36 scaled by the auto-scale
				// factor. At factor 1, pages of 500 and 620 give 656; with no pages the margin
				// alone remains.
				int pagesMinWidth = this.GetSettingsPageControls().Select(p => p.MinimumSize.Width).MaxOrDefault(0);
				pagesMinWidth += (36).Scale(this.GetAutoScaleFactor());

				// Hidden top or bottom panels add no height.
				if (panelOben.Visible) {
					height += panelOben.Height;
				}

				if (panelUnten.Visible) {
					height += panelUnten.Height;
				}
				
				return new Size(pagesMinWidth, height);

			}
			// Assignments are ignored; the value is always computed.
			set {
				//MinimimSize wird Get-only behandelt
			}
		}

		/// <summary>
		/// A page is taken to be the first child of its tab; an empty tab yields null.
		/// </summary>
		private static Control _IntlGetControl(TabPage tp) {
			return tp.Controls.Cast<Control>().FirstOrDefault();
		}

		IEnumerable<IGeocoderSettingsPage> GetSettingsPages() {
			foreach (TabPage tp in cardLayoutPanelGeocoders.TabPages) {
				// Tabs whose first child is not an IGeocoderSettingsPage are skipped, so a page's
				// position here can differ from its tab index.
				if (_IntlGetControl(tp) is IGeocoderSettingsPage page) {
					yield return page;
				}
			}
		}

		/// <summary>
		/// Same filter as GetSettingsPages, but yields the Control so its sizes can be read.
		/// </summary>
		IEnumerable<Control> GetSettingsPageControls() {
			foreach (TabPage tp in cardLayoutPanelGeocoders.TabPages) {
				var control = _IntlGetControl(tp);
				if (control is IGeocoderSettingsPage page) {
					yield return control;
				}
			}
		}

		IGeocoderSettingsPage CurrentGeocoderSettingsPage {
			get {
				// Null when no tab is selected or the selected card holds no settings page.
				return _IntlGetControl(cardLayoutPanelGeocoders.SelectedTab) as IGeocoderSettingsPage;
			}
		}

		/// <summary>
		/// Returns the tab index, not the page position, or -1 when no tab holds the page.
		/// </summary>
		int IndexOfPage(IGeocoderSettingsPage page) {
			for (int i = 0; i < cardLayoutPanelGeocoders.TabPages.Count; i++) {
				if (_IntlGetControl(cardLayoutPanelGeocoders.TabPages[i]) == page) {
					return i;
				}
			}
			return -1;
		}

		void ActivatePage(IGeocoderSettingsPage newPage) {
			// Returns early when the requested page is already shown.
			if (newPage == CurrentGeocoderSettingsPage) {
				return;
			}
			int i = IndexOfPage(newPage);
			if (i < 0) {
				return;
			}

			// Table and map are read from the outgoing page before the card changes, then given to
			// the new page so the user's choice carries over.
			var table = this.CurrentGeocoderSettingsPage?.Table;
			var map = this.CurrentGeocoderSettingsPage?.Map;

			cardLayoutPanelGeocoders.SelectedIndex = i;
			newPage.Table = table;
			newPage.Map = map;

			// Runs after the new card is selected, so GeocoderChanged handlers already see the new
			// current page.
			SetButtonText();
			RaiseGeocoderChanged();

		}

		static void InitPageAutoScroll(TabPage tp) {
			var c = _IntlGetControl(tp);
			// Tabs that already scroll and empty tabs are left alone, so repeated calls only touch
			// newly added tabs.
			if (tp.AutoScroll || c == null) {
				return;
			}

			tp.AutoScroll = true;
			// Without a minimum size the control's current size becomes the scroll extent;
			// otherwise the control is shrunk to its minimum height and that minimum becomes the
			// extent.
			if (c.MinimumSize.IsEmpty) {
				tp.AutoScrollMinSize = c.Size;
			} else {
				c.Height = c.MinimumSize.Height;
				tp.AutoScrollMinSize = c.MinimumSize;
			}
		}

		private void InitAutoScroll() {
			foreach (TabPage tp in cardLayoutPanelGeocoders.TabPages) {
				InitPageAutoScroll(tp);
			}
		}

		IEnumerable<RadioButtonItem> GetItemPanels() {
			return this.itemPanel1.Items.Cast<RadioButtonItem>();
		}

		private void RefreshItemPanelTags() {
			var pages = GetSettingsPages().ToArray();
			var itemPanels = GetItemPanels().ToArray();

			// On a count mismatch no Tag is set, so checking any item then activates nothing.
			if (pages.Length != itemPanels.Length) {
				TraceHelper.Assert(false, false);
				return;
			}

			for (int i = 0; i < pages.Length; i++) {
				itemPanels[i].Tag = pages[i];
			}
		}

		RadioButtonItem GetPanelItemForPage(IGeocoderSettingsPage page) {
			// Linear search by Tag; null when no item carries the page.
			return this.GetItemPanels().Where(_rb => this.GetPageForPanelItem(_rb) == page).FirstOrDefault();
		}

		IGeocoderSettingsPage GetPageForPanelItem(RadioButtonItem rbi) {
			return rbi?.Tag as IGeocoderSettingsPage;
		}

		private void someRadioButton_CheckedChanged(object sender, EventArgs e) {
		}

		private void ItemPanel1_CheckedItemChanged(object sender, EventArgs e) {
			var rbi = this.itemPanel1.CheckedItem;
			// A null CheckedItem is ignored.
			if (rbi ==null) {
				return;
			}
			var page = this.GetPageForPanelItem(rbi);
			// Items without a page in their Tag change nothing.
			if (page != null) {
				this.ActivatePage(page);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string LabelTabelleText {
			get {
				// Read from the first page only; null when there are no pages.
				return GetSettingsPages().FirstOrDefault()?.LabelTabelleText;
			}
			set {
				var targets = GetSettingsPages().ToArray();
				foreach (var p in targets) {
					p.LabelTabelleText = value;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AllowChangeTable {
			get {
				// False when there are no pages.
				return GetSettingsPages().FirstOrDefault()?.AllowChangeTable ?? false;
			}
			set {
				foreach (IGeocoderSettingsPage p in this.GetSettingsPages()) {
					p.AllowChangeTable = value;
				}					
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string LabelKarteText {
			get {
				return GetSettingsPages().FirstOrDefault()?.LabelKarteText;
			}
			set {
				foreach (IGeocoderSettingsPage p in this.GetSettingsPages()) {
					p.LabelKarteText = value;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AllowChangeMap {
			get {
				return GetSettingsPages().FirstOrDefault()?.AllowChangeMap ?? false;
			}
			set {
				foreach (IGeocoderSettingsPage p in this.GetSettingsPages()) {
					p.AllowChangeMap = value;
				}
			}
		}

		[DefaultValue(null)]
		public Predicate<Type> AllowedGeocoderTypes {
			get {
				return _allowedGeocoderTypes;
			}
			set {
				_allowedGeocoderTypes = value;

				// Each page's item is enabled or disabled by applying the predicate to that page's
				// geocoder type.
				foreach (IGeocoderSettingsPage p in this.GetSettingsPages()) {
					bool enabled = true;
					if (_allowedGeocoderTypes != null) {
						enabled = _allowedGeocoderTypes(p.GetGeocoderType());
					}
					var pi =this.GetPanelItemForPage(p);
					if (pi == null) {
						TraceHelper.Assert(false, false);
						continue;
					}
					pi.Enabled = enabled;
				}
				// If the checked item of the shown page became disabled, the first enabled item is
				// checked instead; if none is enabled, the disabled item stays checked.
				var currentPi = this.GetPanelItemForPage(this.CurrentGeocoderSettingsPage);
				if (currentPi != null) {
					if (currentPi == this.itemPanel1.CheckedItem) {
						if (!currentPi.Enabled) {
							//Auswahlrbi ist aktiv, ist aber deaktiviert. Neue Auswahl auf erstes enabled Item setzen
							var newPi = GetItemPanels().Where(_rb => _rb.Enabled).FirstOrDefault();
							if (newPi != null) {
								this.itemPanel1.CheckedItem = newPi;
							}
						}
					}
				}
			}
		}

		public void SortGeocoderTypes(IComparer<Type> sorter) {
			if (sorter == null) {
				throw new ArgumentNullException();
			}
			// Items are compared by their pages' geocoder types; an item without a page passes
			// null to the sorter.
			Comparison<RadioButtonItem> _IntlComparison = (r1, r2) => {
				return sorter.Compare(
					this.GetPageForPanelItem(r1)?.GetGeocoderType(),
					this.GetPageForPanelItem(r2)?.GetGeocoderType()
					);
			};
			var lastChecked = this.itemPanel1.CheckedItem;

			// Only the radio items are reordered; Tags travel with them, so the item-to-page
			// pairing and the card order stay as they were.
			var sorted = this.GetItemPanels().OrderBy(_IntlComparison).ToArray();

			this.itemPanel1.Items.Clear();
			this.itemPanel1.Items.AddRange(sorted);
			// Clearing the list drops the check, so the previous item is checked again.
			if (lastChecked != null) {
				this.itemPanel1.CheckedItem = lastChecked;
			}
		}



		public Predicate<Column> ColumnFilter {
			get {
				return m_colFilter;
			}
			set {
				m_colFilter = value;
				// Every page receives the same filter.
				foreach (var p in this.GetSettingsPages()) {
					p.ColumnFilter = value;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UITypeDescriptor TableDescriptor {
			get{ 
				return m_tableDescriptor;
			}
			set {
				m_tableDescriptor = value;
				foreach (var p in this.GetSettingsPages()) {
					p.TableDescriptor = value;
				}
			}
		}

		private void buttonSwitchGeocoder_Click(object sender, EventArgs e) {
			// Card 0 switches to panelLatLonGeocoder; any other card, including custom pages,
			// switches back to panelMapObjectGeocoder.
			if (cardLayoutPanelGeocoders.SelectedIndex == 0) {
				//Umschalten auf Manuell adressbezug
				ActivatePage(this.panelLatLonGeocoder);
			} else {
				//Zurückschalten auf Gebietsnummer
				ActivatePage(this.panelMapObjectGeocoder);
			}
		}

		private Point GetGeocoderPanelLocation() {
			return new Point(this.panelOben.Left, this.panelOben.Bottom + this.Padding.Vertical);
		}

		private void SetButtonText() {
			// Card 0 shows the initial designer text, every other card the localized text.
			if (this.cardLayoutPanelGeocoders.SelectedIndex == 0) {
				this.buttonSwitchGeocoder.Text = this.m_buttonSwitchGeocoderInitialText;
			} else {
				this.buttonSwitchGeocoder.Text = localizedTextSwitchKeyGeocoder.Value;
			}
		}

		/// <summary>
		/// Füllt alle Controls mit dem aktuellen Zustand des Editcontrollers.
		/// </summary>
		public void FillControls() {
			foreach (var p in this.GetSettingsPages()) {
				p.FillControls();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Object Table {
			get {
				// Read from the current page; the setter writes to every page.
				return this.CurrentGeocoderSettingsPage?.Table;
			}
			set {
				foreach (var p in this.GetSettingsPages()) {
					p.Table = value;
				}
			}
		}


		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IGeocoderComponent Geocoder {
			get {
				// Falls back to itemPanelItemGebietsnummer when nothing is checked, then to
				// panelMapObjectGeocoder's geocoder when the chosen page has none.
				var i = this.itemPanel1.CheckedItem;
				if (i==null) {
					i = this.itemPanelItemGebietsnummer;
				}

				var page = this.GetPageForPanelItem(i);
				var g = page?.Geocoder;
				if (g == null) {
					g = panelMapObjectGeocoder.Geocoder;
				}
				return g;
			}
			set {
				// Null leaves the current geocoder in place.
				if (value == null) {
					return;
				}
				foreach(var p in this.GetSettingsPages()) {
					//Jedes IGeocodertyp bei den Geocodingseiten prüfen. Die passende Seite ist zu setzen
					//LTComponentHelper.MatchType ermöglicht den check über Assemblygrenzen hinaus
					if (BriveVik.Common.ComponentModel.LTComponentHelper.MatchType( value.GetType(), p.GetGeocoderType())) {
						var pi = this.GetPanelItemForPage(p);
						if (pi != null) {
							this.itemPanel1.CheckedItem = pi;
						}
						p.Geocoder = value;
					}
				}
			}
		}

		public GeocoderSettingsState GeocoderSettingsState() {
			// Without a current page an Invalid state with a fixed message is returned instead of
			// asking a page.
			if (this.CurrentGeocoderSettingsPage == null) {
				GeocoderSettingsState GeocoderSettingsState = new GeocoderSettingsState();
				GeocoderSettingsState.State = GeocoderSettingsStates.Invalid;
				GeocoderSettingsState.ErrorMessage = "Kein Platzierungsverfahren ausgewählt";
				return GeocoderSettingsState;
			}
			return this.CurrentGeocoderSettingsPage.GetGeocoderSettingsState();
		}

		public GeographicArea GetAssociatedMap() {
			return this.CurrentGeocoderSettingsPage?.Map;
		}
		/// <summary>
		/// Written to every page, while GetAssociatedMap reads only the current page.
		/// </summary>
		public void SetAssociatedMap(GeographicArea ga) {
			foreach(var p in this.GetSettingsPages()) {
				p.Map = ga;
			}
		}

		
		/// <summary>
		/// Tritt ein, wenn Geocoder umgeschaltet wird
		/// </summary>
		public event EventHandler GeocoderChanged;

		private void RaiseGeocoderChanged() {
			// Raised with null EventArgs.
			if (GeocoderChanged != null) {
				GeocoderChanged(this, null);
			}
		}

		/// <summary>
		/// Passes a geocoder change on as this control's own GeocoderChanged.
		/// </summary>
		private void geocoder_GeocoderChanged(object sender, EventArgs e) {
			RaiseGeocoderChanged();
		}

		public void AddCustomGeocoder(IGeocoderSettingsPage page, String description, IIconProvider iconProvider) {
			Control c = page as Control;
			if (c == null) {
				// The page must be a Control, since it is hosted on a TabPage.
				throw new ArgumentOutOfRangeException("page", "page muss ein Control sein.");
			}

			UserControl uc = c as UserControl;
			if (uc != null) {
				// A user control that inherits scaling is scaled once by this control's factor and
				// then set to its minimum size.
				if (uc.AutoScaleMode == AutoScaleMode.Inherit) {
					var factor = this.GetAutoScaleFactor();
					uc.Scale(factor);
					uc.Size = uc.MinimumSize;
				} 
			}
			
			

			var tp = new TabPage();
			// Docked to the top so the width follows the card while the height stays fixed for
			// scrolling.
			c.Dock = DockStyle.Top;
			tp.Controls.Add(c);
			cardLayoutPanelGeocoders.Controls.Add(tp);

			var i = new RadioButtonItem();
			i.FlowBreak = true;
			i.Text = description;
			i.IconProvider = iconProvider;
			itemPanel1.Items.Add(i);

			// The new item gets its page as Tag directly, so items already reordered keep their
			// own pages.
			i.Tag = page;

			// Only the new tab is set up, since older tabs already scroll.
			InitAutoScroll();

			// The new page gets the current controller; later changes reach it through the
			// EditingController setter.
			page.EditingController = this.EditingController;
		}
	}


	/// <summary>
	/// Maps a fixed set of geocoder kinds to XAML icon strings and to bitmaps made from them.
	/// </summary>
	public static class GeocoderTypeIcon{
		public enum GeocoderTypes {
			MapObjectGeocoder,
			LatLonGeocoder,
			AdressGeocoder,
		}

		public static string GetGeocoderIconXaml(GeocoderTypes type) {
			string iconXaml = null;
			// Values outside the three named cases leave the result null.
			switch (type) {
				case GeocoderTypes.MapObjectGeocoder:
					iconXaml = BriveVik.Easymap.Controls.Kopplung.GeocoderChooser.UI.Geocoder_Resources.MapObjectGeocoder;
					break;
				case GeocoderTypes.LatLonGeocoder:
					iconXaml = BriveVik.Easymap.Controls.Kopplung.GeocoderChooser.UI.Geocoder_Resources.LatLonGeocoder;
					break;
				case GeocoderTypes.AdressGeocoder:
					iconXaml = BriveVik.Common.Resources.Addresse;
					break;
			}
			return iconXaml;
		}

		public static BriveVik.Drawing.IBitmap GetGeocoderIcon(GeocoderTypes type, BriveVik.Drawing.Size s, BriveVik.Drawing.Color backColor) {
			var iconXaml = GetGeocoderIconXaml(type);
			// Without XAML there is no bitmap, and the cache is not asked.
			if (iconXaml == null)
			{
				return null;
			}
			// The bitmap comes from the shared XamlImageCache instance for the given size and back
			// color.
			var bm = BriveVik.Common.Graphics.XamlImageCache.Instance.GetBitmap(iconXaml, s, backColor);
			return bm;
		}
	}
}
