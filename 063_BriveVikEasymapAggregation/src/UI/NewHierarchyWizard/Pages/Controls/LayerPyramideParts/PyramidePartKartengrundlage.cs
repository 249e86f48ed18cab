/*
 * A user control for picking a root geographic structure from a combo box. SetRoots fills the list
 * and chooses a preselection. Every change of selection is passed on as SelectedRootChanged, and a
 * click on the add button is passed on as AddRootLayerRequested for the host to act on. The
 * constructor decides once, from PageAskPyramid.EnablePointLayers, whether the add button is
 * shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Maps.Aggregation.Common;
using BriveVik.Maps.Aggregation.UI.UITypeDescriptor;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Controls.LayerPyramideParts
{
    [ToolboxItem(false)]
    public partial class PyramidePartKartengrundlage : UserControl, ILayerPyramidePart
    {
        public PyramidePartKartengrundlage()
        {
            InitializeComponent();
            // The flag is read only here, so changing it later has no effect on controls that
            // already exist.
            ShowAddRootLayerButton(PageAskPyramid.EnablePointLayers);
        }
        protected override void Dispose( bool disposing )
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Clearing the event on dispose releases the references this control holds to its
            // subscribers' handlers.
            if (disposing) SelectedRootChanged = null;
            base.Dispose( disposing );
        }

        public IGeographicStructure SelectedRoot
        {
            get { return cbRootLayer.SelectedItem as IGeographicStructure; }
            set { cbRootLayer.SelectedItem = value; }
        }
        
        /// <summary>
        /// The match goes through BaseLayerComparer rather than by reference, so preselect may be a
        /// different instance that describes the same layer. The result is the first match, or null
        /// when nothing matches or the sequence is empty.
        /// </summary>
        private static IGeographicStructure Find( IEnumerable<IGeographicStructure> availableRootLayers, IGeographicStructure gs )
        {
            return (from rl in availableRootLayers
                    where BaseLayerComparer.Instance.Equals(rl, gs)
                    select rl).FirstOrDefault();
        }
        public void SetRoots( IEnumerable<IGeographicStructure> availableRootLayers, IGeographicStructure preselect )
        {
            cbRootLayer.Descriptor = StructuralUIDescriptor.Default;
            cbRootLayer.DataSource = availableRootLayers;
            IGeographicStructure input = Find(availableRootLayers, preselect);
            if (input != null)
                cbRootLayer.SelectedItem = input;
            // Falls back to the first item when preselect matched nothing or the selection is
            // still empty. With an empty list the selection stays null, and SelectedRoot then
            // returns null.
            if (cbRootLayer.SelectedItem == null)
                cbRootLayer.SelectedItem = cbRootLayer.DataSource.Cast<Object>().FirstOrDefault();

        }
        public event EventHandler SelectedRootChanged;

        // ReSharper disable InconsistentNaming
        private void cbRootLayer_SelectedItemChanged(object sender, EventArgs e)
            // ReSharper restore InconsistentNaming
        {
            if (SelectedRootChanged != null)
                SelectedRootChanged(this, EventArgs.Empty);
        }

        private void btnAddPointStructure_Click( object sender, EventArgs e )
        {
            if (AddRootLayerRequested != null)
                AddRootLayerRequested( this, EventArgs.Empty );
        }
        public event EventHandler AddRootLayerRequested;

        /// <summary>
        /// When shown, the combo ends 10 pixels left of the button; when hidden, it also covers the
        /// button's space. For example, with combo Left 10 and button Left 200 and Right 230, the
        /// width is 180 when shown and 220 when hidden.
        /// </summary>
        void ShowAddRootLayerButton(bool b)
        {
            btnAddPointStructure.Visible = b;
            // The tooltip is set whether or not the button is visible.
            toolTip1.SetToolTip(btnAddPointStructure, (Commands.PointStructures.CommandKundenebeneEinfuegen.DefaultCaption+"..."));

            if (b) cbRootLayer.Width = btnAddPointStructure.Left - 10 - cbRootLayer.Left;
            else cbRootLayer.Width = btnAddPointStructure.Right - cbRootLayer.Left;
        }
    }
}
