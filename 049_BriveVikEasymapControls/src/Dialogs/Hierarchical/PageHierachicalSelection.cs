/*
 * Provides a wizard page built around a hierarchical selection control, where the user picks a map
 * layer and items inside it. The page subscribes to three events of that control and answers them
 * through virtual hooks. ShowLayer asks FilterLayer whether a layer is listed, ShouldSelectItem
 * asks ShouldSelectChild whether an item starts selected, and a change of SelectedLayer calls
 * OnNewEbeneSelected. Subclasses override these hooks to change which layers and items are
 * offered. Modification state flows up from the control to the page, and both are cleared when the
 * page is applied.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.Common.Hierarchy;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Controls.Dialogs.Hierarchical
{
    public class ShowLayerEventArgs : EventArgs
    {
        /// <summary>
        /// Layers are shown by default; a handler must set ShowLayer to false to hide one.
        /// </summary>
        public ShowLayerEventArgs(IVirtualChildProvidingLayer layer)
        {
            this.Layer = layer;
            this.ShowLayer = true;
        }

        public IVirtualChildProvidingLayer Layer { get; private set; }

        public bool ShowLayer
        {
            get;
            set;
        }
    }

    public class ShouldSelectItemEventArgs : EventArgs
    {
        /// <summary>
        /// Items start unselected; a handler sets Select to true to preselect one.
        /// </summary>
        public ShouldSelectItemEventArgs(IVirtualChildProvidingLayer layer, object key)
        {
            this.Layer = layer;
            this.Key = key;
            this.Select = false;
        }

        public IVirtualChildProvidingLayer Layer { get; private set; }

        public object Key { get; private set; }

        public bool Select
        {
            get;
            set;
        }
    }

    public class PageHierachicalSelection : WizardPage, IMinimumSizeEx
    {
        private HierachicalSelectionControl hierachicalSelectionControl1;

        public PageHierachicalSelection()
        {
            this.InitializeComponent();
            // Checks that the designer code left AutoScaleMode at this page's default, Inherit.
            TraceHelper.Assert(this.AutoScaleMode == this.DefaultAutoScaleMode);
            this.CanApply = true;
            this.ShowApply = true;
            // The handlers are attached after InitializeComponent because the control field is
            // created there.
            this.hierachicalSelectionControl1.PropertyChanged += new PropertyChangedEventHandler(this.HierachicalSelectionControl1_PropertyChanged);
            this.hierachicalSelectionControl1.ShowLayer += new ShowLayerEventHandler(this.HierachicalSelectionControl1_ShowLayer);
            this.hierachicalSelectionControl1.ShouldSelectItem += new ShouldSelectItemEventHandler(this.HierachicalSelectionControl1_ShouldSelectItem);

            this.ApplyAutoScaleModeFont(typeof(PageHierachicalSelection));
        }

        protected override AutoScaleMode DefaultAutoScaleMode { get { return AutoScaleMode.Inherit; } }

        /// <summary>
        /// Exposed so that subclasses can change the control's settings and read its state.
        /// </summary>
        protected HierachicalSelectionControl HierachicalSelectionControl
        {
            get { return this.hierachicalSelectionControl1; }
        }

        /// <summary>
        /// The map and layer choice of the selection control.
        /// </summary>
        protected Control panelLayerSelection
        {
            get { return this.hierachicalSelectionControl1.LayerSelectionPanel; }
        }

        protected BriveVik.Common.Controls.TreeViews.TriStateTreeView treeView1
        {
            get { return this.hierachicalSelectionControl1.TreeView; }
        }

        /// <summary>
        /// Refills the map choice (and so the layer choice) of the selection control.
        /// </summary>
        protected void FillComboKarten()
        {
            this.hierachicalSelectionControl1.FillComboKarten();
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            // With AutoSize, proposedSize is ignored and the result is the smallest size at which
            // the children need no scrolling.
            if (this.AutoSize)
            {
                return ((IMinimumSizeEx)this).GetScrollFreeMinimumSize();
            }
            else
            {
                return PreferredSizeCalculations.CalcPreferredSizeFromChilds(this, proposedSize);
            }
        }

        Size IMinimumSizeEx.GetScrollFreeMinimumSize()
        {
            Size resSize = PreferredSizeCalculations.CalcScrollFreeMinimumSizeFromChilds(this);
            return resSize;
        }

        public IObjectNavigator ObjectNavigator
        {
            get
            {
                return this.HierachicalSelectionControl.ObjectNavigator;
            }
            set
            {
                this.HierachicalSelectionControl.ObjectNavigator = value;
            }
        }

        public WindowlessComponent PreselectedLayer
        {
            get
            {
                return this.HierachicalSelectionControl.PreselectedLayer;
            }
            set
            {
                this.HierachicalSelectionControl.PreselectedLayer = value;
            }
        }

        void HierachicalSelectionControl1_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names are compared as literal strings, so they must match the names the
            // control raises exactly.
            if (e.PropertyName == "SelectedLayer")
            {
                this.OnNewEbeneSelected();
            }

            // Only a change to true is passed up; when the control becomes unmodified, the page's
            // Modified is left alone until OnPageApply clears it.
            if (e.PropertyName == "Modified" && this.HierachicalSelectionControl.Modified)
            {
                this.Modified = true;
            }
        }

        void HierachicalSelectionControl1_ShowLayer(object sender, ShowLayerEventArgs e)
        {
            e.ShowLayer = this.FilterLayer(e.Layer);
        }

        /// <summary>
        /// Base rule: any GeographicLayer is listed except analysis layers, and every other layer
        /// kind is hidden.
        /// </summary>
        protected virtual bool FilterLayer(IVirtualChildProvidingLayer gl)
        {
            return (gl is GeographicLayer) && !(gl is Maps.Analysis.Layers.AnalysisGeographicLayer);
        }

        public IVirtualChildProvidingLayer SelectedLayer
        {
            get { return this.HierachicalSelectionControl.SelectedLayer; }
        }

        protected virtual void OnNewEbeneSelected()
        {
        }

        void HierachicalSelectionControl1_ShouldSelectItem(object sender, ShouldSelectItemEventArgs e)
        {
            e.Select = this.ShouldSelectChild(e.Layer, e.Key);
        }

        /// <summary>
        /// By default no item is preselected.
        /// </summary>
        protected virtual bool ShouldSelectChild(IVirtualChildProvidingLayer gl, object keyChild)
        {
            return false;
        }

        public System.Collections.Generic.IEnumerable<object> SelectedKeys
        {
            get { return this.HierachicalSelectionControl.SelectedKeys; }
        }

        /// <summary>
        /// Both modification flags are cleared before the base apply runs, whatever the base method
        /// returns.
        /// </summary>
        protected override bool OnPageApply(WizardPage.ApplyReasons r)
        {
            this.Modified = false;
            this.HierachicalSelectionControl.ResetModified();

            return base.OnPageApply(r);
        }

        #region Vom Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageHierachicalSelection));
            this.hierachicalSelectionControl1 = new HierachicalSelectionControl();
            this.SuspendLayout();
            // 
            // hierachicalSelectionControl1
            // 
            resources.ApplyResources(this.hierachicalSelectionControl1, "hierachicalSelectionControl1");
            this.hierachicalSelectionControl1.Name = "hierachicalSelectionControl1";
            // 
            // PageHierachicalSelection
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.hierachicalSelectionControl1);
            this.Name = "PageHierachicalSelection";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
