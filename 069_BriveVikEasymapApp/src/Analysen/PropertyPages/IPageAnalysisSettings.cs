/*
 * Contracts for analysis property pages. A settings page creates initial settings and holds the
 * current settings plus an optional editing controller. A derivative page carries the selected
 * derivative, its Analyseninformation and base type, and raises RequestInsertDerivat, whose
 * handler type is declared here too.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Analysis;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special;
#nullable enable
namespace BriveVik.Easymap.App.Analysen.PropertyPages {
    public interface IPageAnalysisSettings {
        AnalysisEditSettings CreateInitialSettings();

        BriveVik.Easymap.Controls.Kopplung.EditController.IEMEditingController? AnalysisEditingController { get; set; }

        AnalysisEditSettings Settings { get; set; }

        /// <summary>
        /// The data source must be initialized before calling this method
        /// </summary>
        void PreselectItems();
    }

    internal interface IInitializeDerivatPage {
        AnalyseDerivat SelectedAnalysis { get; set; }

        Analyseninformation Analyseninformation { get; set; }

        string AnalysisBaseType { get; set; }

        event InsertDerivatEventHandler RequestInsertDerivat;
    }

    public delegate void InsertDerivatEventHandler(object sender, InsertDerivatEventArgs e);
}
