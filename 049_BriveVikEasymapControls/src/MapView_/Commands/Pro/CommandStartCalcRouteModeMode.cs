/*
 * Pro command that starts the route-calculation mouse mode, reusing the measure-distance command
 * it derives from. Execution is asynchronous: it loads the allowed combinations from the route
 * calculation service and shows a property dialog for RouteSettings, prefilled with the last
 * choice. Only after OK does it store the settings, persist them to the registry and run the
 * inherited execution, whose mouse mode InternalCreateMouseMode creates with those settings.
 * Visibility and enabling depend on EMProConfiguration.Instance.EMProCommandState.
 */
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using BriveVik.Common.UIElements;
using BriveVik.Easymap.Controls.MapView_;
using BriveVik.Easymap.Controls.MapView_.Commands;
using BriveVik.Easymap.Controls.MapView_.Commands.Edit;
using BriveVik.Easymap.Controls.MapView_.MouseModes.EntfernungMessen;
using BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog;
using BriveVik.GeocoderService.Models.Common.Transportation;
using BriveVik.Maps.Services;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Mouse;

namespace BriveVik.Easymap.Controls.MapView_.Commands.Pro {
    [CommandOrdinal(2000)]
    [Category(@"Pro\FirstGroup")]
    public class CommandStartCalcRouteModeMode: CommandStartMeasureDistanceMode {
        /// <summary>
        /// Caption without the trailing "...": the menu text gets the ellipsis, while the dialog's
        /// title and caption use the plain text.
        /// </summary>
        private string SolidCaption {
            get;
            set;
        }
        
        public CommandStartCalcRouteModeMode(IContainer c) : base(c) {
            this.SolidCaption = MapView_Command_Resources.CommandStartCalcRouteModeMode_Text;
            this.Text = this.SolidCaption + "...";
        }

        protected override string GetXamlImageContent() {
            return Common.Resources.RouteBerechnen;
        }

        /// <summary>
        /// Empty so the synchronous path does nothing; the work is done in OnExecuteAsync.
        /// </summary>
        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs) {
        }
        
        protected override async Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs) {
            bool ok = await this.AskSettings(commandExecuteArgs.ExecutionContext.GetCallingWindow());

            if (!ok)
                return;
            
            // Calls the base class's OnExecute directly, bypassing the empty override above;
            // RouteSettings is already set for InternalCreateMouseMode at this point.
            base.OnExecute(commandExecuteArgs);
        }

        private async Task SetAllowedCombinationsAsync(RouteSettings rs) {
            // A failure is traced and reported, and the dialog is then shown without
            // AllowedCombinations being assigned.
            try {
                rs.AllowedCombinations = await BriveVik.Maps.Services.RouteCalculation.Instance.GetAllowedCombinationsAsync();
            } catch (System.Exception ex) {
                TraceHelper.TraceAndReportError(ex, true, true);
            }
        }

        private async Task<bool> AskSettings(IWindow owner) {
            RouteSettings settings = new RouteSettings();

            await this.SetAllowedCombinationsAsync(settings);

            // Settings confirmed earlier on this command instance take precedence, so the registry
            // is read only until the first confirmed dialog.
            if (this.RouteSettings != null) {
                settings.RangeType = this.RouteSettings.RangeType;
                settings.TransportMode = this.RouteSettings.TransportMode;
            } else {
                // The stored text must be a RangeTypes member name for Enum.Parse to succeed;
                // without a stored value the defaults are Time and "Car".
                settings.RangeType = (RangeTypes)System.Enum.Parse(typeof(RangeTypes), Registry.Default.ReadValue(@"Settings", @"LastRouteRangeType", RangeTypes.Time.ToString()));
                settings.TransportMode = Registry.Default.ReadValue(@"Settings", @"LastRouteTransportMode", @"Car");
            }

            var dlg = new PropertyDialog();

            dlg.SelectedObject = settings;
            dlg.Caption = this.SolidCaption;
            dlg.Title = this.SolidCaption;
            dlg.ApplyPageCaption = false;
            dlg.ApplyPageDescription = false;
            dlg.Description = MapView_Command_Resources.CommandStartCalcRouteModeMode_Descr;
            dlg.Size = new Size(520, 300);
            dlg.MinimumSize = new Size(520, 300);
            dlg.CaptionXamlImageDefinition = this.GetXamlImageContent();
            dlg.SetHelpProvider(@"Dialog_RouteBerechnen");

            // Any result other than OK leaves RouteSettings and the registry unchanged and stops
            // the command.
            if (dlg.ShowDialog(System.Windows.Forms.WinFormsUI_System_Extensions.ToWin32(owner)) != System.Windows.Forms.DialogResult.OK)
                return false;

            this.RouteSettings = settings;

            // Persisted so that a later instance without its own settings starts from this choice.
            Registry.Default.WriteValue("Settings", "LastRouteRangeType", this.RouteSettings.RangeType.ToString());
            Registry.Default.WriteValue("Settings", "LastRouteTransportMode", this.RouteSettings.TransportMode.ToString());
            
            return true;
        }

        private RouteSettings RouteSettings {
            get;
            set;
        }

        protected override MeasureDistanceMode InternalCreateMouseMode() {
            var em = new EMCalcRouteMode(this.MapContainer);

            // Passes the settings confirmed in AskSettings to the route mode.
            em.RouteSettings = this.RouteSettings;

            return em;
        }

        protected override bool CalcVisible() {
            // Hidden and NotPro hide the command; in any other state the base class decides.
            if (EMProConfiguration.Instance.EMProCommandState == EMProCommandStates.Hidden || EMProConfiguration.Instance.EMProCommandState == EMProCommandStates.NotPro)
                return false;

            return base.CalcVisible();
        }

        /// <summary>
        /// Enabled only in the Enabled state; Hidden and NotPro also hide the command, any other
        /// state shows it disabled.
        /// </summary>
        protected override bool CalcEnabled() {
            if (EMProConfiguration.Instance.EMProCommandState != EMProCommandStates.Enabled)
                return false;

            return base.CalcEnabled();
        }

        protected override string GetSaveAsImageComment(MeasureDistanceMode mode) {
            string comment = base.GetSaveAsImageComment(mode);

            // Settings are appended only for a route mode that has them, giving the base comment
            // followed by a new line with rs.ToString().
            RouteSettings rs = (mode as EMCalcRouteMode)?.RouteSettings;

            if (rs == null)
                return comment;

            comment += "\n" + rs.ToString();

            return comment;
        }

        protected override string GetSaveAsImageCaption(MeasureDistanceMode mode) {
            // Images saved from this mode are captioned with the Route resource instead of the
            // base caption.
            return MapView_Command_Resources.Route;
        }
    }
}
