/*
 * A single-page wizard dialog around a MapChangeCtrl. The constructor that takes items fills the
 * page before the dialog is shown, and MapChanges passes the page's mapping from old file names to
 * new connection strings on to the caller.
 */
using System.Collections.Generic;

using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Help;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Controls.MapViewHelper.MapChange {
    [LTHelp( "Dialog_Kartengrundlagen_Wechseln" )]
    public class MapChangeDialog : WizardDialog {
        #region Konstruktoren

        /// <summary>
        /// Created by the field initializer, so it already exists when the item constructor calls
        /// Fill after chaining to the parameterless one.
        /// </summary>
        private MapChangeCtrl mcp = new MapChangeCtrl();

        /// <summary>
        /// Erzeugt eine Instanz der Klasse "<see cref="MapChangeDialog"/>".
        /// </summary>
        public MapChangeDialog() {
            WizardMode = WizardModes.SingleNoCancel;
            Pages.Add( mcp );
            ConstantHeader = true;
            Caption = Properties.Resources.KartengrundlagenWechseln;
            Text = Caption;
            Description = Properties.Resources.DescKartengrundlageWechseln;

            CaptionImageIconProvider = MapChangeCommands.GetStaticIconProvider();
        }

        public MapChangeDialog( IEnumerable<IGeographicStructureBased> mapChangeItems )
            : this() {
            mcp.Fill( mapChangeItems );
        }
        #endregion

        public Dictionary<string, string> MapChanges {
            get { return mcp.MapChanges; }
        }
    }
}
