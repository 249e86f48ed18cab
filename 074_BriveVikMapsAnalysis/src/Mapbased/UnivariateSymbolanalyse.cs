/*
 * Draws proportional symbols from a single data column. It hands drawing, classifications, icons,
 * size scaling and XML persistence to a SymbolanalyseImplementation, which the constructor creates
 * once through the overridable CreateImplementation. Change events from that implementation are
 * turned into RaiseChanged plus InvalidateLayer, so the layer repaints. DrawObject looks up an
 * object's data, works out a size scale from the size classification unit at the object's
 * position, and passes both to the implementation. The explicit
 * ILayerBoundPointAnalysisPerformanceHints members report what drawing will involve.
 */
namespace BriveVik.Maps.Analysis.Mapbased
{
	using System;
	using System.Xml;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Windows.Forms;

	using BriveVik.Common.ComponentModel;
	using BriveVik.Common.PropertyGrid;
	using BriveVik.Common.Graphics;
	using static BriveVik.Common.Resources;
	using BriveVik.Common.Xml;

	using BriveVik.Data.Common;

	using BriveVik.Drawing;
	using BriveVik.Drawing.Winforms;

	using BriveVik.Geometry;

	using BriveVik.Classify;

	using BriveVik.WindowlessComponents;


	using BriveVik.Maps;
	using BriveVik.Maps.Providers;
	using BriveVik.Maps.Analysis.Mapbased.Editors;
	using BriveVik.Maps.Analysis.Common;

	using DD = BriveVik.Data.Common;
	using BriveVik.Maps.Analysis.Layers;
	using BriveVik.Charts;
	using BriveVik.Data.Aggregation;

	public class UnivariateSymbolanalyse
		: BaseMapBasedSymbolAnalysis
		, IIconProvider
		, IKlassifizierteAnalyseImplementationProvider
		, ILayerBoundPointAnalysisPerformanceHints
	{
		private SymbolanalyseImplementation	sa_impl;

		static UnivariateSymbolanalyse()
		{
			// property grid 
			LtPropertySpecTypeDescriptionProvider.Register(typeof(UnivariateSymbolanalyse));
		}

		public
			UnivariateSymbolanalyse()
		{
			// CreateImplementation is virtual and is called here, during base construction. An
			// override therefore runs before its own class's constructor body and must not depend
			// on fields set there.
			this.sa_impl = CreateImplementation();
			this.DataColumnNames.AddRange(new string[1]);
			this.AgrregationModes.AddRange(new AggregationMode[2]);
			Caption = TypeDescription;

			sa_impl.Univariat = true;
			// Wires the implementation's events before any caller can change it, so every later
			// change reaches RaiseChanged and InvalidateLayer.
			sa_impl.KlassifizierungChanged += this.SomeKlassifizierung_Changed;
			sa_impl.PropertyChanged += this.Implementation_PropertyChanged;
		}

		protected
		virtual
		SymbolanalyseImplementation
			CreateImplementation()
		{
			return new SymbolanalyseImplementation();
		}

		protected
		void
			SomeKlassifizierung_Changed
				(
					Klassifizierung	sender
				)
		{
			RaiseChanged
				(
				 AnalysisChangeType.KlassifizierungChanged,
				 ChangeCategory.Special
				);
			InvalidateLayer();
		}
		private void Implementation_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Any other property change on the implementation is reported as a details change.
			RaiseChanged(AnalysisChangeType.DetailsChanged, ChangeCategory.Special);
			InvalidateLayer();
		}

		public
		override
		RectangleF
			DrawObject
				(
					PointAnalysisPaintArgs papa
				)
		{
			Datenschnittstellen.IKeyData	z;
			SizeScale									sizeScale;

			if(papa == null)throw new ArgumentNullException();
			// Returns before the data lookup when none of the requested draw aspects produces
			// output.
			if(! SymbolanalyseImplementation.IsSomethingToDraw(papa.DrawAspects))return RectangleF.Empty;

			// ObjectID maps the paint index to a data key. Objects without data are skipped and
			// return an empty rectangle.
			z = GetData(ObjectID(papa.ObjectIndex));
			if (z == null)return RectangleF.Empty;

			// The factor depends on the size unit, the layer and this object's coordinate
			// midpoint, so it is computed per object rather than once per paint.
			sizeScale = Common.KlassifizierungMeasuremtUnitsExtensions.GetFactorKlassifizierungToMeasurement(
				SymbolanalyseImplementation.KlassifizierungGroesseUnit, Layer, papa.CoordinateMidpoint);

			return SymbolanalyseImplementation.DrawObject(papa, papa.Midpoint, new Datenschnittstellen.DrawObjectDataProvider(z, true), papa.DrawAspects
													, sizeScale);
		}


		[LtNestedObject]
		public
		override
		SymbolanalyseImplementation
			SymbolanalyseImplementation
		{
			get
			{
				return this.sa_impl;
			}
		}

		protected
		override
		void
			UpdateDynamicKlassifizierungen()
		{
			// Only the colour classification, at index 1, is refreshed dynamically.
			UpdateDynamicKlassifizierung(SymbolanalyseImplementation.KlassifizierungFarbe, 1);
		}

		protected
		override
		AnalysisEditor
			InternalGetEditor()
		{
			return new Editors.UnivariateSymbolanalyseEditor(this);
		}

		public override string IDColumn { get { return null; } }

		#region XML Reading / Writing / Schema
		public override void ReadXml(XmlReader reader)
		{
			var h = new LTXmlReaderHelper(reader);
			// The handler is registered before ReadElements, so a SymbolAnalyseImpl element loads
			// into the existing implementation and all other elements go to the base reader.
			h.AddCustomHandler("SymbolAnalyseImpl", sa_impl.ReadXml);
			h.ReadElements(base.ReadXml);
		}
		public override
		void
			WriteXml
				(
					XmlWriter writer
				)
		{
			// Writes the base class first, then the implementation under the same
			// SymbolAnalyseImpl element name that ReadXml handles.
			new LTXmlWriterHelper(writer).WriteBaseClass(base.WriteXml);
			new LTXmlWriterHelper(writer).Write("SymbolAnalyseImpl", this.SymbolanalyseImplementation);
		}

		public
			virtual
			IImage
			GetIcon
				(
					IconProviderArgs args
				)
		{
			return SymbolanalyseImplementation.GetIcon(args);
		}

		public
			override
			string
			TypeDescription
		{
			get
			{
				return MapbasedAnalysis_Resources.ProportionalsymboleEinfach;
			}
		}

	public
		override
		void
			ScaleSizes
				(
					double
						faktor
				)
		{
			base.ScaleSizes(faktor);
			// Scales both the base sizes and the implementation's sizes by the same factor.
			SymbolanalyseImplementation.ScaleSizes(faktor);
		}

		protected
		override
		string
		GetXamlImageContent()
		{
			return Analysenicons_Resources.SymboleXaml;
		}
		#endregion

		BriveVik.Maps.Analysis.Common.IKlassifizierteAnalyseImplementation IKlassifizierteAnalyseImplementationProvider.AnalysisImplementation
		{
			get { return SymbolanalyseImplementation; }
		}

		bool ILayerBoundPointAnalysisPerformanceHints.DrawsLabels
		{
			get
			{
				// Labels count as drawn unless every object label is empty.
				return !this.AllObjectLabelsAreEmpty;
			}
		}
		bool ILayerBoundPointAnalysisPerformanceHints.DrawsShadows
		{
			get
			{
				// With no implementation, shadows are assumed, while equal size and classified
				// symbols are assumed false.
				return SymbolanalyseImplementation == null || SymbolanalyseImplementation.IsSomethingToDraw(DrawObjectAspects.DrawShadow);
			}
		}
		bool ILayerBoundPointAnalysisPerformanceHints.SymbolsHaveEqualSize
		{
			get
			{
				return SymbolanalyseImplementation != null && SymbolanalyseImplementation.SymbolsHaveEqualSize;
			}
		}
		bool ILayerBoundPointAnalysisPerformanceHints.UsesClassifiedSymbols
		{
			get { return SymbolanalyseImplementation?.UsesClassifiedSymbols ?? false; }
		}

		bool ILayerBoundPointAnalysisPerformanceHints.SymbolsDifferInHeight
		{
			// Always false for this analysis.
			get { return false; }
		}
	}
}
