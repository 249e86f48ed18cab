/*
 * Implements the map view's set-scale command. It is enabled while the selection holds at least
 * one object implementing IMapScaleObject. On execution it collects the common current scale and
 * the smallest non-leaving maximum scale over those objects and shows DlgEditMaszstab with both.
 * On OK it applies the chosen scale and change mode to every selected scale object inside an undo
 * container captioned by the localized text that InitializeComponent creates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Localization;
using BriveVik.Easymap.Controls.Dialogs;
using BriveVik.Undo;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;

namespace BriveVik.
	Easymap.
	Controls.
	MapView_.
	Commands {
    [CommandOrdinal(180)]
	[Category(@"Edit\Scale")]
    public class CommandMassstabSetzen: MapViewCommand {
        /// <summary>
        /// Caption of the undo container; its text comes from the class resources applied in
        /// InitializeComponent.
        /// </summary>
        private LocalizedText localizedTextMaszstabSetzen;

        public CommandMassstabSetzen(IContainer c) : base(c, MapView_Command_Resources.CommandMassstabSetzen_Text) {
			this.InitializeComponent();
		}

		#region component designer generated code
		///<summary>
		///Required method for Designer support - do not modify
		///the contents of this method with the code editor.
		///</summary>
        private IContainer components;

		private void InitializeComponent() {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CommandMassstabSetzen));
            this.localizedTextMaszstabSetzen = new LocalizedText(this.components);
            resources.ApplyResources(this.localizedTextMaszstabSetzen, "localizedTextMaszstabSetzen");
		}
		#endregion

        protected override bool CalcEnabled() {
            if (!base.CalcEnabled())
                return false;

            if (this.MapContainer != null) {
                IEnumerable<WindowlessComponent> cmps = this
                    .MapContainer
                    .SelectedObjects
                    .Where(so => so is IMapScaleObject);

                // True as soon as one selected object passes the filter, but only after the base
                // check has succeeded and a container is bound.
                return cmps.FirstOrDefault() != null;
            }

            return false;
        }

        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs) {
            if (this.CancelExecution(commandExecuteArgs))
                return;

            // double.MinValue means no object has been seen yet; for origScale, double.MaxValue
            // later means the selected objects disagree.
            double origScale = double.MinValue;
            double minMaxNonleavingScale = double.MinValue;

            foreach (IMapScaleObject msobj in this.MapContainer.GetSelectedObjects<IMapScaleObject>()) {
                double mapScale = msobj.GetMapScale();

                // Example: scales 5000 and 5000 leave origScale at 5000, while 5000 and 10000 turn
                // it into double.MaxValue, which the dialog then receives as Maßstab.
                if (origScale == double.MinValue)
                    origScale = mapScale;
                else if (origScale != mapScale)
                    origScale = double.MaxValue;

                double scaleMaxNonleavingScaleMaxScale = MapScaleObjectImplementation.GetMaxNonleavingScale((WindowlessComponent)msobj);

                // Keeps the smallest per-object maximum, so 20000 and 15000 give 15000 and the
                // dialog's limit fits every selected object.
                if (minMaxNonleavingScale == double.MinValue)
                    minMaxNonleavingScale = scaleMaxNonleavingScaleMaxScale;
                else if (minMaxNonleavingScale != scaleMaxNonleavingScaleMaxScale)
                    minMaxNonleavingScale = Math.Min(minMaxNonleavingScale, scaleMaxNonleavingScaleMaxScale);
            }

            // Still MinValue means no selected object implements IMapScaleObject, so no dialog is
            // shown.
            if (origScale == double.MinValue)
                return;

            using (var dlg = new DlgEditMaszstab()) {

            dlg.Maßstab = origScale;
            dlg.MaxMaßstab = minMaxNonleavingScale;

            if (dlg.ShowDialog(commandExecuteArgs.GetParentWindow()) != DialogResult.OK)
                return;

            if (this.UndoManager != null)
                this.UndoManager.BeginContainer(this.localizedTextMaszstabSetzen, null);

            // The selection is enumerated again here, and EndContainer in the finally block closes
            // the undo container even if SetMapScale throws.
            try {
                foreach (IMapScaleObject msobj in this.MapContainer.GetSelectedObjects<IMapScaleObject>())
                    msobj.SetMapScale(dlg.Maßstab, dlg.ScaleChangeMode);
            } finally {
                if (this.UndoManager != null)
                    this.UndoManager.EndContainer();
            }
            }
        }
    }
}
