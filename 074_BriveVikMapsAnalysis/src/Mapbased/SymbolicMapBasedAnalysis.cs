/*
 * Provides the layer-bound base for symbol-style map analyses. SymbolicMapBasedAnalysis creates a
 * SymbolAnalysisLayer bound to itself and reports object positions from the logical layer's
 * elements. It keeps the symbol layer's size sort, visibility cache and virtual children current
 * when editing finishes, when the final table changes, or when a layer key is renamed.
 * BaseMapBasedSymbolAnalysis takes the position-arrow style from an abstract
 * SymbolanalyseImplementation. TextuelleSymbolanalyse draws each object's label text in place of a
 * symbol and removes the symbol-drawing capability.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Mapbased.Datenschnittstellen;
using BriveVik.Maps.Analysis.Common;

using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;

using BriveVik.Classify;

using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;

using BriveVik.WindowlessComponents;

using BriveVik.Drawing;

using BriveVik.GeocoderService.Models;
using BriveVik.Maps.Analysis.Data.ResultTables;

namespace BriveVik.Maps.Analysis.Mapbased
{
	[Serializable]
   public abstract class SymbolicMapBasedAnalysis : MapBasedAnalysis, ILayerBoundPointAnalysis
   {
      #region Konstruktoren
      protected SymbolicMapBasedAnalysis() { }
      #endregion

      #region Analyse
      /// <summary>
      /// Supplies the style that StylePosArrows returns; it is called on every access and not
      /// cached.
      /// </summary>
      protected abstract ILinearStyle OnGetStylePosArrows();
      #endregion

      #region AnalyseLayer
		/// <summary>
		/// Null when there is no analysis layer or it is not a SymbolAnalysisLayer, so every caller
		/// checks for null first.
		/// </summary>
		public SymbolAnalysisLayer Symbollayer => (m_analyseLayer as SymbolAnalysisLayer);
		#endregion

		#region ILayerbasierteAnalyse-Implementierung

		#region Positionsverwaltung
      /// <summary>
      /// Liefert die Position des Elements n.
      /// </summary>
      /// <param name="n">Die Nummer des Elementes, es gilt n&lt;ObjectCount.</param>
      /// <returns></returns>
      public IGeoCoordinate ObjectPosition (int n)
      {
         // If m_layer is null, or the element lookup gives null, the shared
         // ErrorCoordinate.Instance is returned instead of a position.
         var element = m_layer?.LogicalLayer.Elements[(uint)n];
         if (element == null)
            return ErrorCoordinate.Instance;

			var pos = element.GetRepresentativeGeoCoordinate();
         return pos;
      }

      /// <summary>
      /// Legt fest, ob nach einer Verschiebung der Position eines Elementes alle
      /// von Hand vorgenommenen Änderungen am Erscheinungsbild des Elementes
      /// aufgehoben werden sollen (z.B. Position der Beschriftung).
      /// </summary>
      public bool ResetManualMovementsIfObjectPositionChanged
      {
         get
         {
            // Always false, so manual changes such as label positions are kept when an element
            // moves.
            return false;
         }
      }
		#endregion

		/// <summary>
		/// Zeichnet ein Symbol bzw. einen Text bzw. eine anders strukturierte
		/// grafische Veranschaulichung des Elementes in der Analyse an der angegebenen
		/// Position mit dem angegebenen Bild bzw. der angegebenen Fülleigenschaft.
		/// </summary>
		public abstract RectangleF DrawObject(BriveVik.Maps.Analysis.Layers.PointAnalysisPaintArgs papa);

		public override Type[] RequiredLayerTypes => new[] {
			typeof(ILogicalAreaLayer), typeof(ILogicalPointLayer) };

      /// <inheritdoc/>
      public bool BeginAskObjectPositions()
      {
         // Returns true unconditionally.
         return true;
      }

      public ILinearStyle StylePosArrows => OnGetStylePosArrows();
      #endregion

      #region AnalyseLayer
      protected override WindowlessComponent CreateSpecificAnalyseLayer()
      {
         // The factory result is cast directly, so the factory must produce a SymbolAnalysisLayer.
         // Initialization then binds that layer to this analysis.
         var layer = (SymbolAnalysisLayer)WindowlessComponentFactory.Create(typeof(SymbolAnalysisLayer));
         InitializeSpecificAnalyseLayer(layer);
         return layer;
      }

      protected override void InitializeSpecificAnalyseLayer(WindowlessComponent wc)
      {
         // Components of any other type are ignored without error.
         var layer = wc as SymbolAnalysisLayer;
         if (layer == null)
            return;
         layer.Analyse = this;
      }

		protected void UpdateLayerSymbols()
		{
			// Reads the property once into a local, so the null check and the calls act on the
			// same layer.
			var symbollayer = Symbollayer;
			if (symbollayer != null)
			{
				symbollayer.InvalidateSizeSort();
				symbollayer.UpdateVirtualChilds(false);
			}
		}
		#endregion

		#region ObjectAnalysis-Implementierung
		protected override void OnEditingModeFinished()
		{
			base.OnEditingModeFinished();
			// Symbols are rebuilt only after the base class has finished its own editing-mode
			// handling.
			this.UpdateLayerSymbols();
		}

      #region ILayerBoundAnalysis Members

      public virtual LayerBoundPointAnalysisCapabilities PointAnalysisCapabilities
      {
         get
         {
            return LayerBoundPointAnalysisCapabilities.CanChooseLabellingAnchor;
         }
      }
      #endregion
		#endregion

		#region AnalysisReadWriteBase-Implementation
		#region ReadXml
		public override void ReadXml(XmlReader reader)
		{
			// MatchDBNullKeys is switched on for every loaded analysis of this kind, before the
			// base class reads its elements.
			MatchDBNullKeys = true;
			LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);

			rh.ReadElements(base.ReadXml);
		}
		#endregion

		#region WriteXml
		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper wh = new LTXmlWriterHelper(writer);
			wh.WriteBaseClass(base.WriteXml);
		}

      #endregion

      #region ILayerBoundAnalysis Members
      public IFilter GetLogicalFilter(IMask m)
      {
         // Returns null when there is no mask, no logical layer, no alternative mask for that
         // layer, or an alternative that is not an ElementFilterMask. Only in the remaining case
         // is a filter returned.
         if (m == null || this.Layer?.LogicalLayer == null)
            return null;

         var mm = m.GetAlternativeMask(this.Layer.LogicalLayer);
         if (mm == null)
            return null;

         var efMask = mm as ElementFilterMask;
         if (efMask == null)
            return null;

         return efMask.ElementFilter;
      }
      #endregion
		#endregion
		#region ObjectAnalysis-Implementierung
		protected override void OnFinalTableChanged()
		{
         // Without a symbol layer, only the base handling runs.
         if (this.Symbollayer != null)
         {
            Symbollayer.InvalidateVisibilityCache();
            Symbollayer.UpdateVirtualChilds(false);
            Symbollayer.InvalidateSizeSort();
         }
			base.OnFinalTableChanged();
		}
		#endregion

		#region MapBasedObjectAnalysis-Implementierung
		protected override void OnLayerKeyChanged(object oldKey, object newKey)
		{
			base.OnLayerKeyChanged(oldKey, newKey);
			// Because both keys are typed object, this comparison is by reference. The layer
			// receives the keys as their string forms.
			if (this.Symbollayer != null && oldKey != null && newKey != null && oldKey != newKey)
			{
				Symbollayer.ChangeKey(oldKey.ToString(), newKey.ToString());
				Symbollayer.InvalidateVisibilityCache();
				Symbollayer.UpdateVirtualChilds(false);
			}
		}
		#endregion
		#region ILayerbasierteAnalyse-Implementierung

		#region Erfassung und Verwaltung von nicht vorhandenen Positionsinformationen
		void ILayerBoundPointAnalysis.InformLayerObjectMoved(int n)
		{
         // The as-cast gives null for any other result table type. That case is skipped, as are
         // moves reported while the result table is being built.
         ResultTable rt = this.m_resultTable as ResultTable;
			if (m_bBuildingResultTable || rt == null)
				return;
			// Translates the object ID to a result table row. A negative index means the object
			// has no row, so no notification is sent.
			int n2 = this.ObjectIDToResultTableIndex(n);
			if (n2 >= 0)
			{
            rt.InformRowChanged(n2);
			}
		}
		#endregion
		#endregion
	}

	[Serializable]
	public abstract class BaseMapBasedSymbolAnalysis : SymbolicMapBasedAnalysis
	{
		protected BaseMapBasedSymbolAnalysis()
		{
		}

		protected override ILinearStyle OnGetStylePosArrows()
		{
			// Delegates to the implementation that each derived class supplies through the
			// abstract property.
			return this.SymbolanalyseImplementation.StylePosArrows;
		}

		public abstract SymbolanalyseImplementation SymbolanalyseImplementation { get; }
	}

	#region TextuelleSymbolanalyse
	/// <summary>
	/// Diese Klasse stellt eine textuelle Symbolanalyse dar. Sie kapselt die
	/// unmittelbaren Verbindungen zum Rest der Anwendung, stellt jedoch fast alle
	/// relevanten Funktionen und Eigenschaften der Klasse
	/// TextuelleSymbolanalyseImplementation zur Verfügung.
	/// </summary>
	[Serializable]
	public class TextuelleSymbolanalyse : Symbolanalyse
	{
		static TextuelleSymbolanalyse()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(TextuelleSymbolanalyse));
		}

		/// <summary>
		/// Standardkonstruktor.
		/// </summary>
		public TextuelleSymbolanalyse()
		{
			// New instances get a text format built from the standard label, since this analysis
			// draws label text rather than symbols.
			TextFormat = Bracked(Standardbeschriftung);
		}

		protected override SymbolanalyseImplementation CreateImplementation()
		{
			return new TextuelleSymbolanalyseImplementation();
		}

      /// <summary>
      /// Legt die Fähigkeiten des Objekts fest.
      /// </summary>
      public override LayerBoundPointAnalysisCapabilities PointAnalysisCapabilities
      {
         get
         {
            // Clears only the CanDrawSymbols bit from the base flags; CanChooseLabellingAnchor
            // from the base stays set.
            return base.PointAnalysisCapabilities & ~LayerBoundPointAnalysisCapabilities.CanDrawSymbols;
         }
      }


		#region Erscheinungsbild
		public override RectangleF DrawObject(BriveVik.Maps.Analysis.Layers.PointAnalysisPaintArgs papa)
		{
			if (papa == null)
				throw new ArgumentNullException();

         // CreateImplementation in this class returns the textual implementation. Any other type
         // is treated as an invalid state.
         var co = SymbolanalyseImplementation as TextuelleSymbolanalyseImplementation;
			if (co == null)
				throw new InvalidOperationException("8366864325");

         // Checks textual draw aspects, then key data, then label text. If any of them is missing,
         // an empty rectangle is returned.
         if (!co.IsSomethingTextualToDraw(papa.DrawAspects))
				return RectangleF.Empty;

         IKeyData iky = GetData(ObjectID(papa.ObjectIndex));
			if (iky == null) 
				return RectangleF.Empty;

			string text = GetObjectLabel(papa.ObjectIndex);
         if (String.IsNullOrEmpty(text))
            return RectangleF.Empty;

			return co.DrawTextualSymbol(papa, papa.Midpoint,
            new DrawObjectDataProvider(iky, SymbolanalyseImplementation.Univariat), text, papa.DrawAspects);
		}
		#endregion

		/// <summary>
		/// Zeichnet nichts.
		/// </summary>
		public override RectangleF DrawLabel(DrawAnalysisLabelArgs labellingArgs)
		{
			// Labels are not drawn separately, because DrawObject already draws the label text as
			// the object.
			return RectangleF.Empty;
		}

		/// <summary>
		/// Erstellt einen Designeditor für die Analyse.
		/// </summary>
		/// <returns></returns>
		protected override AnalysisEditor InternalGetEditor()
		{

			return new BriveVik.Maps.Analysis.Mapbased.Editors.TextuelleSymbolanalyseEditor(this);
		}

		/// <summary>
		/// Liefert IAnalyse.TypeDescription.
		/// </summary>
		public override string TypeDescription
		{
			get
			{
				return MapbasedAnalysis_Resources.Texte;
			}
		}

		protected override string GetXamlImageContent()
		{
			return Analysenicons_Resources.TexteXaml;
		}
	}
	#endregion
}
