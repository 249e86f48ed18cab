using BriveVik.Drawing;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Maps.Analysis;
using System;
using System.Linq;
using BriveVik.Common.Graphics;

namespace BriveVik.Easymap.App.Factories.Dialogs.PageSelectDropTableModeInternals
{
    /// <summary>
    /// Eine Kopie von AnalyseInfo (BriveVik.Easymap.App.Analysen), ohne Bezug zum VV (vereinfachte Darstellung in der Anzeige)
    /// </summary>
    internal class AnalyseInfoOhneVerarbeitungstyp: IIconProvider
    {
        #region Members

        IImage _imgCreated;

        #endregion

        #region Properties

        public AnalyseGrundtyp Grundtyp { get; set; }

        public AnalyseDimension Dimension { get; set; }

        public AnalyseGrundtypGruppe Gruppe { get; set; }

        /// <summary>
        /// Anzeigename
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// Wenn dieser Grundtyp nur ein Derivat hat, darf kein Zusatz wie der Verarbeitungstyp oder eine andere Variation in der Anzeige verwendet werden.
        /// </summary>
        public bool OnlyOneChoice { get; set; }



        #endregion


        #region IIconProvider Members

        public IImage GetIcon(IconProviderArgs args)
        {
            // With only one dimension the caption is the plain Grundtyp caption, so the plain
            // Grundtyp icon is used to match it.
            if (OnlyOneChoice)
            {
                return Grundtyp.GetIcon(args);
            }

            return GetIconByAnalyseInstanz(args);
        }

        private IImage GetIconByAnalyseInstanz(IconProviderArgs args)
        {
            // Only one image is cached, for one size. A request for another size rebuilds the icon
            // and replaces the cached one.
            if (_imgCreated != null && _imgCreated.Size == args.Size)
            {
                return _imgCreated;
            }

            // Derivats are matched to the dimension by Dimension.Name, not by reference.
            var derivat = Grundtyp.Derivate.Where(_derivat => _derivat.Dimension.Name == Dimension.Name).FirstOrDefault();
            if (derivat == null)
            {
                return null;
            }

            // This instance exists only to get its type icon. It is disposed below, and the
            // returned icon is still used after that.
            var analysis = derivat.CreateInstance();
            var iap = analysis as IAnalysisTypeIconProvider;
            if (iap != null)
            {
                _imgCreated = iap.GetTypeIconProvider()?.GetIcon(args);
            }

            if (analysis is IDisposable disposable)
            {
                disposable.Dispose();
            }

            return _imgCreated;
        }

        #endregion
    }
}
