/*
 * Base for legends of map-based classified analyses; a derived class chooses the edited feature
 * (area, diagram, symbol or combined) through GetEditedFeature. On each analysis change it
 * requires the analysis to implement IKlassifizierteAnalyseImplementationProvider, then resolves
 * the classification and data column for that feature. It also borrows the uniform brush or symbol
 * from sibling features and sets an error text. Child elements are rebuilt only for formatting
 * changes or for data changes of a classless classification in data mode. Formatting changes that
 * arrive without an event are found by formatting a test value and comparing it with the previous
 * result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Maps.Analysis.LegendComponents.Special.Common;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.WindowlessComponents;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased
{
    /// <summary>
    /// Basisklasse für Legenden zu Analysen vom Typ BriveVik.Maps.Mapbased.MapBasedClassified
    /// </summary>
    public abstract class MapBasedClassifiedAnalysisLegend : AnalyseLegend<MapBasedAnalysis>, IClassifiedAnalysisLegend
    {
        /// <summary>
        /// Von abgeleiteten Klassen zu implementierende Abfrage der Art des Editierobjekts.
        /// </summary>
        protected abstract EditedFeature GetEditedFeature();
        /// <summary>
        /// Obtained by casting the current analysis in InitNewAnalysis; null when no analysis is
        /// bound.
        /// </summary>
        IKlassifizierteAnalyseImplementationProvider m_kaip;

        /// <summary>
        /// Initialisiert eine MapBasedClassifiedAnalysisLegend.
        /// </summary>
        public MapBasedClassifiedAnalysisLegend()
        {
            // Called from the base constructor path, so the override runs before any derived
            // constructor body and must not rely on derived fields.
            EditedFeature = GetEditedFeature();
        }

        protected IKlassifizierteAnalyseImplementation KlassifizierteAnalyseImplementation
        {
            // Null when no provider is bound, which the callers treat as having no data and no
            // classification.
            get { return m_kaip?.AnalysisImplementation; }
        }

        /// <summary>
        /// Versucht Schnittstelle IKlassifizierteAnalyseImplementationProvider
        /// </summary>
        void InitNewAnalysis()
        {
            // A null analysis leaves no provider and does not throw; an analysis without the
            // interface raises ArgumentException.
            m_kaip = m_analyse as IKlassifizierteAnalyseImplementationProvider;
            if ((m_analyse != null) && (m_kaip == null))
                throw new ArgumentException("Analyse muss IKlassifizierteAnalyseImplementationProvider implementieren");
        }

        /// <summary>
        /// Ruft den Index der Datenspalte bezogen auf Columns der Analyse ab.
        /// </summary>
        public int DataColumnIndex
        {
            get
            {
                // Gives -1 without an implementation; otherwise it is the index of the aspect that
                // contains the edited feature.
                var imp = KlassifizierteAnalyseImplementation;
                if (imp == null)
                    return -1;
                else
                    return KlassifizierteAnalyseImplementationExtensions.GetAspectIndexByEditedFeature(imp, EditedFeature, EditedFeatureMatchMode.Contained);
            }
        }

        /// <seealso cref="IClassifiedAnalysisLegend.Analyse" />
        BriveVik.Maps.Analysis.Analysis IClassifiedAnalysisLegend.Analyse { get { return this.Analyse; } }

        Klassifizierung GetAspectKlassifizierung(EditedFeature ef)
        {
            var imp = KlassifizierteAnalyseImplementation;
            if (imp == null) return null;

            return KlassifizierteAnalyseImplementationExtensions.GetKlassifizierungByEditedFeature(imp, ef, EditedFeatureMatchMode.Contained);
        }

		/// <summary>Im Nonstandard-Fall liegen die ersten Datenspalten woanders oder gar nicht vor.</summary>
		protected virtual int FirstDataColumn { get { return 1; } }

		///<summary>Erzeugt N-mal den Wert 1.</summary>
		internal static IEnumerable GetUniformData(int nCount)
        {
            // Yields the boxed value 1.0 once per row; a count of zero or less yields nothing.
            for (int i = 0; i < nCount; i++)
            {
                yield return 1.0;
            }
        }

        /// <summary>
        /// Ruft Datenspalte der Analyse ab.
        /// </summary>
        protected virtual IEnumerable GetDaten()
        {
            var idx = DataColumnIndex;
            if (idx < 0)
                return null;

            // Example: aspect index 0 with FirstDataColumn 1 reads column 1, so the table needs at
            // least 2 columns. With fewer, an analysis with no data column names gets uniform 1.0
            // values per row, and any other analysis gets null.
            if (m_analyse.GeoSelectedTable.Columns.Count <= idx + FirstDataColumn)
            {
				// Sonderfall: Keine Daten vorhanden, denn sowohl DataColumnNameList als auch
				// m_analyse.GeoSelectedTable.Columns sind leer. Beispiel: Einfache Standardanalysen -
				// Für Flächenfärbungen, Symbole und Diagramme ist dann nur die Klassifizierung verfügbar.
				// Es würden NullReferenceExceptions ausgelöst, wenn Daten verlangt wird.
                if (Analyse.DataColumnNames.Count == 0)
                {
					return GetUniformData(m_analyse.GeoSelectedTable.Count);
                }

                return null;
            }

            return m_analyse.GeoSelectedTable.Columns[idx + FirstDataColumn];
        }

        protected virtual string GetErrorText()
        {
            // Only a combined legend can fail here, when its feature has no data column or no
            // classification.
            if( this.EditedFeature == EditedFeature.Combined )
            {
                if( (DataColumnIndex < 0) || (GetAspectKlassifizierung( this.EditedFeature ) == null) )
                {
                    var caption = KlassifizierteAnalyseImplementationHelper.GetCaptionEnum(this.KlassifizierteAnalyseImplementation);
                    
                    return string.Format(BaseLegendComponent_Resources.Err_FmtKombilegendeNichtMoeglich, caption);
                }
            }
            return null;
        }

		/// <summary>
		/// Prüft, ob bei gegebenen Ereignissen in den Kindkomponenten eingetragen werden muss.
		/// </summary>
        protected virtual bool OnAnalyseChanged_MustInsertChildElements( IEnumerable<LTComponentChangedEventArgs> args )
        {
			// Returns true at the first event that changes formatting, or at a data change while
			// the classification is classless and the sample mode is not manual.
			foreach (var a in args)
			{
				var analysisEventArgs = a as AnalysisEventArgs;
				if (analysisEventArgs != null &&
					(analysisEventArgs.ChangeType & AnalysisChangeType.FormattingChanged) == AnalysisChangeType.FormattingChanged)
				{
					return true;
				}

				// Wenn die Klassifizierung klassenlos ist und der Legendsample im Datenmodus ist, dann von den Daten abholen
                if (a is AnalysisEventArgs               && 
                    ((AnalysisEventArgs) a).IsDataChange &&
                    Klassifizierung != null                   && 
                    Klassifizierung.Klassenlos && !LegendSampleValueMode.IsManual())
				{
					return true;
				}
			}

			return false;
        }

        /// <summary>
        /// Nach der Analyse ausgeführt.
        /// </summary>
        protected override void OnAnalyseChanged( IEnumerable<LTComponentChangedEventArgs> args )
        {
            #region Von base aufgrufen

            // The provider is refreshed before the base handler, so everything that follows sees
            // the implementation of the current analysis; an ArgumentException here is not caught
            // below.
            InitNewAnalysis();

            base.OnAnalyseChanged(args);

            #endregion

			if (m_analyse == null)
				return;

            // Resolved before BeginInit, outside the try block.
            var klassifizierung = GetAspectKlassifizierung( EditedFeature );
            BeginInit();
			try
			{
				#region uniform Eigenschaften abholen

				// Diagram and symbol legends take the uniform brush of the area classification;
				// diagram and area legends take the uniform symbol of the symbol classification.
				if( ( EditedFeature == EditedFeature.Diagram ) || ( EditedFeature == EditedFeature.Symbol ) )
				{
					// Einheitlichen Pinsel der Flächenfärbung abholen.
					var friendKlassification = GetAspectKlassifizierung( EditedFeature.Area );
					if( friendKlassification != null )
						UniformBrush = KlassifizierungHelper.GetUniformBrush( friendKlassification );
				}

				if( ( EditedFeature == EditedFeature.Diagram ) || ( EditedFeature == EditedFeature.Area ) )
				{
					// Einheitliches Symbol abholen.
					var friendKlassification = GetAspectKlassifizierung( EditedFeature.Symbol );
					if( friendKlassification != null )
						UniformImage = KlassifizierungHelper.GetUniformTag( friendKlassification );
				}

                ErrorText = GetErrorText();
				#endregion

				// Set before the rebuild checks, because those checks and the test value read
				// Klassifizierung.
				Klassifizierung = klassifizierung;

			    Daten = GetDaten();

                if (OnAnalyseChanged_MustInsertChildElements(args))
                {
                    InsertChildElements();
                }
				else
				{
                    // Runs only when no event demanded a rebuild; it also records the current
                    // formatted string for the next comparison.
                    if (HasChangedFormatting())
                    {
                        InsertChildElements();
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are traced and not rethrown, and EndInit still closes the BeginInit.
                TraceHelper.TraceError(ex, true);
            }
            finally
			{
				EndInit();
			}
        }

        /// <summary>
        /// Test value as last formatted; null until the first successful check.
        /// </summary>
        string m_lastFormattedString;

        protected override string FormatValue(object obj)
        {
            if (m_analyse == null)
            {
                return obj != null ? obj.ToString() : String.Empty;
            }
            // Formats through the analysis for this legend's data column, which can be -1.
            return m_analyse.FormatValue(DataColumnIndex, obj);
        }

	    object GetSomeFormattingTestValue()
	    {
	        // The test value is "Test" for string data, 1.0 for primitive types and null
	        // otherwise, which skips the check.
	        var dtt = Klassifizierung?.DataType;
	        if (dtt == null)
	            return null;
	        if (Klassifizierung.DataType == typeof(string))
	            return "Test";

	        return Klassifizierung.DataType.IsPrimitive
	            ? 1.0
	            : null;
	    }

	    bool HasChangedFormatting() 
        {            
            try
            {
                var someTestData = GetSomeFormattingTestValue();
                if (someTestData == null)
                {
                    return false;
                }

                var currentString = FormatValue( someTestData );
                // The first check only records the string and reports false. Example: "1,00"
                // recorded before and "1,0" now gives true.
                bool changed = m_lastFormattedString != null && !m_lastFormattedString.Equals( currentString );

                // Stored on every successful check, so one formatting change triggers a single
                // rebuild.
                m_lastFormattedString = currentString;

                return changed;
            }
            catch
            {
            }

            // Reached when formatting throws; the recorded string stays unchanged.
            return false;
        }

        /// <seealso cref="IAnalysisBasedLegend.GetIcon" />
        public override IImage GetIcon( IconProviderArgs args )
        {
            IBitmap b = null;

            // Combined uses the symbol icon; any other feature has no icon, and null is returned.
            switch( EditedFeature )
            {
                case EditedFeature.Area:
                    b = StaticIcons.GetFarblegendeIcon( args );
                    break;
                case EditedFeature.Diagram:
                    b = StaticIcons.GetDiagrammgroessenlegendeIcon( args );
                    break;
                case EditedFeature.Symbol:
                    b = StaticIcons.GetFormlegendeIcon( args );
                    break;
                case EditedFeature.Combined:
                    b = StaticIcons.GetFormlegendeIcon( args );
                    break;
            }

            if (b == null)
                return null;

            // Scales the icon to the requested size, keeping the aspect ratio, anchored top-left
            // and pixelized.
            return b.GetLargerIcon( args.Size, 
                LargerIconFlags.MaintainAspectRatio | LargerIconFlags.NorthWest |
                LargerIconFlags.Pixelized | 
                LargerIconFlags.ZoomOut,args.DrawingFactory );
        }

        /// <summary>
        /// Ruft ab, ob RectElement-Eigenschaften eingestellt werden dürfen.
        /// </summary>
		public override bool UserCanSelectRectElementAppearance
		{
			get
			{
	            // Only area and diagram legends allow their rect-element appearance to be chosen.
	            return ( ( EditedFeature == EditedFeature.Area ) || ( EditedFeature == EditedFeature.Diagram ) );
            }
        }

        string IClassifiedAnalysisLegend.DataColumnCaption
        {
			get { 
			// Null when the data is not a Column, for example uniform data or a missing column.
			var dc = GetDaten() as Column;
				if (dc != null) return dc.InnerMostColumnCaption;
				return null;
			}
		}
    }
}
