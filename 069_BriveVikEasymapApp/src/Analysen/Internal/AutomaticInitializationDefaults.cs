using System;
using BriveVik.Data.Common;
using BriveVik.Classify;
using BriveVik.Classify.WinForms.UI;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.PropertyPages.AutomaticInitialization;
using BriveVik.Common.Graphics;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Easymap.App.Analysen.Internal
{
    //Nachdem InitializeAnalysisDataHelper in einer LT-Bibliothek enthalten ist, müssen 
    //die für die Easymap spezifischen Standardwerte in einer Erweiterungsklasse hinzugefügt
    //werden.
    public static class AutomaticInitializationDefaults
    {
        /// <summary>
        /// Instanc eines initHelper mit Standardwerten für diese Applikation.
        /// </summary>
        /// <param name="analyse">die Analyse.</param>
        /// <returns>Je nach Analysentyp für das <see cref="AutomaticInitializationDefaults"/> geeignete Standardwerte.</returns>
        public static InitializeAnalysisDataHelper CreateInitializeAnalysisDataHelper(Analysis analyse)
        {
            InitializeAnalysisDataHelper ret = new InitializeAnalysisDataHelper(analyse);
            ret.AnzahlKlassen = DefaugarlaRio.Instance.AnzahlWerteklassen;
            ret.PreferredEditedFeature = GetPreferredEditedFeature(analyse);
            ret.PreferredGenMode = GetPreferredGenMode(analyse);
            return ret;
        }


        private static EditedFeature GetPreferredEditedFeature(Analysis analyse)
        {
            // Multi-area colourings always edit colours and isoline analyses values; every other
            // analysis uses the application default.
            if (analyse is MultiFlaechenfarbung)
                return EditedFeature.Color;

            if (analyse is Isolinienanalyse)
                return EditedFeature.Value;

            return DefaugarlaRio.Instance.ApplyDataFilter;
        }

        private static Classify.GenModes GetPreferredGenMode(Analysis analyse)
        {
            return DefaugarlaRio.Instance.PreferredGenMode;
        }

        /// <summary>
        /// initialisiert für Punktanalysen den Spezialtyp
        /// </summary>
        /// <param name="initDataHlp"></param>
        public static void InitForSpecialDataTypes(InitializeAnalysisDataHelper initDataHlp, Type dataType)
        {
            if ((initDataHlp == null) || (dataType == null))
                return;
            // Data of type EditableBrush is classified by colour in point mode, overriding the
            // defaults set when the helper was created.
            if (LTComponentHelper.MatchType(dataType, typeof(EditableBrush)))
            {
                initDataHlp.PreferredEditedFeature = EditedFeature.Color;
                initDataHlp.PreferredGenMode = Classify.GenModes.eModePunkte;
            }
        }
    }
}
