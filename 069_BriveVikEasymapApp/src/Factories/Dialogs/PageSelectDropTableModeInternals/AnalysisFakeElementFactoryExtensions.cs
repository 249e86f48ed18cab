/*
 * Fills an AnalysisFakeElementFactory with edit settings that are built at runtime from geocoder
 * couplings and data-inspection options, values that cannot be stored in the factory ahead of
 * time. Init reads the Derivat already set on the factory and lets GetAnalysisEditSettings choose
 * record-based or map-based settings. It then attaches the preselected columns and stores the
 * result on the factory, whose Create requires it.
 */
using System;
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common.Data;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;

namespace BriveVik.Easymap.App.Factories.Dialogs.PageSelectDropTableModeInternals
{
    /// <summary>
    /// Eine nicht statisch serialisierbare Befüllung kann nicht direkt und statisch vorab im Factory hinterlegt werden.
    /// Eine Möglichkeit ist die Verknüpfung einer temporären(!) Fake-Factory mit nicht serialisierbaren Werte(n).
    /// </summary>
    static class AnalysisFakeElementFactoryExtensions
    {
        #region Members

        /// <summary>
        /// The implementing type of the derivative decides the variant. If it matches
        /// RecordbasedAnalysis, the settings get the data source, options, primary coupling, the
        /// coupling's map and, if given, the second coupling. Otherwise map-based settings get only
        /// the data source, options and primary coupling, and kopplungDefinition2 is dropped. A
        /// null derivat or primary coupling throws ArgumentNullException.
        /// </summary>
        private static AnalysisEditSettings GetAnalysisEditSettings(AnalyseDerivat derivat,
                                                                    DataInspectionOps dataInspectionOptions,
                                                                    IGeocoderKopplungDefinition kopplungDefinition,
                                                                    IGeocoderKopplungDefinition kopplungDefinition2)
        {
            if (derivat == null)
                throw new ArgumentNullException("derivat");
            if (kopplungDefinition == null)
                throw new ArgumentNullException("kopplungDefinition");

            var musEbene = BriveVik.Common.ComponentModel.LTComponentHelper.MatchType(derivat.ImplementingType, typeof(RecordbasedAnalysis));
            if (musEbene)
            {
                var recordBasedSetting = new RecordBasedAnalysisEditSettings();
                recordBasedSetting.DataSource = kopplungDefinition.DataSource;
                recordBasedSetting.DataInspectionOptions = dataInspectionOptions;
                // GeocoderSettings and GeocoderSettings2 are written through directly, so they
                // must already exist on a new RecordBasedAnalysisEditSettings.
                recordBasedSetting.GeocoderSettings.AnalyseGeocoderDefinition = kopplungDefinition;
                recordBasedSetting.Map = kopplungDefinition.GetMap();
                var geData = kopplungDefinition2;
                if (geData != null)
                {
                    recordBasedSetting.GeocoderSettings2.AnalyseGeocoderDefinition = geData;
                }
                return recordBasedSetting;
            }

            var mapBasedSettings = new MapBasedAnalysisEditSettings();
            mapBasedSettings.DataSource = kopplungDefinition.DataSource;
            mapBasedSettings.DataInspectionOptions = dataInspectionOptions;
            mapBasedSettings.AnalyseGeocoderDefinition = kopplungDefinition;
            return mapBasedSettings;
        }

        /// <summary>
        /// Derivat must be set on the factory before Init is called, otherwise
        /// InvalidOperationException is thrown. Calling Init again replaces the earlier settings.
        /// </summary>
        public static void Init(this AnalysisFakeElementFactory fakeElementFactory,
            DataInspectionOps dataInspectionOptions, IGeocoderKopplungDefinition kopplungDefinition,
            IGeocoderKopplungDefinition kopplungDefinition2, IEnumerable<Column> preselectedDataColumns)
        {
            var derivat = fakeElementFactory.Derivat;
            if (derivat == null)
                throw new InvalidOperationException("Derivat muss zuvor gesetzt sein.");

            AnalysisEditSettings aes = GetAnalysisEditSettings(derivat, dataInspectionOptions, kopplungDefinition, kopplungDefinition2);

            // The columns are stored as given, so null is passed on unchanged.
            aes.PreselectedDataColumns = preselectedDataColumns;

            fakeElementFactory.AnalysisEditSettings = aes;
        }
        #endregion
    }
}
