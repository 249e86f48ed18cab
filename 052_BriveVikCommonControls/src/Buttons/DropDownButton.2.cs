/*
 * Wraps a single ToolStripDropDownButton inside a ToolStrip so that it can be placed on a form as
 * an ordinary control. Most public properties and events are forwarded to the inner button, and
 * the events are re-raised with this control as sender. FillArea picks the geometry: when set, the
 * strip and button are sized by hand so the button covers the whole control; otherwise they
 * autosize, the strip docks and the control's Region is clipped to the button. Resize and
 * ParentChanged drive that recalculation through CalcRegionRequired, and
 * UseDefaultButtonDisplayStyle swaps the strip's renderer and keeps the old one for restoring.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.Forms;
using BriveVik.Common.Controls.Toolstrips;

using BriveVik.Theming.Winforms.FlatStyleSupport;

namespace BriveVik.Common.Controls.Buttons {
	/// <summary>
	/// Container für die DropDown-Button, teilt allgemeine Eigenschaften der DropDownButton
	/// dem Container mit und mappt die ToolStripButton-Properties auf die DropDown-Schaltfläche
	/// </summary>
	public partial class DropDownButton : UserControl, IFlatAppearanceSupport {
		public DropDownButton() {
			this._FlatStyle = FlatStyle.Standard;
			InitializeComponent();

			// Both backing fields start as false, so these assignments get past the setters'
			// equality checks: the FillArea layout and the renderer swap run once during
			// construction.
			FillArea = true;
			UseDefaultButtonDisplayStyle = true;

			// Wird dran gemacht wenn der Renderer geändert wird
			toolStrip1.RendererChanged += ToolStrip1_RendererChanged;
		}

		static DropDownButton() {
			//Disallow to apply colormodifications of the parent when parent is changed or colors we need isn't existing
			BriveVik.Theming.Winforms.AmbientColorTheming.ExceptChildsFromTheming(typeof(DropDownButton));
		}

		#region Window-Messages
		public override Size GetPreferredSize(Size proposedSize) {
			Size sToolStrip = toolStripDropDownButton1.GetPreferredSize(proposedSize);
			// The width is the button's preferred width plus both paddings plus GetDpiAware(15).
			// For example, a 29-pixel button with paddings of 2 and 4 and a GetDpiAware result of
			// 15 gives 50. The height is passed as a fixed 23.
			int width = sToolStrip.Width + toolStripDropDownButton1.Padding.Horizontal + toolStrip1.Padding.Horizontal + this.GetDpiAware(15);

			return PreferredSizeCalculations.CalcPreferredSizeFixed(this, width, 23, proposedSize);
		}
		#endregion

		#region Geerbte, überschriebene Eigenschaften
		protected override void OnAutoSizeChanged(EventArgs e) {
			base.OnAutoSizeChanged(e);
		}
		#endregion

		#region Geerbte, überschriebene Ereignishandler
		private void ToolStrip1_RendererChanged(object sender, EventArgs e) {
		}

		/// <summary>
		/// Copies the color to the strip and the button so that their painting matches the
		/// control's own background.
		/// </summary>
		protected override void OnBackColorChanged(EventArgs e) {
			base.OnBackColorChanged(e);
			this.toolStrip1.BackColor = this.BackColor;
			this.toolStripDropDownButton1.BackColor = this.BackColor;
		}

		protected override void OnParentChanged(EventArgs e) {
			base.OnParentChanged(e);

			//Force Load-Event
			if (Parent != null)
				Deferrer.EnqueueDeferredAction(() => {
					OnLoad(EventArgs.Empty);
				}, Deferrer.Priority.Idle);
		}
		#endregion

		#region Vom Container gehandlete Ereignishandler
		/// <summary>
		/// Wenn Grüße oder Parent geändert wird
		/// </summary>
		private void CalcRegionRequired(Object sender, EventArgs e) {
			// In fill mode the button is stretched over the control and no clipping is needed, so
			// any earlier Region is cleared.
			if (this.FillArea) {
				SetButtonSize();
				this.Region = null;
				return;
			}

			// Outside fill mode the control is clipped to the button's Bounds, which the ToolStrip
			// reports relative to itself, so strip areas around the button are neither painted nor
			// clickable.
			Rectangle rect = toolStripDropDownButton1.Bounds;
			this.Region = new Region(rect);
		}
		#endregion

		#region ToolStripDropDownButton-customizations
		/// <summary>
		/// Handle to ToolStripDropDownButton-Member
		/// </summary>
		public ToolStripDropDownButton Button {
			get {
				return this.toolStripDropDownButton1;
			}
		}
		/// <summary>
		/// Designer serialization hooks; the button is serialized whenever it exists, and resetting
		/// it does nothing.
		/// </summary>
		protected virtual bool ShouldSerializeButton() {
			return this.Button != null;
		}
		protected virtual void ResetButton() {
		}

		[
			Category("CatData"),
			Description("ToolStripDropDownItemsDescr"),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
			Editor("System.Windows.Forms.Design.ToolStripCollectionEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))
		]
		public ToolStripItemCollection DropDownItems {
			get {
				return toolStripDropDownButton1.DropDownItems;
			}
		}
		/// <summary>
		/// Always true, so the designer writes the inner button's items into the generated code
		/// through the Content visibility declared above.
		/// </summary>
		protected virtual bool ShouldSerializeDropDownItems() {
			return true;
		}
		protected virtual void ResetDropDownItems() {
		}


		[
			Category("CatAppearance"),
			Localizable(true),
			Description("ToolStripItemImageDescr"),
		]
		public virtual Image Image {
			get { return this.toolStripDropDownButton1.Image; }
			set { this.toolStripDropDownButton1.Image = value; }
		}
		protected virtual bool ShouldSerializeImage() {
			return this.Image != null;
		}
		/// <summary>
		/// Together with ShouldSerializeImage, this lets the designer treat a null image as the
		/// default value.
		/// </summary>
		protected virtual void ResetImage() {
			this.Image = null;
		}


		/// <summary>
		/// Returns the strip's ImageScalingSize rather than the size of the current Image.
		/// </summary>
		protected Size GetImageSize() { 
			return this.toolStrip1.ImageScalingSize;
		}

		[
			Category("CatAppearance"),
			Description("ToolStripItemImageTransparentColorDescr"),
			Localizable(true),
		]
		public Color ImageTransparentColor {
			get { return this.toolStripDropDownButton1.ImageTransparentColor; }
			set { this.toolStripDropDownButton1.ImageTransparentColor = value; }
		}


		[
			Category("CatAppearance"),
			Description("ToolStripItemDisplayStyleDescr"),
		]
		public virtual ToolStripItemDisplayStyle DisplayStyle {
			get { return this.toolStripDropDownButton1.DisplayStyle; }
			set { this.toolStripDropDownButton1.DisplayStyle = value; }
		}


		[
			Localizable(true),
			Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor)),
			Description("ToolStripItemToolTipTextDescr"),
			Category("CatBehavior"),
		]
		public string ToolTipText {
			get {return this.toolStripDropDownButton1.ToolTipText;}
			set {
				this.toolStripDropDownButton1.ToolTipText = value;
			}
		}

		#region Subklassenteilung
		[
			DefaultValue(""),
			Localizable(true),
			Category("CatAppearance"),
			Description("ToolStripItemTextDescr"),
		]
		public string ButtonText {
			get { 
				return this.toolStripDropDownButton1.Text;
			}
			set { 
				this.toolStripDropDownButton1.Text = value;
			}
		}
		#endregion
		#endregion
		#region ToolStripDropDownButton events
		#region Ereignisse, die der Container meldet, wenn die Schaltfläche gedrückt wird, deren Eigenschaften sind gerade vorig definiert
		public event EventHandler ButtonClick;
		/// <summary>
		/// Forwarders like this re-raise inner-button events with this control as sender, so
		/// subscribers never see the inner ToolStripDropDownButton.
		/// </summary>
		private void toolStripDropDownButton1_Click(object sender, EventArgs e) {
			if (this.ButtonClick != null)
				this.ButtonClick(this, e);
		}

		public event ToolStripItemClickedEventHandler DropDownItemClicked;
		private void toolStripDropDownButton1_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e) {
			if (this.DropDownItemClicked != null)
				this.DropDownItemClicked(this, e);
		}

		public event EventHandler DropDownOpening;
		private void toolStripDropDownButton1_DropDownOpening(object sender, EventArgs e) {
			if (this.DropDownOpening != null)
				this.DropDownOpening(this, e);
		}
		#endregion
		#endregion
		#region Eigenschaften die veändert werden können damit sie den eigenen Erwartungen entsprechen, keine ToolStrip-Properties
		#region DisplayStyle
		private bool m_bUseDefaultButtonDisplayStyle;
		[DefaultValue(true)]
		public bool UseDefaultButtonDisplayStyle {
			get {
				return m_bUseDefaultButtonDisplayStyle;
			}
			set {
				if (value == this.UseDefaultButtonDisplayStyle)
					return;

				m_bUseDefaultButtonDisplayStyle = value;

				// The swap only happens while the strip uses a ToolStripProfessionalRenderer or a
				// subclass of it, and the replaced renderer is saved in m_prevRenderer.
				if (value)  //ToolStripRenderer mit Button ersetzen
				{
					if (toolStrip1.Renderer is ToolStripProfessionalRenderer) {
						m_prevRenderer = toolStrip1.Renderer;
						toolStrip1.Renderer = new ToolStripProfessionalRendererButtonStyle(this);
					}
				} else  //ToolStripRenderer auf vorigen Stand setzen
				{
					// Restores the saved renderer. If no swap ever took place, the current
					// renderer stays in place.
					if (m_prevRenderer != null)
						toolStrip1.Renderer = m_prevRenderer;
				}
			}
		}
		#endregion

		#region FillArea
		private bool m_bFillArea;
		[DefaultValue(true)]
		public bool FillArea {
			get { return this.m_bFillArea;}
			set {
				if (value == this.FillArea)
					return;

				this.m_bFillArea = value;

				// Layout is suspended so that AutoSize, Dock and LayoutStyle take effect in a
				// single layout pass. In fill mode nothing autosizes or docks, which leaves
				// SetButtonSize free to set the sizes.
				toolStrip1.SuspendLayout();
				toolStripDropDownButton1.AutoSize = !this.m_bFillArea;
				toolStrip1.AutoSize = !this.m_bFillArea;
				toolStrip1.Dock = (this.m_bFillArea) ? DockStyle.None : DockStyle.Fill;
				// Mono's ToolStrip turns a new Dock into a stack layout, which widens the button by its
				// arrow, stretches it over the oversized strip and cuts off its frame; the strip keeps
				// the designer's flow layout, laid out once the settings are made.
				toolStrip1.LayoutStyle = ToolStripLayoutStyle.Flow;
				toolStrip1.ResumeLayout();


				// Applies the fill geometry at once. Turning fill off relies on the autosize and
				// Dock settings, and the region follows on the next Resize or ParentChanged.
				if (value)
					CalcRegionRequired(this, EventArgs.Empty);
			}
		}
		#endregion
		#endregion


		protected override void ScaleControl(SizeF factor, BoundsSpecified specified) {
			base.ScaleControl(factor, specified);
		}

		#region Bückt Regionsrechner
		protected override void OnResize(EventArgs e) {
			base.OnResize(e);

			// Resize is also wired to CalcRegionRequired in InitializeComponent.
			if (this.FillArea)
				CalcRegionRequired(this, EventArgs.Empty);
		}
		private void SetButtonSize() {
			// The strip is made 10 pixels larger than the control in each direction so that its
			// borders and padding lie outside the visible area.
			toolStrip1.Height = this.Height + 10;
			toolStrip1.Width = this.Width + 10;

			toolStripDropDownButton1.Height	= this.Height;
			toolStripDropDownButton1.Width	= this.Width;

			// Moves the strip by the negative of the button's offset so that the button's top-left
			// corner lands at the control's origin. For example, button bounds at (2,1) put the
			// strip at (-2,-1).
			toolStrip1.Location = new Point(-this.toolStripDropDownButton1.Bounds.Left, -this.toolStripDropDownButton1.Bounds.Top);
		}
		#endregion

		#region Diverse Largermethoden
		public void HideDropDown() {
			this.toolStripDropDownButton1.HideDropDown();
		}
		#endregion

		#region IFlatAppearanceSupport
		[DefaultValue(FlatStyle.Standard)]
		public FlatStyle FlatStyle {
			get { return this._FlatStyle; }
			set {
				if (this._FlatStyle == value)
					return;

				this._FlatStyle = value;
				this.Invalidate();
			}
		}
		public IFlatAppearance FlatAppearance {
			get {
				// Created lazily on first access. Its PropertyChanged handler repaints the control
				// whenever a flat-appearance setting changes.
				if (_FlatAppearance == null) {
					_FlatAppearance = new FlatAppearanceStub();

					_FlatAppearance.PropertyChanged += delegate {
						this.Invalidate();
					};
				}
				return _FlatAppearance;
			}
		}
		#endregion

		#region IDisposable overridden
		/// <summary>
		/// Revoke strong reference to manager and servicedata
		/// </summary>
		protected override void Dispose(bool disposing) {
			// The event subscriptions are cleared on every Dispose call, including finalizer calls
			// where disposing is false, so that the control no longer holds references to
			// subscribers.
			this.ButtonClick = null;
			this.DropDownItemClicked = null;
			this.DropDownOpening = null;

			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Vom Komponentendesigner generierter Code
		/// <summary>
		/// Builds the strip with a hidden grip and flow layout, adds the single button and connects
		/// the inner button's events to the forwarders. Resize and ParentChanged are subscribed to
		/// CalcRegionRequired here.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DropDownButton));
			this.toolStrip1 = new DefaultSizeToolStrip();
			this.toolStripDropDownButton1 = new ToolStripDropDownButton();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip1
			// 
			this.toolStrip1.AutoSize = true;
			this.toolStrip1.BackColor = System.Drawing.SystemColors.Control;
			this.toolStrip1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.toolStrip1.GripStyle = ToolStripGripStyle.Hidden;

			this.toolStrip1.Items.AddRange(new ToolStripItem[] {
            this.toolStripDropDownButton1 });
			this.toolStrip1.LayoutStyle = ToolStripLayoutStyle.Flow;
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.MinimumSize = new System.Drawing.Size(30, 20);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(34, 25);
			this.toolStrip1.TabIndex = 0;
			this.toolStrip1.Text = "toolStrip1";
			// 
			// toolStripDropDownButton1
			// 
			this.toolStripDropDownButton1.AutoSize = true;
			this.toolStripDropDownButton1.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.toolStripDropDownButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripDropDownButton1.Image")));
			this.toolStripDropDownButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
			this.toolStripDropDownButton1.Size = new System.Drawing.Size(29, 20);
			this.toolStripDropDownButton1.Text = "";

			// 
			// DropDownButton
			// 
			toolStripDropDownButton1.DropDownOpening += new EventHandler(toolStripDropDownButton1_DropDownOpening);
			toolStripDropDownButton1.DropDownItemClicked += new ToolStripItemClickedEventHandler(toolStripDropDownButton1_DropDownItemClicked);
			toolStripDropDownButton1.Click += toolStripDropDownButton1_Click;

			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.toolStrip1);
			this.Size = new Size(34, 25);
			this.Resize += CalcRegionRequired;
			this.ParentChanged += CalcRegionRequired;

			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}//class
}
