/*
 * Provides the symbol analysis drawn by the map layer, handing almost all appearance logic to a
 * SymbolanalyseImplementation obtained from the overridable CreateImplementation. Change events
 * from that implementation become analysis-level change notifications, followed by a symbol
 * refresh and a layer redraw. Drawing looks up an object's key data and passes it to the
 * implementation, returning an empty rectangle when nothing is drawn. The implementation is
 * serialized as a nested SymbolAnalyseImpl element after the base class data, and the
 * performance-hint properties answer the layer's questions from the implementation's state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

using BriveVik.Maps.Analysis.Data.ResultTables;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Mapbased.Datenschnittstellen;
using BriveVik.Maps.Analysis.Common;

using BriveVik.Classify;
using BriveVik.Common.Collections;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Data.Aggregation;
using BriveVik.WindowlessComponents;
using BriveVik.Drawing;

namespace BriveVik.Maps.Analysis.Mapbased
{
   #region Symbolanalyse

   /// <summary>
   /// Diese Klasse stellt eine Symbolanalyse dar. Sie kapselt die unmittelbaren Verbindungen
   /// zum Rest der Anwendung, stellt jedoch fast alle relevanten Funktionen und Eigenschaften
   /// der Klasse SymbolanalyseImplementation zur Verfügung.
   /// </summary>
   [Serializable]
   public class Symbolanalyse : BaseMapBasedSymbolAnalysis, IIconProvider, IKlassifizierteAnalyseImplementationProvider, ILayerBoundPointAnalysisPerformanceHints
   {
      static Symbolanalyse()
      {
         LtPropertySpecTypeDescriptionProvider.Register(typeof(Symbolanalyse));
      }

      /// <summary>
      /// Standardkonstruktor.
      /// </summary>
      public Symbolanalyse()
      {
         // CreateImplementation is virtual and is called from this constructor, so a derived
         // override runs before the derived constructor body. The override must not rely on
         // anything that body sets.
         sa_impl = CreateImplementation();
         DataColumnNames.AddRange(new string[3]);
         // Pre-sizes the lists to three column names and four aggregation modes, so later code can
         // index into them directly. SymbolanalyseWithColorHatch reads
         // DataColumnNames[finalColumnIndex - 1], so mode slots 1 to 3 pair with columns 0 to 2,
         // matching the slots used in UpdateDynamicKlassifizierungen.
         AgrregationModes.AddRange(new AggregationMode[4]);

         // TypeDescription is overridden, so a derived class such as TextuelleSymbolanalyse gets
         // its own caption here.
         Caption = TypeDescription;

         SymbolanalyseImplementation.KlassifizierungChanged += SomeKlassifizierung_Changed;
         SymbolanalyseImplementation.PropertyChanged +=  Implementation_PropertyChanged;
         SymbolanalyseImplementation.PendingKlassifizierungAccessChecker 
            = new BriveVik.Maps.Analysis.Layers.PendingUpdateSyncSupport.PendingKlassifizierungAccessChecker(this);

         SymbolanalyseImplementation.SetServiceProvider(this);
      }

      protected virtual SymbolanalyseImplementation CreateImplementation()
      {
         return new SymbolanalyseImplementation();
      }

      /// <summary>
      /// Both event handlers follow the same order: raise the change, rebuild the layer symbols,
      /// then invalidate the layer for redrawing.
      /// </summary>
      protected void SomeKlassifizierung_Changed(Klassifizierung sender)
      {
         RaiseChanged(AnalysisChangeType.KlassifizierungChanged, ChangeCategory.General | ChangeCategory.DataRepresentation);
         UpdateLayerSymbols();
         InvalidateLayer();
      }

      void Implementation_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         RaiseChanged(AnalysisChangeType.DetailsChanged, ChangeCategory.General | ChangeCategory.DataRepresentation);
         UpdateLayerSymbols();
         InvalidateLayer();
      }

      public override RectangleF DrawObject(PointAnalysisPaintArgs papa)
      {
         // Checks the draw aspects first, so an object with nothing to draw skips the data lookup.
         if (!SymbolanalyseImplementation.IsSomethingToDraw(papa.DrawAspects))
            return RectangleF.Empty;

         // Turns the paint index into an object ID and then into key data. An object without data
         // draws nothing and returns an empty bounding rectangle.
         IKeyData iky = GetData(ObjectID(papa.ObjectIndex));
         if (iky == null) 
            return RectangleF.Empty;

         return SymbolanalyseImplementation.DrawObject(papa, papa.Midpoint, 
            new DrawObjectDataProvider(iky, SymbolanalyseImplementation.Univariat), papa.DrawAspects, new SizeScale());
      }

      ///<summary>Liefert die Implementierungsklasse der Analyse zurück.</summary>
		[LtNestedObject]
      public override SymbolanalyseImplementation SymbolanalyseImplementation
      {
         get
         {
            return sa_impl;
         }
      }



      #region Datenstruktur etc.
      #region Membervariable: sa_impl
      private SymbolanalyseImplementation sa_impl;
      #endregion

      protected override void UpdateDynamicKlassifizierungen()
      {
         // Slots 1, 2 and 3 select the data column positions used for colour, size and shape
         // classification.
         UpdateDynamicKlassifizierung(SymbolanalyseImplementation.KlassifizierungFarbe, 1);
         UpdateDynamicKlassifizierung(SymbolanalyseImplementation.KlassifizierungGroesse, 2);
         UpdateDynamicKlassifizierung(SymbolanalyseImplementation.KlassifizierungForm, 3);
      }

      #region InternalGetEditor
      protected override AnalysisEditor InternalGetEditor()
      {
         return new Editors.SymbolanalyseEditor(this);
      }
      #endregion

      /// <summary>
      /// Liefert Null.
      /// </summary>
      public override string IDColumn
      {
         get
         {
            return null;
         }
      }
      #endregion

      #region AnalysisReadWriteBase - Implementation
      #region ReadXml
      public override void ReadXml(XmlReader reader)
      {
         LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);
         // Reading depends on the implementation that the constructor created, because that
         // implementation's ReadXml handles the nested element.
         if (sa_impl == null)
         {
            throw new InvalidOperationException("7752789652");
         }
         // The handler must be registered before ReadElements runs, so that the SymbolAnalyseImpl
         // element written by WriteXml is routed to the implementation. base.ReadXml is passed to
         // handle the base class data.
         rh.AddCustomHandler("SymbolAnalyseImpl", sa_impl.ReadXml);

         rh.ReadElements(base.ReadXml);
      }
      #endregion

      #region WriteXml
      public override void WriteXml(XmlWriter writer)
      {
         LTXmlWriterHelper wh = new LTXmlWriterHelper(writer);
         wh.WriteBaseClass(base.WriteXml);
         // Written after the base class data, under the element name that ReadXml registers. The
         // type attribute is left out, and reading fills in the implementation instance that
         // already exists.
         wh.Write("SymbolAnalyseImpl", SymbolanalyseImplementation, new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true });
      }

      #endregion
      #endregion
		#region IIconProvider Member

		public BriveVik.Drawing.IImage GetIcon(IconProviderArgs args)
		{
			// Icon creation is bracketed by Begin/EndIgnoreKlassifizierungUpToDate. The finally
			// block closes the bracket even if GetIcon throws, keeping the two calls paired.
			BeginIgnoreKlassifizierungUpToDate();
			try
			{
				return SymbolanalyseImplementation.GetIcon(args);
			}
			finally
			{
				EndIgnoreKlassifizierungUpToDate();
			}
		}

		#endregion

		#region IAnalysis Member
		public override string TypeDescription
		{
			get
			{
				return MapbasedAnalysis_Resources.Symbole;
			}
		}
		#endregion

		protected override string GetXamlImageContent()
		{
			return Analysenicons_Resources.SymboleXaml;
		}
		#region IInormalFaerbungsAnalyseImplementationProvider Member

		BriveVik.Maps.Analysis.Common.IKlassifizierteAnalyseImplementation BriveVik.Maps.Analysis.IKlassifizierteAnalyseImplementationProvider.AnalysisImplementation
		{
			get
			{
				return SymbolanalyseImplementation;
			}
		}
		#endregion


      #region ILayerBoundPointAnalysisPerformanceHints Members

      bool ILayerBoundPointAnalysisPerformanceHints.DrawsLabels
      {
         get
         {
				// Labels count as drawn unless every object label is empty.
				return !AllObjectLabelsAreEmpty;
         }
      }

      bool ILayerBoundPointAnalysisPerformanceHints.DrawsShadows
      {
         get
         {
            // If there is no implementation, shadows are assumed to be drawn.
            return SymbolanalyseImplementation == null 
               || SymbolanalyseImplementation.IsSomethingToDraw(DrawObjectAspects.DrawShadow);
         }
      }

      bool ILayerBoundPointAnalysisPerformanceHints.SymbolsHaveEqualSize
      {
         get
         {
				// A missing implementation gives false.
				return (SymbolanalyseImplementation?.SymbolsHaveEqualSize).GetValueOrDefault();
         }
      }

      bool ILayerBoundPointAnalysisPerformanceHints.SymbolsDifferInHeight
      {
         get
         {
            // This analysis always reports that its symbols do not differ in height.
            return false;
         }
      }

      bool ILayerBoundPointAnalysisPerformanceHints.UsesClassifiedSymbols
      {
         get
         {
            return SymbolanalyseImplementation?.UsesClassifiedSymbols ?? false;
         }
      }
      #endregion

		public override void ScaleSizes(double faktor)
		{
			base.ScaleSizes(faktor);
			// The base sizes and the implementation's sizes are scaled by the same factor.
			this.SymbolanalyseImplementation.ScaleSizes(faktor);
		}

	}
	#endregion



}
