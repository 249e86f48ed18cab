/*
 * Implements a map tool that adds district locations by clicking. Executing the command gives an
 * AddDistrictLocationsMouseModeManager the document and starts its mouse mode; each click then
 * comes back through OnAddLocation. A click counts only on a visible map that shows this
 * structure. The point is converted to map coordinates and pre-assigned to the first base
 * aggregate picked under it. Unless Ctrl is held, the user confirms it in a dialog; it is then
 * stored with its geographic location and base assignment. The manager's Document field must be
 * set before it looks up the active map view, which OnExecute does before BeginMode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Collections;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.Views.Editors;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Easymap.Aggregation.UI.Dialogs;
using BriveVik.Easymap.Controls.MapViewHelper.InsertElementMouseMode;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Providers.Styles;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.WinApi;
using BriveVik.Maps.Aggregation.Layer.DistrictLocations;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.References;
using Keys = System.Windows.Forms.Keys;
using Extensions = BriveVik.Drawing.Winforms.Extensions;

namespace BriveVik.Easymap.Aggregation.Commands
{
    [Category("04m_Bearbeiten_Standorte")]
    [CommandOrdinal(2)]
    public class CommandStandorteDurchKlickHinzufuegen : AggregationStructureCommand
    {
        /// <summary>
        /// Created once per command and reused across executions. Its AllowMap and ClickHandler
        /// point back into this command.
        /// </summary>
        private AddDistrictLocationsMouseModeManager m_manager;

        public CommandStandorteDurchKlickHinzufuegen(Components.EMAggregationStructureComponent astSrc, EMDocument doc)
            : base(astSrc, doc, Command_Resources.CommandStandorteDurchKlickHinzufuegenDesc)
        {
            this.m_manager = new AddDistrictLocationsMouseModeManager();

            this.m_manager.AllowMap = this.AllowMap;
            this.m_manager.ClickHandler = this.OnAddLocation;

            // GetAutoScaleFactor is an extension method, here called on a null ToolStrip. Its
            // factor scales the 16x16 cursor image, for example to 24x24 at a factor of 1.5.
            System.Drawing.SizeF autoScaleFactor = ((ToolStrip)null).GetAutoScaleFactor();
            this.m_manager.CursorImage = XamlImageCache.Instance.GetBitmap("StandortNew", Command_Resources.StandortNew,
                Extensions.FromGDI(new System.Drawing.Size(16, 16).Scale(autoScaleFactor)));

            this.m_manager.CursorText = Command_Resources.StandorteDurchKlickHinzufuegenCursorText;
        }

        protected override string GetXamlImageContent()
        {
            return Command_Resources.StandorteAnlegenPerKlick;
        }

        private bool AllowMap(GeographicArea ga)
        {
            // A map qualifies as soon as one visible geographic layer shows an aggregation layer
            // of this command's structure. Hidden layers and layers of other structures are passed
            // over.
            foreach (GeographicLayer gl in ga.FindByType<GeographicLayer>(false))
            {
                AggregationBaseLayer a = gl.LogicalLayer as AggregationBaseLayer;

                // Wenn die Karte nicht sichtbar oder Struktur schon nicht die unsere ist, ists natürlich auch wurscht
                if (gl.EffectiveVisible && (a != null && a.Structure == this.Struktur))
                {
                    return true;
                }
            }

            return false;
        }

        private bool HasSomeAllowedMap()
        {
            // With no active page or no map container, no map can qualify.
            var mapContainer = this.Document.ActivePage?.MapContainer;
            if (mapContainer == null)
                return false;

            foreach (GeographicArea ga in mapContainer.FindByType<GeographicArea>(false))
                if (this.AllowMap(ga))
                    return true;

            return false;
        }

        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (this.CancelExecution(commandExecuteArgs))
                return;

            IWin32Window window = commandExecuteArgs.GetParentWindow();

            // The check is skipped when no parent window is available. Execution then continues,
            // and AllowMap still filters maps on each click through the manager.
            if (window != null && !this.HasSomeAllowedMap())
            {
                MessageBox.Show(window, string.Format(Command_Resources.ErrFmtStandorteDurchKlickHinzufuegenKeineGeeigneteKarte, Struktur.Caption),
                    this.SolidCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            this.m_manager.Document = this.Document;

            // Without an active map view there is nothing to click on, so the mode is not started.
            if (this.m_manager.CurrentMapView == null)
                return;

            this.m_manager.BeginMode();
        }

        /// <summary>
        /// Returns false when the click hits no allowed map or falls outside the map's viewport.
        /// Otherwise it returns true, including when the dialog is cancelled.
        /// </summary>
        internal bool OnAddLocation(PointF fpt)
        {
            GeographicArea map = this.m_manager.GetMapFromPoint(fpt);

            if (map == null)
            {
                Win32.MessageBeep(Win32.MessageBeepStyle.MB_ICONERROR);
                return false;
            }

            // The click arrives in view coordinates. The inverse composite transform maps it into
            // the map's coordinate space, where the viewport test, picking and the geo coordinate
            // are all done.
            Matrix invCompositeTransform = map.InverseCompositeTransform;
            PointF point = fpt.TransformPoint(invCompositeTransform);

            if (!map.Viewport.Contains(point))
                return false;

            // The new location takes the structure's proposed next key and a default name derived
            // from that key.
            object key = this.Struktur.NextKeyProposal;

            var newLocData = new Easymap.Aggregation.UI.Dialogs.EditableDistrictData.EditableDistrictLocationData(key, this.Struktur);
            newLocData.Name = AggregationStructure.GetDefaultAggregateName((AggregationStructure)this.Struktur, newLocData.Key);

            object linkedAggregateKey = null;
            PickArgs pickArgs = new PickArgs(point, StylingContextExtensions.CreateDummyContext(), this.m_manager.CurrentMapView.GetService<IMeasurementGraphicsSource>(), 0.0f);

            // Only the first aggregate picked under the point becomes the proposed assignment.
            foreach (object pickF in AggregationBaseLayer.Pick(((AggregationStructure)this.Struktur).BaseLayer, pickArgs).Cast<object>())
            {
                linkedAggregateKey = pickF;
                break;
            }

            // DBNull.Value marks that no base aggregate lay under the click.
            newLocData._ZugeordnetZu = linkedAggregateKey ?? DBNull.Value;

            var dlg = new DlgAskNewDistrictProperties((AggregationStructure)this.Struktur, this.Document, newLocData);

            this.InitWizardDialog(dlg, this.GetXamlImageContent(), false);

            // Holding Ctrl skips the dialog and stores the proposed values as they are. Cancelling
            // the dialog adds nothing but still reports the click as handled.
            if ((Control.ModifierKeys & Keys.Control) != Keys.Control)
            { 
                if (dlg.ShowDialog(this.m_manager.CurrentMapView) != DialogResult.OK)
                    return true;
            }

            ((AggregationStructure)this.Struktur).DistrictPropertyStore.AddDistrictData(dlg.DistrictData);

            // The location is stored as a geo coordinate in the clicked map's projection, under
            // the key of the district data just added.
            GeoCoordinate geoLocation = new GeoCoordinate(point, map.ProjectionSettings);

            ((AggregationStructure)this.Struktur).Loc_SetLocation(dlg.DistrictData.Key, geoLocation);

            // The assignment target comes from the dialog; a null target skips the assignment.
            OrdneZu(dlg.DistrictData.Key, dlg.GetMakeBaseAssignmentTo());

            return true;
        }

        private void OrdneZu(object key, object zuordnenZu)
        {
            if (zuordnenZu == null)
                return;

            IEnumerable<object> constAssign = new object[] { key };

            bool useMulti = ((AggregationStructure)this.Struktur).Reference.UseMultiAssignment;

            // Every base aggregate whose key equals zuordnenZu is assigned the single new location
            // key. useMulti passes on the reference's multi-assignment setting.
            AssignmentHelper.AssignByFunction((AggregationStructure)this.Struktur, 
                (baseKey) => object.Equals(baseKey, zuordnenZu), 
                (lel)=>constAssign, 
                new DocumentBoundProgressReporter(this.Document),
                useMulti,
                this.Document);
        }
    }

    class AddDistrictLocationsMouseModeManager : InsertElementMouseModeManager
    {
        /// <summary>
        /// When set, this decides for each map whether clicks are accepted; when it is null, the
        /// base rule applies.
        /// </summary>
        public Func<BriveVik.WindowlessComponents.Special.Predefined.GeographicArea, bool> AllowMap
        {
            get;
            set;
        }

        /// <summary>
        /// Must be assigned before GetCurrentMapView runs, because that method dereferences it.
        /// </summary>
        public Easymap.App.Doc.EMDocument Document;

        protected override Easymap.Controls.MapView GetCurrentMapView()
        {
            // The document's active page serves as the map view, and it can be null.
            return this.Document.ActivePage;
        }

        protected override bool IsMapAllowed(BriveVik.WindowlessComponents.Special.Predefined.GeographicArea ga)
        {
            if (this.AllowMap != null)
                return this.AllowMap(ga);

            return base.IsMapAllowed(ga);
        }
    }
}
