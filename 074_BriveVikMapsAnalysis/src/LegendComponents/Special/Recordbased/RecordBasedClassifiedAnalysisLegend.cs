/*
 * Base for legends that show one aspect of a classified record-based analysis: color, size, form,
 * or all three combined. The aspect comes from the abstract GetEditedFeature and is fixed in the
 * constructor. When the analysis changes, OnAnalyseChanged binds it to its classified
 * implementation and fetches the classification for the aspect. It then sets a uniform brush or
 * image for the aspects not shown, an error text for an impossible combined legend and the data
 * column. Finally it rebuilds child elements when the change requires it. FormatValue and the
 * IClassifiedAnalysisLegend members read the same column, resolved by DataColumnIndex and
 * GetDaten.
 */
using System;
using System.Windows.Forms;
using BriveVik.Maps.Analysis.Common;
using System.Collections;
using System.Collections.Generic;
using BriveVik.Common;
using BriveVik.Data.Common;
using BriveVik.Maps.Analysis.LegendComponents.Special.Common;
using BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Classify;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Maps.Analysis.LegendComponents.WindowlessControls;
using BriveVik.Drawing;
using BriveVik.Common.Graphics;
using BriveVik.Common.Conversion;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls;
using BriveVik.Geometry;
using BriveVik.Common.Graphics.Text;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Recordbased
{
    public abstract class RecordBasedClassifiedAnalysisLegend : AnalyseLegend<RecordbasedAnalysis>,
        IClassifiedAnalysisLegend
    {
        /// <summary>
        /// Called from the constructor before any derived constructor body runs, so an override
        /// cannot use state set by its own constructor. The shown overrides return a constant.
        /// </summary>
        protected abstract EditedFeature GetEditedFeature();

        public RecordBasedClassifiedAnalysisLegend()
        {
            EditedFeature = GetEditedFeature();
        }

        private IKlassifizierteAnalyseImplementationProvider m_kaip = null;

        protected IKlassifizierteAnalyseImplementation KlassifizierteAnalyseImplementation
        {
            get
            {
                if (m_kaip == null)
                    return null;
                return m_kaip.AnalysisImplementation;
            }
        }

        private void InitNewAnalysis()
        {
            // Null when the analysis is missing or lacks the provider; only the second case
            // throws.
            m_kaip = m_analyse as IKlassifizierteAnalyseImplementationProvider;
            if (m_analyse != null && m_kaip == null)
                throw new ArgumentException("Analyse muss IKlassifizierteAnalyseImplementationProvider implementieren");
        }

      /// <summary>
        /// gibt den Index zu dieser Klasse zurück (in der Analyse) oder -1
        /// </summary>
        protected int EditedFeatureIndex
        {
            get
            {
                if (m_kaip == null)
                    return -1;

                for (int i = 0; i < KlassifizierteAnalyseImplementation.Count; i++)
                {
                    // Bitwise overlap test against EditedFeature. A combined legend
                    // (Size|Color|Form) matches the first slot carrying any of the three flags.
                    // Without a match, slot 0 is returned rather than -1.
                    if ((KlassifizierteAnalyseImplementation.GetEditedFeature(i) & EditedFeature) != 0)
                        return i;
                }

                return 0;
            }
        }

        public int DataColumnIndex
        {
            get
            {
                if (EditedFeatureIndex >= m_analyse.DataColumnNames.Count || EditedFeatureIndex < 0)
                    return -1;
                string sColumn = m_analyse.DataColumnNames[EditedFeatureIndex];
                Column c = m_analyse.GeoReferencableSelectedTable.Columns[sColumn];
                // The position is taken from the column's own DataSource column list. A missing
                // column, or one without a DataSource, yields -1.
                return c == null ? -1 : c.DataSource == null ? -1 : c.DataSource.Columns.IndexOf(c) ;
            }
        }

        /// <summary>
        /// Classification for a given aspect. It serves the legend's own aspect and, through
        /// GetUniformBrush and GetUniformImage, the color and form aspects the legend does not
        /// show.
        /// </summary>
        private Klassifizierung GetAspectKlassifizierung(EditedFeature ef)
        {
            IKlassifizierteAnalyseImplementation kaip = KlassifizierteAnalyseImplementation;
            return kaip == null ? null : kaip.GetKlassifizierungByEditedFeature(ef, EditedFeatureMatchMode.Contained);
        }

        /// <summary>
        /// Offset added to DataColumnIndex in GetDaten. A negative override makes GetDaten return
        /// null or uniform data.
        /// </summary>
        protected virtual int FirstDataColumn
        {
            get { return 0; }
        }

        protected virtual IEnumerable GetDaten()
        {
            if (m_analyse == null || m_analyse.DataSource == null)
                return null;

            if (DataColumnIndex < 0 || FirstDataColumn < 0)
            {
                // With no resolvable column, an analysis without any data columns still gets
                // uniform data for the selected table's row count. In every other such case
                // nothing is shown.
                if (Analyse.DataColumnNames.Count == 0 && m_analyse.GeoReferencableSelectedTable != null)
                {
                    return MapBasedClassifiedAnalysisLegend.GetUniformData(m_analyse.GeoReferencableSelectedTable.Count);
                }

                return null;
            }
            else
            {
                // The offset column must exist. With 5 columns, DataColumnIndex 3 and
                // FirstDataColumn 1 give column 4, while FirstDataColumn 2 would give 5 and return
                // null.
                return m_analyse.GeoReferencableSelectedTable.Columns.Count <= (DataColumnIndex + FirstDataColumn) ||
                       DataColumnIndex < 0 || FirstDataColumn < 0
                    ? null
                    : m_analyse.GeoReferencableSelectedTable.Columns[DataColumnIndex + FirstDataColumn];
            }
        }

        protected virtual string GetErrorText()
        {
            // Only the combined legend with all three flags reports an error, and only when no
            // data column or no classification for the combined feature is found. The message
            // embeds the caption text from the implementation.
            if (EditedFeature == (EditedFeature.Size | EditedFeature.Color | EditedFeature.Form))
            {
                if (DataColumnIndex < 0 || GetAspectKlassifizierung(EditedFeature) == null)
                {
                    string s = KlassifizierteAnalyseImplementation.GetCaptionEnum();

                    return String.Format(BaseLegendComponent_Resources.Err_FmtKombilegendeNichtMoeglich, s);
                }
            }

            return null;
        }

        /// <summary>
        /// Decides whether child elements must be rebuilt. It returns true as soon as any argument
        /// reports a formatting change, a classification change, or a data change while the
        /// classification is classless and sample values are not manual. Arguments that are not
        /// AnalysisEventArgs are skipped.
        /// </summary>
        protected virtual bool OnAnalyseChanged_MustInsertChildElements(IEnumerable<LTComponentChangedEventArgs> args)
        {
            foreach (LTComponentChangedEventArgs arg in args)
            {
                AnalysisEventArgs aea = arg as AnalysisEventArgs;

                if (aea != null && ((aea.ChangeType & AnalysisChangeType.FormattingChanged) ==
                                    AnalysisChangeType.FormattingChanged))
                {
                    return true;
                }
                if (aea != null && ((aea.ChangeType & AnalysisChangeType.KlassifizierungChanged) ==
                                    AnalysisChangeType.KlassifizierungChanged))
                {
                    return true;
                }

                if (aea != null && aea.IsDataChange && Klassifizierung != null &&
                    Klassifizierung.Klassenlos && !LegendSampleValueMode.IsManual())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Brush of the color classification, given to size and form legends in OnAnalyseChanged;
        /// null when no color classification exists.
        /// </summary>
        protected virtual Brush GetUniformBrush()
        {
            Klassifizierung k = GetAspectKlassifizierung(EditedFeature.Color);
            return k == null ? null : k.GetUniformBrush();
        }

        /// <summary>
        /// Tag of the form classification, given to size and color legends as their uniform image;
        /// null when no form classification exists.
        /// </summary>
        protected virtual object GetUniformImage()
        {
            Klassifizierung k = GetAspectKlassifizierung(EditedFeature.Form);
            return k == null ? null : k.GetUniformTag();
        }

        protected override void OnAnalyseChanged(IEnumerable<LTComponentChangedEventArgs> args)
        {
            // Binding must come first so that base handling and the lookups below see the new
            // implementation. Its exception for an unsupported analysis is thrown outside the try
            // block and so reaches the caller.
            InitNewAnalysis();
            base.OnAnalyseChanged(args);

            if (m_analyse == null)
                return;

            Klassifizierung k = GetAspectKlassifizierung(EditedFeature);
            try
            {
                // BeginInit and EndInit bracket the two uniform assignments, and EndInit runs even
                // if a getter throws.
                BeginInit();
                try
                {
                    // Each legend takes what it does not show itself. Size and form legends take
                    // the color brush, and size and color legends take the form image; the
                    // combined legend takes neither.
                    if (EditedFeature == EditedFeature.Size || EditedFeature == EditedFeature.Form)
                        UniformBrush = GetUniformBrush();

                    if (EditedFeature == EditedFeature.Size || EditedFeature == EditedFeature.Color)
                        UniformImage = GetUniformImage();
                }
                finally
                {
                    EndInit();
                }

                ErrorText = GetErrorText();
                Klassifizierung = k;
                Daten = GetDaten();
                // Child elements are rebuilt only for the changes accepted by
                // OnAnalyseChanged_MustInsertChildElements.
                if (OnAnalyseChanged_MustInsertChildElements(args))
                {
                    InsertChildElements();
                }
            }
            catch (Exception ex)
            {
                // Any failure after binding is traced and reported instead of rethrown, so
                // properties assigned before the failure keep their new values.
                TraceHelper.TraceAndReportError(ex);
            }
        }

        protected override string FormatValue(object obj)
        {
            // Without a data source or resolved column, the raw ToString is used, with empty text
            // for null.
            if (m_analyse == null || m_analyse.DataSource == null || DataColumnIndex < 0)
            {
                return obj != null ? obj.ToString() : string.Empty;
            }
            else
            {
                if (obj == null)
                    return string.Empty;

                try
                {
                    // Formatting goes through the analysis for the resolved column. If that
                    // throws, ToString is the fallback.
                    return m_analyse.FormatValue(DataColumnIndex, obj);
                }
                catch
                {
                    return obj != null ? obj.ToString() : null;
                }
            }
        }

        public override Drawing.IImage GetIcon(IconProviderArgs args)
        {
            Drawing.IBitmap bmpOrg = null;

            // The combined legend reuses the form icon; any other flag combination yields no icon
            // and a null result.
            switch (EditedFeature)
            {
                case EditedFeature.Color:
                    bmpOrg = StaticIcons.GetFarblegendeIcon(args);
                    break;
                case EditedFeature.Size:
                    bmpOrg = StaticIcons.GetDiagrammgroessenlegendeIcon(args);
                    break;
                case EditedFeature.Form:
                    bmpOrg = StaticIcons.GetFormlegendeIcon(args);
                    break;
                case EditedFeature.Size | EditedFeature.Color | EditedFeature.Form:
                    bmpOrg = StaticIcons.GetFormlegendeIcon(args);
                    break;
            }

            if (bmpOrg == null)
                return null;

            return bmpOrg.GetLargerIcon(args.Size, Drawing.LargerIconFlags.TransparentLower | Drawing.LargerIconFlags.AntialiasedPixels | Drawing.LargerIconFlags.Multiline | Drawing.LargerIconFlags.TransparencyBackground, args.DrawingFactory);
        }

        public override bool UserCanSelectRectElementAppearance
        {
            get
            {
                // Only color and size legends let the user pick a row element appearance; form and
                // combined legends do not.
                return EditedFeature == EditedFeature.Color || EditedFeature == EditedFeature.Size;
            }
        }

        #region IClassifiedAnalysisLegend Members

        Analysis IClassifiedAnalysisLegend.Analyse
        {
            get { return Analyse; }
        }

        protected virtual string InternalGetDataColumnCaption()
        {
            // A caption exists only when GetDaten returns a real Column; uniform data or null give
            // a null caption.
            Column c = GetDaten() as Column;
            return c == null ? null : c.InnerMostColumnCaption;
        }

        string Common.IClassifiedAnalysisLegend.DataColumnCaption
        {
            get
            {
                return InternalGetDataColumnCaption();
            }
        }

        #endregion
    }
}
