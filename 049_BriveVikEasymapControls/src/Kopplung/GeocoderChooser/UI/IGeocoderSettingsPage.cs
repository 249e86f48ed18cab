using BriveVik.Common.UIElements;
using BriveVik.Data.Common;
using BriveVik.Easymap.Controls.Kopplung.EditController;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.WindowlessComponents.Special.Predefined;

using System;

namespace BriveVik.Easymap.Controls.Kopplung.GeocoderChooser.UI
{
    /// <summary>
    /// Result of checking a geocoder's settings page.
    /// </summary>
    public enum GeocoderSettingsStates : int
    {
        Valid, Bad, Invalid
    }

    /// <summary>
    /// Einstellungsseite für eine Instanz von IGeocoderComponent
    /// </summary>
    public interface IGeocoderSettingsPage
    {
        /// <summary>
        /// The geocoder type that this page edits.
        /// </summary>
        Type GetGeocoderType();

        IGeocoderComponent Geocoder { get; set; }

        /// <summary>
        /// Typed as object, so any table representation is accepted here.
        /// </summary>
        object Table { get; set; }

        GeographicArea Map { get; set; }

        string LabelTabelleText { get; set; }

        /// <summary>
        /// Controls whether the user may choose a different table on this page.
        /// </summary>
        bool AllowChangeTable { get; set; }

        string LabelKarteText { get; set; }

        /// <summary>
        /// Controls whether the user may choose a different map on this page.
        /// </summary>
        bool AllowChangeMap { get; set; }

        /// <summary>
        /// Filter, ob die Spalte im Settings-Dialog angezeigt werden darf.
        /// </summary>
        Predicate<Column> ColumnFilter { get; set; }

        UITypeDescriptor TableDescriptor { get; set; }

        /// <summary>
        /// Initialisiert die Controls mit den gesetzen Geocoder-Daten 
        /// </summary>
        void FillControls();

        /// <summary>
        /// Reports whether the current settings are valid, bad or invalid.
        /// </summary>
        GeocoderSettingsState GetGeocoderSettingsState();

        IEMEditingController EditingController { get; set; }

        /// <summary>
        /// Raised when the page's geocoder changes.
        /// </summary>
        event EventHandler GeocoderChanged;
    }
    
}
