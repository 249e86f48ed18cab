using System;
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Common.Logging;
using BriveVik.Common.Controls.ComponentModel;

namespace BriveVik.Easymap.Controls.GridControl.Commands {
    /// <summary>
    /// Basisklasse für Commands, die sich auf den Status eines GridControls beziehen
    /// </summary>
    public class GridControlCommand : XamlCommand {

        /// <summary>
        /// Member
        /// </summary>
        GridControl m_gridControl = null;
        /// <summary>
        /// One reporter per command instance. HandleError passes it on with every error report.
        /// </summary>
        BriveVik.Common.Logging.TimeSpanErrorReporting _tser
            = new BriveVik.Common.Logging.TimeSpanErrorReporting(1000);

        /// <summary>
        /// Standardkonstruktor
        /// </summary>
        /// <param name="c"></param>
        /// <param name="text"></param>
        public GridControlCommand(IContainer c, string text)
            : base(c, text) {
        }


        /// <summary>
        /// Captiontext für das Kommando wird abgefragt
        /// </summary>
        /// <returns></returns>
        protected virtual string GetCaption() {
            return String.Empty;
        }


        /// <summary>
        /// Doppelverweis auflösen.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing) {
            // Clears the reference to the grid before base disposal, so the command and the grid
            // no longer point at each other.
            GridControl = null;
            base.Dispose(disposing);
        }


        /// <summary>
        /// Zuordnung zum GridControl
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GridControl GridControl {
            get {
                return m_gridControl;
            }
            set {
                m_gridControl = value;
            }
        }


        /// <summary>
        /// Zuordnung zum GridControl als LTComponentUserControl
        /// </summary>
        public LTComponentUserControl ParentGridControl { get; set; }


        #region Aktualisieren

        /// <summary>
        /// Aktualisieren der Kommando erzeugen
        /// </summary>
        /// <param name="updateArgs"></param>
        sealed protected override void OnUpdate(CommandUpdateArgs updateArgs) {

            // Resolved lazily on each update, and only when the parent really is a GridControl.
            // Otherwise GridControl stays null, CalcEnabled gives false and OnExecute does
            // nothing.
            if(this.ParentGridControl != null && this.GridControl == null) {
                this.GridControl = this.ParentGridControl as GridControl;
            }

            // The base update runs first. The states computed afterwards then override whatever it
            // set.
            base.OnUpdate(updateArgs);
            OnUpdate();
        }


        /// <summary>
        /// Enabledstatus.<para/>
        /// Der Enabledstatus wird mit <see cref="CalcEnabled"/> bestimmt.
        /// </summary>
        sealed public override bool Enabled {
            // Sealed so that subclasses change the state through CalcEnabled and not by overriding
            // the property. Visible and Available follow the same rule.
            get {
                return base.Enabled;
            }
            set {
                base.Enabled = value;
            }
        }


        /// <summary>
        /// Hilfsmethode zur Bestimmung des Enabledstatus
        /// </summary>
        /// <returns></returns>
        protected virtual bool CalcEnabled() {
            // Needs both the control and its Grid. This matches the guard in OnExecute, so an
            // enabled command can always run.
            return this.GridControl?.Grid != null;
        }


        /// <summary>
        /// Sichtbarkeitsstatus.<para/>
        /// Der Sichtbarkeitsstatus wird mit <see cref="CalcVisible"/> bestimmt.
        /// </summary>
        sealed public override bool Visible {
            get {
                return base.Visible;
            }
            set {
                base.Visible = value;
            }
        }


        /// <summary>
        /// Hilfsmethode zur Bestimmung, ob das Kommando angezeigt werden soll.
        /// </summary>
        /// <returns></returns>
        protected virtual bool CalcVisible() {
            return true;
        }


        /// <summary>
        /// Verfügbarkeitsstatus.
        /// Der Verfügbarkeitsstatus wird mit <see cref="CalcAvailable"/> bestimmt.
        /// </summary>
        sealed public override bool Available {
            get {
                return base.Available;
            }
            set {
                base.Available = value;
            }
        }


        /// <summary>
        /// Hilfsmethode zur Bestimmung der Verfügbarkeit.
        /// </summary>
        /// <returns></returns>
        protected virtual bool CalcAvailable() {
            return true;
        }


        /// <summary>
        /// Kommando hat einen einrastbaren Status.
        /// </summary>
        /// <returns></returns>
        protected virtual bool CalcChecked() {
            return false;
        }


        /// <summary>
        /// Aktualisieren ddes Kommandos - nachdem der Status der Unterklasse übernommen wurde.
        /// </summary>
        protected virtual void OnUpdate() {

            // Visible is computed before Enabled because a hidden command is always disabled,
            // whatever CalcEnabled returns.
            Available = CalcAvailable();
            Visible = CalcVisible();
            Enabled = Visible && CalcEnabled();
            Checked = CalcChecked();
        }
        #endregion


        #region Ausführen

        /// <summary>
        /// Ausführen des Kommandos - ruft <see cref="OnExecute(GridControl)"/> auf.
        /// </summary>
        /// <param name="commandExecuteArgs"></param>
        sealed protected override void OnExecute(CommandExecuteArgs commandExecuteArgs) {
            base.OnExecute(commandExecuteArgs);

            // Without a grid the command is skipped silently. The subclass method is never called
            // with a null control from here.
            if(GridControl == null || GridControl.Grid == null) {
                return;
            }

            OnExecute(GridControl);
        }

        /// <summary>
        /// Kommando Ausführen
        /// </summary>
        /// <param name="gridControl"></param>
        protected virtual void OnExecute(GridControl gridControl) {
            // nur Unterklasse;
        }
        #endregion


        /// <summary>
        /// Bildinhalt des Kommandos als Xaml - wird von abgeleiteten Klassen überschrieben.
        /// </summary>
        /// <returns></returns>
        protected virtual string GetXamlImageContent() {
            return string.Empty;
        }


        /// <summary>
        /// Fehler behandeln.
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="ex"></param>
        protected void HandleError(string msg, Exception ex) {
            // Errors go to the log file. The shared reporter decides how often they are reported.
            TraceHelper.TraceAndReportError(msg, ex, _tser, writeToLogfile: true);
        }
    }


    /// <summary>
    /// Kommando Filter anzeigen.
    /// </summary>
    public class CommandEditFilter : GridControlCommand {

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="c"></param>
        public CommandEditFilter(IContainer c)
            : base(c, GridControlCommands_Resources.CommandEditFilterDesc) {
        }


        /// <inheritdoc/>
        protected override string GetXamlImageContent() {
            return BriveVik.Common.Resources.Filter;
        }


        /// <inheritdoc/>
        protected override bool CalcChecked() {
            // Shown checked while a filter is active. A missing control counts as unchecked.
            return this.GridControl?.FilterEnabled ?? false;
        }


        /// <inheritdoc/>
        protected override void OnExecute(GridControl gridControl) {
            if(gridControl == null)
                return;

            gridControl.DoEditFilter();
        }
    }


    #region Kommando für Filter-Inseldarstellung

    /// <summary>
    /// Filter Inseldarstellung
    /// </summary>
    internal class CommandFilterInseldarstellung : CommandFilterMode {

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="c"></param>
        public CommandFilterInseldarstellung(IContainer c)
            : base(c, GridControlCommands_Resources.CommandFilterInseldarstellungDesc) {
        }


        /// <inheritdoc/>
        protected override string GetXamlImageContent() {
            return BriveVik.Common.Resources.InseldarstellungFilter;
        }


        /// <inheritdoc/>
        protected override GridControl.FilterMode GetSwitchedFilterMode() {
            return GridControl.FilterMode.Visible;
        }
    }

    #endregion

    #region Kommando für Filter markierter Zeilen


    /// <summary>
    /// Filter Markierte Zeilen
    /// </summary>
    internal class CommandFilterMarkierte : CommandFilterMode {

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="c"></param>
        public CommandFilterMarkierte(IContainer c)
            : base(c, GridControlCommands_Resources.CommandFilterMarkierteDesc) {
        }


        /// <inheritdoc/>
        protected override string GetXamlImageContent() {
            return BriveVik.Common.Resources.SelectionFilter;
        }


        /// <inheritdoc/>
        protected override GridControl.FilterMode GetSwitchedFilterMode() {
            return GridControl.FilterMode.Selected;
        }
    }
    #endregion

    #region Kommando für Filter geänderter Datensätze

    /// <summary>
    /// Filter für geänderte Datensätze
    /// </summary>
    internal class CommandFilterModified : CommandFilterMode {

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="c"></param>
        public CommandFilterModified(IContainer c)
            : base(c, GridControlCommands_Resources.CommandFilterModifiedDesc) {
        }


        /// <inheritdoc/>
        protected override string GetXamlImageContent() {
            return BriveVik.Common.Resources.ModifiedFilter;
        }


        /// <inheritdoc/>
        protected override GridControl.FilterMode GetSwitchedFilterMode() {
            return GridControl.FilterMode.Modified;
        }


        /// <summary>
        /// Aktuelle Verfügbarkeit berechnen
        /// </summary>
        /// <returns></returns>
        protected override bool CalcVisible() {

            bool retVal = base.CalcVisible();
            if(retVal == true) {
                // The modified-records mode is offered only when the grid enables it. Without a
                // control it stays hidden.
                return this.GridControl?.ShowFilterModified ?? false;
            }

            return false;
        }
    }

    #endregion

    #region Kommando für letzten Filter


    /// <summary>
    /// Letzten Filter setzen.
    /// </summary>
    public class CommandLastFilter : GridControlCommand {

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="c"></param>
        public CommandLastFilter(IContainer c)
            : base(c, GridControlCommands_Resources.CommandLastFilterDesc) {
        }


        /// <inheritdoc/>
        protected override string GetXamlImageContent() {
            return BriveVik.Common.Resources.PreviousFilter;
        }


        /// <inheritdoc/>
        protected override bool CalcEnabled() {

            bool retVal = base.CalcEnabled();
            if(retVal == true) {
                // Enabled only when the grid has a previous filter to restore.
                return this.GridControl?.IsLastFilterAvailable ?? false;
            }

            return false;
        }


        /// <inheritdoc/>
        protected override void OnExecute(GridControl gridControl) {
            if(gridControl == null)
                return;

            gridControl.SetLastFilter();
        }
    }

    #endregion

    #region Kommando Filter zurücksetzen


    /// <summary>
    /// Kommando Filter zurücksetzen
    /// </summary>
    public class CommandRemoveFilter : GridControlCommand {

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="c"></param>
        public CommandRemoveFilter(IContainer c)
            : base(c, GridControlCommands_Resources.CommandRemoveFilterDesc) {
        }


        /// <summary>
        /// Wird von abgeleiteten Klassen überschrieben.
        /// </summary>
        /// <returns></returns>
        protected override string GetXamlImageContent() {
            return BriveVik.Common.Resources.RemoveFilter;
        }


        /// <inheritdoc/>
        protected override bool CalcEnabled() {

            bool retVal = base.CalcEnabled();
            if(retVal == true) {
                // Enabled only while a filter is active, because there is nothing to reset
                // otherwise.
                return this.GridControl?.FilterEnabled ?? false;
            }

            return false;
        }


        /// <inheritdoc/>
        protected override void OnExecute(GridControl gridControl) {

            if(gridControl == null)
                return;

            gridControl.RemoveFilter();
        }
    }

    #endregion

    #region Basisklasse Kommando switchender Filtermode

    /// <summary>
    /// Basisklasse für Kommandos, die zwischen verschiedenen Filtermodes schalten.
    /// </summary>
    public abstract class CommandFilterMode : GridControlCommand {

        /// <summary>
        /// Wird von abgeleiteten Klassen überschrieben.
        /// </summary>
        /// <returns></returns>
        protected abstract GridControl.FilterMode GetSwitchedFilterMode();


        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="c"></param>
        /// <param name="text"></param>
        public CommandFilterMode(IContainer c, string text)
            : base(c, text) {
        }


        /// <inheritdoc/>
        protected override bool CalcChecked() {

            if(this.GridControl == null) {
                return false;
            }

            // The mode is tested as a flag set. It counts as checked only when all bits of this
            // command's mode are set in the current mode.
            GridControl.FilterMode filterMode = GetSwitchedFilterMode();

            // Bestimmen, ob der switchende Filter gesetzt ist
            bool bChecked = (GridControl.CurrentFilterMode & filterMode) == filterMode;
            return bChecked;
        }


        /// <inheritdoc/>
        protected override void OnExecute(GridControl gridControl) {

            if(gridControl == null)
                return;

            // This is a toggle. If the mode is already set, it goes back to Normal. Otherwise it
            // switches to this mode alone, and other mode bits are not combined with it.
            GridControl.FilterMode filterMode = GetSwitchedFilterMode();

            // Filterflags bestimmen
            bool bChecked = (GridControl.CurrentFilterMode & filterMode) == filterMode;

            // aktuellen Filterstatus anpassen
            GridControl.FilterMode newMode
                = (bChecked == true) ? GridControl.FilterMode.None : filterMode;

            // The new mode is applied to the control passed in. The check above reads the mode
            // through GridControl.
            gridControl.SetFilterMode(newMode);
        }
    }

    #endregion

    #region Kommando Eigenschaftendialog anzeigen

    /// <summary>
    /// Kommando Eigenschaftendialog anzeigen
    /// </summary>
    public class CommandShowPropertiesDialog : GridControlCommand {

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="c"></param>
        public CommandShowPropertiesDialog(IContainer c)
            : base(c, GridControlCommands_Resources.CommandShowPropertiesDialogDesc + "...") {
        }


        /// <inheritdoc/>
        protected override string GetXamlImageContent() {
            return BriveVik.Common.Resources.Optionen;
        }


        /// <inheritdoc/>
        protected override void OnExecute(GridControl gridControl) {
            if(gridControl == null)
                return;

            gridControl.ShowPropertiesDialog();
        }
    }

    #endregion
}
