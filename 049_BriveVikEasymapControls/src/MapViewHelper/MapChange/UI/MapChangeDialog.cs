/*
 * Hosts a single MapChangeCtrl page inside an OK/Cancel wizard dialog and presents that page's
 * data as the dialog's own properties. Every property forwards to the page. Values set on the
 * dialog (service provider, map pool, current folder and items) go straight into the control, and
 * MapChangeRules is read back from it. The service provider and map pool can only be supplied
 * through the public constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Easymap.Controls.MapViewHelper.MapChange.Internal;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.Help;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Maps.Providers;
using static BriveVik.Easymap.Controls.MapViewHelper.MapChange.CommandKartengrundlagenWechseln;

namespace BriveVik.Easymap.Controls.MapViewHelper.MapChange.UI
{
    [LTHelp("Dialog_Kartengrundlagen_Wechseln")]
    internal partial class MapChangeDialog : WizardDialog
    {
        MapChangeCtrl mcp = new MapChangeCtrl();

        /// <summary>
        /// Parameterless and therefore private. The public constructor chains to it, so the page is
        /// built and added before the injected values are forwarded to it.
        /// </summary>
        MapChangeDialog()
        {
            InitializeComponent();

            this.WizardMode = WizardModes.OkCancel;
            // The OK button takes over the Next button's text.
            this.OkButtonText = this.NextButton.Text;

            mcp.Padding = new Padding(3);
            this.Pages.Add(mcp);
            this.Text = this.Caption; // Set title with mnemonics

            this.CaptionImageIconProvider = GetStaticIconProvider();
        }

        public MapChangeDialog(IServiceProvider serviceProvider, GlobalMapPool mapPool) : this()
        {
            this.ServiceProvider = serviceProvider;
            this.MapPool = mapPool;
        }

        /// <summary>
        /// Hidden from designer serialization, so the forms designer does not write these runtime
        /// values into InitializeComponent.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IServiceProvider ServiceProvider
        {
            get => mcp.ServiceProvider;
            private set => mcp.ServiceProvider = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GlobalMapPool MapPool
        {
            get => mcp.MapPool;
            private set => mcp.MapPool = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string CurrentFolder
        {
            get => mcp.CurrentFolder;
            set => mcp.CurrentFolder = value;
        }

        public IEnumerable<IGeographicStructureBased> MapChangeItems
        {
            get => mcp.MapChangeItems;
            set => mcp.MapChangeItems = value;
        }

        public IEnumerable<MapChangeRule> MapChangeRules => mcp.MapChangeRules;

    }
}
