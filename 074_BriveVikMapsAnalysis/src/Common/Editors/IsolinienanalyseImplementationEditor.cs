using System.ComponentModel;
using BriveVik.Classify;
using BriveVik.Common.TypeConverter;
using BriveVik.GeocoderService.Models.Common.Transportation;
using BriveVik.Maps.Analysis.PropertyPages;

namespace BriveVik.Maps.Analysis.Common.Editors
{
   /// <summary>
   /// The page of the ranges carries the analysis's calculation mode, range type and transport mode; ranges are
   /// entered in meters but shown in kilometers, driving times in seconds but shown in minutes.
   /// </summary>
   public class IsolinienanalyseImplementationEditor : KlassifizierteAnalyseImplementationEditor
   {
      private PageKlassifizierung m_pageReichweite;

      public IsolinienanalyseImplementationEditor(IsolinienanalyseImplementation iai) : base(iai)
      {
         SizeTypeConverter = GetRangeConverter();
         iai.PropertyChanged += Implementation_PropertyChanged;
      }

      private IsolinienanalyseImplementation IsolinienanalyseImplementation
      {
         get { return KlassifizierteAnalyseImplementation as IsolinienanalyseImplementation; }
      }

      public override void Dispose()
      {
         IsolinienanalyseImplementation.PropertyChanged -= Implementation_PropertyChanged;
         base.Dispose();
      }

      private TypeConverter GetRangeConverter()
      {
         if (IsolinienanalyseImplementation.GetRoutingMode() == RoutingModes.Fastest)
            return new TimeSpanConverterSecondsButShowMinutes();
         return new SizeFloatConverterMButShowKm();
      }

      protected override void OnPageKlassifizierungCreated(PageKlassifizierung pkl, EditedFeature ef)
      {
         base.OnPageKlassifizierungCreated(pkl, ef);
         if (ef != EditedFeature.Reichweite)
            return;
         m_pageReichweite = pkl;
         pkl.AddPropertyCategory(IsolinienanalyseImplementation_Resources.Isolinienberechnung, -1);
         // Not browsable, so the general page (which lists only browsable ones) leaves them to this page.
         PropertyDescriptorCollection pds = TypeDescriptor.GetProperties(IsolinienanalyseImplementation);
         foreach (string name in new[] { "CalculationMode", "RangeType", "TransportMode" })
            pkl.AddProperty(IsolinienanalyseImplementation, pds[name], -1);
      }

      private void Implementation_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         // A distance or a driving time: the ranges are shown in its unit.
         if (m_pageReichweite != null && !m_pageReichweite.IsDisposed)
            m_pageReichweite.EditCtrl.SetSizeTypeConverter(GetRangeConverter());
      }
   }
}
