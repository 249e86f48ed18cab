/*
 * Lists the geographic layers under a root container whose logical layer is an extended area
 * layer, in a drop-down the user cannot type into. Setting RootObject rebuilds the item list, and
 * GeographicAreaLayer reads the chosen layer back from the selected item's tag.
 */
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Controls.Controls
{
    public class ChooseAreaLayerComboBox : ComboBoxPlus
    {
        /// <summary>
        /// The container that is searched for layers; assigning null leaves the list empty.
        /// </summary>
        private ILTContainer rootObject;

        public ChooseAreaLayerComboBox()
        {
            this.InitializeComponent();
        }


        public ILTContainer RootObject
        {
            get { return this.rootObject; }
            set
            {
                this.rootObject = value;
                this.Items.Clear();

                this.DisplayMember = "Text";

                if (this.rootObject == null)
                    return;

                // Each result is cast directly to GeographicLayer below, so this search must
                // return only that type.
                var vcs = LTComponentHelper.FindByType(this.rootObject, typeof(GeographicLayer), false);

                foreach (ILTComponent vc in vcs)
                {
                    GeographicLayer gl = (GeographicLayer)vc;

                    // Layers whose logical layer is not an ILogicalAreaLayerEx are skipped, and so
                    // are layers with no logical layer, since "is" is false for null.
                    if (!(gl.LogicalLayer is ILogicalAreaLayerEx))
                        continue;

                    // The caption becomes the item's Text, which DisplayMember "Text" shows, and
                    // the layer itself is kept in Tag.
                    ListViewItem i = new ListViewItem(gl.Caption);
                    i.Tag = gl;
                    this.Items.Add(i);
                }
            }
        }


        public GeographicLayer GeographicAreaLayer
        {
            get
            {
                // Gives null when nothing is selected or the selected item is not a ListViewItem.
                ListViewItem i = this.SelectedItem as ListViewItem;

                if (i == null)
                    return null;

                return i.Tag as GeographicLayer;
            }

        }


        #region Vom Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ChooseAreaLayerComboBox
            // 
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ResumeLayout(false);
        }
        #endregion
    }
}
