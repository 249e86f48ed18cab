/*
 * Lists every map in the layer's workbook that has layers showing a data table for the same table
 * as Layer, one row per map, and then sizes the form to fit those rows. The caller sets Layer
 * before the form is shown. The Load handler does all the work: it reads the maps, builds the
 * rows, and adds up their heights with the caption and button panel.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Theming.Winforms;

using BriveVik.Easymap.Publisher.Model.Treeview.Layer;
using BriveVik.Easymap.Publisher.Model.Treeview;
using BriveVik.Easymap.Publisher.Model.Treeview.Interfaces;


namespace BriveVik.Easymap.Publisher
{
    public partial class frmPage_04_Preview_TabFilter : Form
    {
        public frmPage_04_Preview_TabFilter()
        {
            InitializeComponent();
        }

        private SizeF ScaleFactor { get; set; }

        /// <summary>
        /// If this is null when the form loads, loading stops after theming and the form keeps its
        /// designer size.
        /// </summary>
        public LayerModel Layer { get; set; }

        public Management Management { get; set; }

        private void frmPage_04_Preview_TabFilter_Load(object sender, EventArgs e)
        {
            // Later uses cast this factor to int, so a factor of 1.5 acts as 1.
            ScaleFactor = HighDPIExtensionMethods.GetAutoScaleFactor(IntPtr.Zero);

            AmbientColorTheming.ApplyColorScheme(this, ApplyColorSchemeArgs.UnthemedDialogDefault(this));

            if (Layer == null)
            {
                return;
            }

            // A height of 0 leaves the height unlimited, while the width limit makes the caption
            // wrap inside the form.
            this.lblTabelCaption.MaximumSize = new System.Drawing.Size(this.Width - 10, 0);
            this.lblTabelCaption.Text = Layer.TableCaption;
            this.lblTabelCaption.Height = this.lblTabelCaption.Height * (int)this.ScaleFactor.Height;

            var availableMaps = SurrogateWorker.FindByType<ViewModel>(Layer.View.WorkbookInfo);
            var mapCaption = string.Empty;
            var associatedTabels = string.Empty;
            var height = 0;

            // Maps are visited from last to first because each new Top-docked row is laid out
            // above the earlier ones, so the rows appear in the list's order.
            for (int i = availableMaps.Count - 1; i >= 0; i--)
            {
                var map = availableMaps[i];

                // The first child of a map holds its layers, and ElementAt(0) throws if a map has
                // no children.
                var mapPages = (IModelWithChilds)map.Childs.ElementAt(0);

                mapCaption = string.Empty;
                associatedTabels = string.Empty;

                mapCaption = map.Caption;

                foreach (var layer in mapPages.Childs)
                {
                    if (layer is LayerModel)
                    {
                        var mapLayer = (LayerModel)layer;

                        // A layer matches only if its show flag is non-zero, data tables are
                        // enabled, and its table name equals Layer's, ignoring case.
                        if ((mapLayer != null) && mapLayer.ShowDataTableEnabled != 0 && mapLayer.DataTableEnabled &&
                            String.Equals(mapLayer.TableName, Layer.TableName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Captions are joined in order, so "A" and then "B" give "A, B".
                            associatedTabels = string.IsNullOrEmpty(associatedTabels)
                                 ? mapLayer.Caption
                                 : associatedTabels + ", " + mapLayer.Caption;
                        }
                    }
                }

                // Maps with no matching layer get no row and add no height.
                if (!string.IsNullOrEmpty(mapCaption) && !string.IsNullOrEmpty(associatedTabels))
                {
                    var panel = new Panel();

                    panel.AutoSize = true;
                    panel.AutoSizeMode = AutoSizeMode.GrowOnly;
                    panel.Dock = DockStyle.Top;

                    this.panelAffectedMaps.Controls.Add(panel);

                    var infotext = new Label();

                    infotext.Dock = DockStyle.Top;
                    // The left, top and right padding scale with DPI, but the bottom padding stays
                    // 3.
                    infotext.Padding = new System.Windows.Forms.Padding(10 * (int)ScaleFactor.Height, 5 * (int)ScaleFactor.Height, 10 * (int)ScaleFactor.Height, 3);
                    infotext.MaximumSize = new System.Drawing.Size(this.Width - 10, 0);
                    infotext.AutoSize = true;
                    infotext.Text = mapCaption + " / " + associatedTabels;

                    panel.Controls.Add(infotext);

                    height += infotext.Height;
                    height += infotext.Padding.Top + infotext.Padding.Bottom;
                }
            }

            height += lblTabelCaption.Height + lblTabelCaption.Margin.Bottom + lblTabelCaption.Margin.Top;
            height += panel1.Height + panel1.Margin.Top + panel1.Margin.Bottom;
                      
            // The client height is the sum of the rows, the caption and the button panel; the
            // title bar and borders are added on top for the form height.
            height += this.Height - this.ClientSize.Height;
            this.Height = height;
            // The width is kept, and the user cannot make the form shorter than its content.
            this.MinimumSize = new System.Drawing.Size(this.MinimumSize.Width, height);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Because this button is also the cancel button, both Enter and Esc close the form.
            this.Close();
        }
    }
}
