/*
 * Shows, in a dialog, the legends of the current map that are set to upload and to display, each
 * as a caption over a generated preview image. When more than one legend is shown at the right
 * top, the user can also reorder them. Loading applies the color scheme and then calls
 * CreateLegends, which rebuilds panelLegends from scratch by calling SetLegendControls once per
 * shown legend. Each move button carries its LegendModel in Tag, and its click renumbers Order
 * across the view's legends and rebuilds the panel. Preview images are generated once per
 * component name and kept in _Legends for the life of the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Web;
using System.Windows.Forms;
using EasyView.WorkbookInfo;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Publisher.Model;
using BriveVik.Easymap.Publisher.Model.Treeview;
using BriveVik.Easymap.Publisher.Model.Treeview.Layer;
using BriveVik.Maps;
using BriveVik.Theming.Winforms;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.GeoTiff;

namespace BriveVik.Easymap.Publisher
{
	public partial class frmPage_04_Preview_TabLegend_Additional : Form
	{
		/// <summary>
		/// Preview images keyed by component name and filled by GenerateLegendImage, so a rebuild
		/// after reordering reuses them instead of generating them again.
		/// </summary>
		private Dictionary<string, Image> _Legends;

		private System.Drawing.SizeF ScaleFactor { get; set; }

		public Management Management { get; set; }

		public EMDocument Document { get; set; }

		public ViewModel CurrentMap { get; set; }

		public frmPage_04_Preview_TabLegend_Additional()
		{
			InitializeComponent();

			this._Legends = new Dictionary<String, Image>();

			this.ScaleFactor = HighDPIExtensionMethods.GetAutoScaleFactor(IntPtr.Zero);
		}

		private void frmPage_04_Preview_TabLegend_Additional_Load(object sender, EventArgs e)
		{
			// CreateLegends reads this.BackColor as the background for the move-button images, so
			// the color scheme is applied before it runs.
			BriveVik.Theming.Winforms.AmbientColorTheming.ApplyColorScheme((System.Windows.Forms.Control)this, ApplyColorSchemeArgs.UnthemedDialogDefault((System.Windows.Forms.Control)this));

			this.CreateLegends();
		}
		private void CreateLegends()
		{
			// Without a map nothing is built, and the panel keeps what the designer put in it.
			if (this.CurrentMap == null)
				return;

			this.Cursor = Cursors.WaitCursor;
			this.panelLegends.SuspendLayout();
			try
			{
				var oldControls = this.panelLegends.Controls.Cast<System.Windows.Forms.Control>().ToList();
				this.panelLegends.Controls.Clear();
				// The old controls may hold the clicked move button, so they are disposed once the click
				// has returned. Their images come from caches and are not disposed.
				if (oldControls.Count > 0)
					this.BeginInvoke((MethodInvoker)(() => oldControls.ForEach(c => c.Dispose())));

				// Order on the models sets the display sequence. The loop below rewrites it to 0,
				// 1, 2 and so on for the legends that get controls, and skipped legends keep their
				// old values.
				var legends = this.CurrentMap.FindByType<LegendModel>().OrderBy(l => l.Order).ToList();

				bool haveLeftTopLegends = false;
				// This is evaluated lazily, so each Count() below enumerates the legends again.
				// With three right-top legends, order buttons are shown and maxCountLegends is 2.
				var legends_RightTop = legends.Where(l => l.DisplayMode == LegendDisplayMode.RightTop);

				int order = 0;
				foreach (var legend in legends)
				{
					// A legend is skipped when its layer is not uploaded, except that a geographic
					// LayerModel is kept even without upload.
					if (legend.Layer is LayerModel)
					{
						if ((!((LayerModel)legend.Layer).IsGeographicLayer) && (!legend.Layer.Upload))
							continue;
					}
					else
					{
						if (!legend.Layer.Upload)
							continue;
					}

					if ((legend.Upload && (legend.DisplayMode != LegendDisplayMode.None)))
					{
						legend.Order = order;
						this.SetLegendControls(legend, legends_RightTop.Count() > 1, legends_RightTop.Count() - 1);

						order += 1;
						haveLeftTopLegends = true;
					}
				}

				if (!haveLeftTopLegends)
				{
					var lbl = new Label();
					lbl.Text = Model.Resources.PreviewLegendNoLegends;
					lbl.Dock = DockStyle.Top;
					// The scale factor is truncated to a whole number before multiplying, so a
					// factor of 1.5 leaves the top padding at 5 and a factor of 2.0 makes it 10.
					lbl.Padding = new System.Windows.Forms.Padding(0, 5 * (int)this.ScaleFactor.Height, 0, 0);
					lbl.Height = lbl.Height * (int)this.ScaleFactor.Height;

					this.panelLegends.Controls.Add(lbl);
				}
			}
			finally
			{
				this.panelLegends.ResumeLayout();
			}
			this.Cursor = Cursors.Default;
		}
		public void SetLegendControls(LegendModel legend, bool showOrderButtons, int maxCountLegends)
		{
			var sizeFactor = this.GetAutoScaleFactor();

			// A Master that is not a WindowlessComponent gives null here, and GenerateLegendImage
			// then returns no image.
			var wc = legend.Master as WindowlessComponent;

			// Dock Top places the control added last highest. Later legends therefore appear above
			// earlier ones, so order 0 sits lowest and cannot move down; the caption, added after
			// the image host, sits above it.
			var panelLegendContainer = new Panel();
			panelLegendContainer.Dock = DockStyle.Top;
			{
				var panelLegendContent = new Panel();
				panelLegendContent.Dock = DockStyle.Fill;

				GroupBox grpLegendImageHost = new GroupBox();
				grpLegendImageHost.Dock = DockStyle.Top;
				grpLegendImageHost.Text = "";
				{
					PictureBox picLegend = new PictureBox();
					picLegend.SizeMode = PictureBoxSizeMode.AutoSize;
					picLegend.Dock = DockStyle.Fill;
					picLegend.Margin = new System.Windows.Forms.Padding(0);
					picLegend.Image = GenerateLegendImage(wc);
					// A PictureBox with AutoSize takes the image's height, and the group box is
					// sized to match it.
					grpLegendImageHost.Height = picLegend.Height;
					grpLegendImageHost.Controls.Add(picLegend);
				}
				panelLegendContent.Controls.Add(grpLegendImageHost);

				Label lblCaption = new Label();
				lblCaption.Text = legend.Caption;
				lblCaption.Dock = DockStyle.Top;
				lblCaption.Height = (int)(19f * this.ScaleFactor.Height);
				lblCaption.Padding = new System.Windows.Forms.Padding(0, (int)(5f * this.ScaleFactor.Height), 0, (int)(1f * this.ScaleFactor.Height));
				panelLegendContent.Controls.Add(lblCaption);

				// The container gets a fixed height of caption plus its padding plus image host,
				// because the content panel is docked to fill it.
				panelLegendContainer.Height = lblCaption.Height + lblCaption.Padding.Top + lblCaption.Padding.Bottom + grpLegendImageHost.Height;
				panelLegendContainer.Controls.Add(panelLegendContent);

				if (showOrderButtons)
				{
					var panelOrderButtons = new Panel();
					panelOrderButtons.Dock = DockStyle.Right;
					panelOrderButtons.Width = 48 * (int)this.ScaleFactor.Width;
					panelOrderButtons.Padding = new System.Windows.Forms.Padding(5 * (int)this.ScaleFactor.Height, 24 * (int)this.ScaleFactor.Height, 3 * (int)this.ScaleFactor.Height, 8 * (int)this.ScaleFactor.Height);
					panelOrderButtons.Height = panelOrderButtons.Height * (int)this.ScaleFactor.Height;
					{
						var btnMoveDown = new Button();
						btnMoveDown.Dock = DockStyle.Top;
						btnMoveDown.FlatStyle = FlatStyle.Flat;
						btnMoveDown.FlatAppearance.BorderSize = 0;
						btnMoveDown.Text = "";
						btnMoveDown.Image = BriveVik.Common.Resources.Nach_Unten.ToXamlBitmap("TreeView_MoveDown", new System.Drawing.Size(20, 20).Scale(sizeFactor), this.BackColor);
						btnMoveDown.Tag = legend;
						// Moving down lowers Order, and the lowest legend (0) has nothing below
						// it. Moving up is allowed while Order is below maxCountLegends.
						btnMoveDown.Enabled = legend.Order > 0;
						btnMoveDown.Click += btnLegendMoveDown_onClick;
						btnMoveDown.Height = btnMoveDown.Height * (int)this.ScaleFactor.Height;
						this.ttPreview.SetToolTip(btnMoveDown, Model.Resources.PreviewLegendMoveDown);
						panelOrderButtons.Controls.Add(btnMoveDown);

						var btnMoveUp = new Button();
						btnMoveUp.Dock = DockStyle.Top;
						btnMoveUp.FlatStyle = FlatStyle.Flat;
						btnMoveUp.FlatAppearance.BorderSize = 0;
						btnMoveUp.Text = "";
						btnMoveUp.Image = Common.Resources.Nach_Oben.ToXamlBitmap("TreeView_MoveUp", new System.Drawing.Size(20, 20).Scale(sizeFactor), this.BackColor);
						btnMoveUp.Tag = legend;
						btnMoveUp.Enabled = legend.Order < maxCountLegends;
						btnMoveUp.Click += btnLegendMoveUp_onClick;
						btnMoveUp.Height = btnMoveUp.Height * (int)this.ScaleFactor.Height;
						this.ttPreview.SetToolTip(btnMoveUp, Model.Resources.PreviewLegendMoveDown);
						panelOrderButtons.Controls.Add(btnMoveUp);

						panelLegendContainer.Controls.Add(panelOrderButtons);
					}
				}

				this.panelLegends.Controls.Add(panelLegendContainer);
			}
		}
		private void btnLegendMoveDown_onClick(object sender, EventArgs e)
		{
			// Tag was set to the legend in SetLegendControls.
			var legend = (sender as Button).Tag as LegendModel;

			this.SetOrderLegendModel(legend, false);
		}
		private void btnLegendMoveUp_onClick(object sender, EventArgs e)
		{
			var legend = (sender as Button).Tag as LegendModel;

			this.SetOrderLegendModel(legend, true);
		}
		private void SetOrderLegendModel(LegendModel legend, bool moveUp)
		{
			int newOrder = legend.Order;
			if (moveUp) newOrder += 1;
			else newOrder -= 1;

			// Positions come from all of the view's legends sorted by Order, including those that
			// CreateLegends does not show.
			var legends = legend.View.FindByType<LegendModel>().OrderBy(l => l.Order).ToList();
			int currentIndex = legends.IndexOf(legend);
			// The step of one is applied to the list index, not to Order. With orders 0, 1, 2 and
			// the legend at index 2, moving up gives 3, which is out of range, so nothing changes.
			newOrder = currentIndex + (newOrder - legend.Order);
			if (currentIndex >= 0 && newOrder >= 0 && newOrder < legends.Count)
			{
				var otherLegend = legends[currentIndex];
				// The move is made only when the entry at the legend's current position has the same
				// name, ignoring case. Otherwise nothing changes.
				if (String.Equals(otherLegend.Name, legend.Name, StringComparison.InvariantCultureIgnoreCase))
				{
					legends.Remove(otherLegend);
					legends.Insert(newOrder, otherLegend);

					// Renumbering every legend of the view keeps Order unique and without gaps
					// before the rebuild.
					for (int i = 0; i < legends.Count; i++)
						legends[i].Order = i;

					// The rebuild clears the panel and disposes the clicked button later, as
					// described in CreateLegends.
					this.CreateLegends();
				}
			}


		}

		/// <summary>
		/// Returns null when no document or component is set. Otherwise the first image made for a
		/// component name is reused for every later request with that name, even if the document
		/// changes.
		/// </summary>
		private Image GenerateLegendImage(WindowlessComponent wc)
		{
			if (this.Document == null)
				return null;
			if (wc == null)
				return null;
			if (this._Legends.ContainsKey(wc.Name))
				return this._Legends[wc.Name];

			var img = this.Management.SurrogateSettings.GeneratePreviewLegend(wc, this.Document, this.ScaleFactor);

			this._Legends.Add(wc.Name, img);
			return img;
		}

		/// <summary>
		/// The designer makes btnOk the CancelButton with a Cancel result, so pressing Escape
		/// reaches this handler as well.
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e)
		{
			this.Close();
		}
	}
}
