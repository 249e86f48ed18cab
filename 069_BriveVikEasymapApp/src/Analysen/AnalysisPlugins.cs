/*
 * Declares shared types for analysis plugins: a callback that filters geographic layers, a
 * three-state availability for derived analyses, a choice between hiding and disabling unlicensed
 * analyses, and a license hook that decides whether a document may create an analysis.
 */
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents;
using System.Windows.Controls;
using System.Windows.Forms;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Analysen.Bindings;
using GeographicLayer = BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer;

#nullable enable
namespace BriveVik.Easymap.App.Analysen {
    public delegate bool LayerFilterDelegate(GeographicLayer gl);

    public enum DerivatAvailabilities {
        Default = 0,
        /// <summary>
        /// Available is an alias of Default, so both compare equal and both have the value 0.
        /// </summary>
        Available = Default,
        Hidden = 1,
        Disabled = 2
    }

    internal enum AnalysisNotLicensedDisplayModes {
        Hide = 0,
        ShowDisabled = 1
    }

    internal interface IAnalysisCustomInstertionLicense {
        bool AllowCreateAnalysis(EMDocument doc);
        AnalysisNotLicensedDisplayModes GetAnalysisNotLicensedDisplayMode();
    }

}
