/*
 * Declares the value sets behind the global settings: default window arrangement, visual style,
 * interface language, unit system, autosave interval, backup policy, geo-editor mode and how
 * selected data is applied. Every member has an explicit number, so a stored value maps back to
 * the same member even if members are reordered.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Dialogs;
using BriveVik.Easymap.App.Dialogs.ToolbarAnpassen;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories.Dialogs;
using BriveVik.Easymap.App.MapDLL;
using BriveVik.Easymap.App.Printing;
using BriveVik.Maps.Providers;
using BriveVik.Services;
using BriveVik.WindowlessComponents;
using Microsoft.Win32;
using System.Drawing.Printing;
using System.Media;
using System.Threading;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using BriveVik.WinApi;
using BriveVik.Easymap.App.Analysen.Factory;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Easymap.GlobalSettingsClasses;
using BriveVik.Common.Winforms;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.WindowlessComponents;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Data.Common;
using BriveVik.Maps.Analysis;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Easymap.App.Export.Legendenbeschreibung;
using BriveVik.Easymap.App.Export;
using System.Drawing.Drawing2D;

#nullable enable

namespace BriveVik.Easymap.GlobalSettingsClasses {
    public enum EMStandardAnordnung {
        Std1 = 0,
        Std2 = 1,
        KarteUndDaten = 2,
        KarteUndSteuerung = 3,
        KarteMaximiert = 4
    }

    public enum EMVisualStyle : int {
        Klassisch = 0,
        Bunt = 1,
        Weiss = 2,
        Dunkelgrau = 3,
        Schwarz = 4
    }

    /// <summary>
    /// Values are 1031 and 1033 with no 0 member, so default(EMLanguage) and any other stored
    /// number match no language.
    /// </summary>
    public enum EMLanguage {
        de = 1031,
        en = 1033
    }

    public enum EMDisplayUnitSets {
        Metric = 0,
        AngloAmerican = 1
    }

    /// <summary>
    /// Each value is the minute count in the member's name, for example Min15 = 15; No is 0 and
    /// also the default.
    /// </summary>
    public enum AutosaveEnum {
        No = 0,
        Min5 = 5,
        Min10 = 10,
        Min15 = 15,
        Min30 = 30,
        Min60 = 60
    }

    public enum CreateBackupsEnum {
        No = 0,
        One = 1,
        All = 2
    }

    /// <summary>
    /// On is 0, so an unset value means On.
    /// </summary>
    public enum GeoEditorModusOptions {
        On = 0,
        Off = 1,
        Off_NoButton = 2
    }

    /// <summary>
    /// None is 0, so an unset value applies nothing.
    /// </summary>
    public enum ApplySelectedDataModes {
        None = 0,
        ColorClassified = 1,
        ColorContinous = 2,
        SizeClassified = 3,
        SizeProportional = 4
    }

}
