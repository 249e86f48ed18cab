/*
 * Builds a map analysis and places it by fitting analyses into the ElementFactory contract. Create
 * asks a lazily built AnalyseFactory for an instance of the chosen derivative's implementing type
 * and then initializes it with the stored edit settings. Insert adds the analysis to the document,
 * checks that its layer ended up in the intended container and opens its property window.
 * Document, Derivat and AnalysisEditSettings must all be set before Create, and the settings are
 * filled by the Init extension. CanInsertInto accepts only the map that the settings' geocoder
 * coupling points to.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Easymap.App.Analysen.Factory;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Common.Data;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special;
using System;
using BriveVik.Easymap.App.Analysen.PropertyPages;

namespace BriveVik.Easymap.App.Factories.Dialogs.PageSelectDropTableModeInternals
{
    /// <summary>
    /// Diese Klasse ist eigentlich eine Vorlage, wie die tatsächliche (eigentliche) ElementFactory aufgebaut werden müsste.
    /// Es wird die Anlage von Analysen gezeigt.
    /// Weil die Analysen unerschiedliche Provider benötigen und die Anlage von Analysen noch nicht alle verwendeten Konzepte der
    /// ElementFactory unterstützt, werden nur die Methoden überschrieben, die für die Anlage von Analysen unabdingbar sind.
    ///
    /// Der Konstruktionsschritt muss interaktiv erfolgen, dies bietet die Methode Create. Leider gibt es Probleme mit der Kopplung.
    /// Der Default-Geocoder ist auf der Karte noch nicht vorhanden. Gebraucht wird aber auch der Geocoder, der die Quelle enthält.
    /// </summary>
    internal class AnalysisFakeElementFactory: ElementFactory
    {
        #region Members

        /// <summary>
        /// Backing field for AnalyseFactory; it stays null until first use, so the factory is built
        /// with the Document current at that moment.
        /// </summary>
        AnalyseFactory _analyseFactory;

        #endregion

        #region Properties

        /// <summary>
        /// Nur zum internen Informationsabruf
        /// </summary>
        public EMDocument Document { get; set; }
        public AnalyseDerivat Derivat { get; set; }
        public AnalysisEditSettings AnalysisEditSettings { get; set; }
        /// <summary>
        /// Creates the AnalyseFactory from Document on first access and reuses it afterwards, so a
        /// later change of Document does not reach an already built factory.
        /// </summary>
        private AnalyseFactory AnalyseFactory
        {
            get
            {
                if (_analyseFactory == null)
                {
                    _analyseFactory = new AnalyseFactory(Document);
                }
                return _analyseFactory;
            }
        }

        #endregion

        #region Methoden

        /// <summary>
        /// The factory argument is not read; InternalCreateAndInsert passes null. All three
        /// preconditions are checked before anything is created, so a missing Document, Derivat or
        /// AnalysisEditSettings throws InvalidOperationException without side effects.
        /// </summary>
        public override object Create(WindowlessComponentFactory factory)
        {
            if (Document == null)
                throw new InvalidOperationException("Document == null");
            if (Derivat == null)
                throw new InvalidOperationException("Derivat == null");
            if (AnalysisEditSettings == null)
                throw new System.InvalidOperationException("AnalysisEditSettings == null");

            Analysis analyse = null;
            // Type and init flag are written on the shared AnalyseFactory before every Create, so
            // values from an earlier call cannot leak into this one.
            AnalyseFactory.AnalysisType = Derivat.ImplementingType;
            AnalyseFactory.ImmediateAnalysisInitialize = Derivat.InitAnalysis;
            analyse = AnalyseFactory.Create();
            if (analyse == null)
                throw new System.InvalidOperationException("Erzeugen der Analyse fehlgeschlagen");
            // Initialization runs after creation, which is when the analysis receives the data
            // source, geocoder coupling and preselected columns that Init placed in the edit
            // settings.
            AnalyseFactory.InitializeAnalysis(analyse, AnalysisEditSettings);
            return analyse;
        }

        /// <summary>
        /// Reads the geocoder coupling from whichever settings variant is stored. Map-based
        /// settings hold it directly, while record-based settings hold it inside GeocoderSettings,
        /// which may be null. Any other settings, or none, give null.
        /// </summary>
        private IGeocoderKopplungDefinition GetKopplungDef()
        {
            if (AnalysisEditSettings is MapBasedAnalysisEditSettings mb)
            {
                return mb.AnalyseGeocoderDefinition;
            }
            else if (AnalysisEditSettings is RecordBasedAnalysisEditSettings rb)
            {
                return rb.GeocoderSettings?.AnalyseGeocoderDefinition;
            }
            return null;
        }

        /// <summary>
        /// A missing coupling or map makes ga null, which equals only a null container. Otherwise
        /// the result is true only when ce is the map the coupling returns.
        /// </summary>
        public override bool CanInsertInto(WindowlessContainer ce)
        {
            var def = GetKopplungDef();
            var ga = def?.GetMap();
            return ga == ce;
        }

        /// <summary>
        /// Order matters here: the analysis is inserted first, then its layer is checked against
        /// ce, and the exception is thrown before any property window is shown. When no exception
        /// occurs the method returns true.
        /// </summary>
        public bool Insert(Analysis analyse, WindowlessContainer ce)
        {
            AnalyseFactory.Insert(analyse);
            if (!analyse.AnalyseLayer.IsChildOf(ce))
                throw new InvalidOperationException("Analyse wurde in falsche Karte eingefügt");

            PropertyPageHelper.ShowPropertyWindowAsync(Document, analyse, this.Document.Form).AssertCompleted();
            return true;
        }

        public override bool Insert(WindowlessComponent wc, WindowlessContainer ce)
        {
            throw new NotImplementedException();
        }

        public override bool Insert(WindowlessComponent wc, WindowlessContainer ce, BriveVik.Drawing.PointF Origin)
        {
            throw new NotImplementedException();
        }

        public override bool Insert(WindowlessComponent wc, WindowlessContainer ce, ParallelogramF Rect)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns false only when Create yields something that is not an Analysis; missing
        /// settings or a failed creation throw inside Create instead.
        /// </summary>
        private bool InternalCreateAndInsert(WindowlessContainer ce)
        {
            var analyse = Create(null) as Analysis;
            if (analyse == null)
                return false;
            return Insert(analyse, ce);
        }

        /// <summary>
        /// All three CreateAndInsert overloads share this path; the origin and parallelogram
        /// arguments are not passed on.
        /// </summary>
        public override bool CreateAndInsert(WindowlessContainer ce)
        {
            return InternalCreateAndInsert(ce);
        }

        public override bool CreateAndInsert(WindowlessContainer ce, BriveVik.Drawing.PointF Origin)
        {
            return InternalCreateAndInsert(ce);
        }

        public override bool CreateAndInsert(WindowlessContainer ce, ParallelogramF par)
        {
            return InternalCreateAndInsert(ce);
        }

        public override Type GetInnerType()
        {
            throw new NotImplementedException();
        }

        public override object InnerObject { get; set; }
        #endregion
    }
}
