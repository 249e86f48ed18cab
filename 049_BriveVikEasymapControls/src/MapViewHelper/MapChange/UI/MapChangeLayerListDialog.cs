/*
 * Wraps a MapChangeLayerList page in a dialog with two stages: reviewing and excluding layers,
 * then showing per-item progress read-only. Items and status reports are passed straight to the
 * page. Closing through Back is recorded in BackRequested, and ListShown is raised after the page
 * has loaded.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.Controls.MapViewHelper.MapChange.Internal;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Browsing;
using static BriveVik.Easymap.Controls.MapViewHelper.MapChange.CommandKartengrundlagenWechseln;

namespace BriveVik.Easymap.Controls.MapViewHelper.MapChange.UI
{
    internal partial class MapChangeLayerListDialog : WizardDialog
    {
        MapChangeLayerList mcp = new MapChangeLayerList();
        DisplayModes _displayMode;

        public MapChangeLayerListDialog()
        {
            InitializeComponent();

            // Matches LayerSelection, the default value of _displayMode. The remaining settings of
            // that mode only apply once DisplayMode is assigned.
            this.WizardMode = WizardModes.WizardNoFinish;
            this.PreviousUIRequested += MapChangeLayerListDialog_PreviousUIRequested;

            this.Pages.Add(mcp);
            this.CaptionImageIconProvider = GetStaticIconProvider();
            this.Text = this.Caption; // Set title with mnemonics
            mcp.Load += Mcp_Load;
        }


        public bool BackRequested { get; private set; }

        /// <summary>
        /// Back does not move to another page. It calls GoFinish and leaves BackRequested true as
        /// the only sign that Back, not OK, ended the dialog.
        /// </summary>
        private void MapChangeLayerListDialog_PreviousUIRequested(object sender, EventArgs e)
        {
            BackRequested = true;
            this.GoFinish();
        }

        public IEnumerable<MapChangeItem> MapChangeItems
        {
            get => mcp.MapChangeItems;
            set => mcp.MapChangeItems = value;
        }

        public void ChangeItemSuccess(MapChangeItem item, bool succeeded, string errors)
        {
            mcp.ChangeItemSuccess(item, succeeded, errors);
        }

        public DisplayModes DisplayMode
        {
            get => _displayMode;
            set
            {
                _displayMode = value;
                // Progress mode makes the page read-only, hides Back and Cancel and relabels OK as
                // "Schließen", leaving that button as the one way out.
                if (_displayMode == DisplayModes.LayerSelection)
                {
                    this.WizardMode = WizardModes.WizardNoFinish;
                    this.OkButtonText = WizardDialog.DefaultOkButtonText;
                    this.ShowCancelButton = true;
                    this.ShowBackButton = true;
                    btnCancel.Visible = true;
                    mcp.AllowEdit = true;
                }
                else
                {
                    this.WizardMode = WizardModes.OkCancel;
                    this.OkButtonText = "Schließen";
                    this.ShowCancelButton = false;
                    this.ShowBackButton = false;
                    btnCancel.Visible = false;
                    mcp.AllowEdit = false;
                }
                
            }
        }

        public event EventHandler ListShown;

        /// <summary>
        /// Raised only if a handler is attached when the page loads. The call is queued on Deferrer
        /// instead of made inside Load, and the handler is checked again when it runs.
        /// </summary>
        private void Mcp_Load(object sender, EventArgs e)
        {
            if (ListShown != null)
            {
                Deferrer.EnqueueDeferredAction(() =>
                    {
                        ListShown?.Invoke(this, EventArgs.Empty);
                    });


            }
        }

        public enum DisplayModes
        {
            LayerSelection,
            Progress
        }
    }
}
