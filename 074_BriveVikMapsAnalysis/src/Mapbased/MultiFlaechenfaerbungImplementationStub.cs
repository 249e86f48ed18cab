/*
 * Adapts a MultiFlaechenfarbung to the classified-analysis interface by exposing two
 * classifications. Index 0 is its Klassifizierung, edited as colors. Any other index is its
 * KlassifizierungHatchWidths, edited as sizes. GetEditor builds an editor around this adapter and
 * edits the sizes in pixels.
 */
using System;
using BriveVik.Maps;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Common.Editors;
using BriveVik.Classify;
using BriveVik.Maps.Analysis.Mapbased;
using System.Windows.Forms;
using System.Drawing;
using BriveVik.Classify.WinForms;
using BriveVik.Maps.Analysis;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Analysis.Mapbased
{
    internal class MultiFlaechenfaerbungImplementationStub
        : IKlassifizierteAnalyseImplementation
    {
        public MultiFlaechenfaerbungImplementationStub(MultiFlaechenfarbung mf)
        {
            m_mf = mf;
        }

        #region IKlassifizierteAnalyseImplementation Members

        public int Count
        {
            // Two entries, matching the two branches in GetKlassifizierung and GetEditedFeature.
            get { return 2; }
        }

        public Classify.Klassifizierung GetKlassifizierung(int n)
        {
            // Any index other than 0, including out-of-range ones, falls through to the
            // hatch-width classification.
            if (n == 0)
                return m_mf.Klassifizierung;
            else
                return (m_mf.KlassifizierungHatchWidths);
        }

        public Type TagType
        {
            get { return null; }
        }

        public EditedFeature GetEditedFeature(int n)
        {
            if (n == 0)
                return EditedFeature.Colors;
            else
                return EditedFeature.Size;
        }

        public string GetCaption(EditedFeature ef)
        {
            // Size captions use the hatch-width label, and all other features use the default
            // caption.
            if (ef == EditedFeature.Size)
                return MapbasedAnalysis_Resources.Schraffurbreite;
            else
                return KlassifizierteAnalyseImplementationHelper.GetDefaultCaption(ef);
        }

        public AnalysisEditor GetEditor()
        {
            KlassifizierteAnalyseImplementationEditor kaied = new KlassifizierteAnalyseImplementationEditor(this);
            // The sizes are hatch widths, so they are edited with the pixel converter.
            kaied.SizeTypeConverter = new SizePixelConverter();
            return kaied;
        }
        #endregion

        #region vom Besitzer wird gesetzt
        private MultiFlaechenfarbung m_mf;
        #endregion
    }
}
