using System;
using System.Collections.Generic;
using System.Xml;
using BriveVik.Charts;
using BriveVik.Common.Conversion;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Reflection;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Mapbased.Datenschnittstellen;
using BriveVik.Maps.Layout.Styles;

namespace BriveVik.Maps.Analysis.Mapbased
{
	/// <summary>
	/// Kartenbasierte Diagrammanalyse: je Gebiet ein Diagramm (Torte, Balken, ...) aus den
	/// aggregierten Werten der Datenspalten. Gegenstück zu <see cref="Recordbased.Diagrammanalyse"/>,
	/// das Diagramme je Datensatz zeichnet.
	/// </summary>
	[BriveVik.Common.Hierarchy.HideChildNodes]
	public class Diagrammanalyse : SymbolicMapBasedAnalysis, IDiagramAnalysis, IIconProvider, ILayerBoundPointAnalysisPerformanceHints
	{
		#region private properties

		private IMultiChart m_multiChart;
		private double?[] m_dataCache;
		private ILinearStyle m_stylePosArrows;

		#endregion

		#region constructors

		static Diagrammanalyse()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(Diagrammanalyse));
		}

		public Diagrammanalyse()
		{
			Caption = TypeDescription;
		}

		/// <summary>
		/// Erzeugt die Analyse mit einem Diagramm des angegebenen Typs (z.B. SimplePie, SimpleBar).
		/// </summary>
		public Diagrammanalyse(Type chartType)
			: this()
		{
			if (chartType != null)
				Chart = (IMultiChart)Activator.CreateInstance(chartType);
		}

		#endregion

		#region public properties

		/// <summary>Das Diagramm, mit dem jedes Gebiet gezeichnet wird.</summary>
		public IMultiChart Chart
		{
			get { return m_multiChart; }
			set
			{
				// The handler is taken off the old chart first, so a replaced chart no longer
				// raises changes on this analysis.
				if (m_multiChart != null)
					m_multiChart.Changed -= m_multiChart_Changed;

				m_multiChart = value;
				if (m_multiChart != null)
				{
					Caption = StaticProperties.GetStaticPropertyValue(m_multiChart.GetType(), "Caption") as string;
					m_multiChart.Changed += m_multiChart_Changed;
				}

				if (AnalyseLayer != null)
					AnalyseLayer.Invalidate();

				RaiseChanged(BriveVik.Common.ComponentModel.ChangeCategory.Appearance);
			}
		}

		void m_multiChart_Changed(object sender, EventArgs e)
		{
			RaiseChanged(AnalysisChangeType.DefaultChange,
				BriveVik.Common.ComponentModel.ChangeCategory.Data |
				BriveVik.Common.ComponentModel.ChangeCategory.Appearance);

			if (AnalyseLayer != null)
			{
				// Chart changes may alter symbol sizes, so the symbol layer re-sorts by size.
				var symbolAnalysisLayer = AnalyseLayer as SymbolAnalysisLayer;
				if (symbolAnalysisLayer != null)
					symbolAnalysisLayer.InvalidateSizeSort();
				AnalyseLayer.Invalidate();
			}
		}

		/// <summary>Linienstil der Verschiebungspfeile verschobener Diagramme.</summary>
		public ILinearStyle StylePosArrowsSetting
		{
			get { return m_stylePosArrows; }
			set
			{
				m_stylePosArrows = value;
				InvalidateLayer();
			}
		}

		protected override ILinearStyle OnGetStylePosArrows()
		{
			return m_stylePosArrows;
		}

		#endregion

		#region Klassifizierung

		/// <summary>
		/// The aggregated table is built only with an aggregation mode for the area column and for
		/// each data column; the chart's columns vary, so missing modes are added (the default mode).
		/// </summary>
		protected override void UpdateTables()
		{
			if (AgrregationModes.Count < DataColumnNames.Count + 1)
				AgrregationModes.AddRange(new BriveVik.Data.Aggregation.AggregationMode[DataColumnNames.Count + 1 - AgrregationModes.Count]);
			base.UpdateTables();
		}

		protected override void UpdateDynamicKlassifizierungen()
		{
			BaseOneDimChart chart = Chart as BaseOneDimChart;
			if (chart == null)
				return;

			if (Deleted || EditingMode || !EnableDynamicKlassifizierung)
				return;

			if (GeoSelectedTable == null)
				return;

			// The aggregated table holds the area key in column 0 and the data columns after it.
			var names = new List<string>();
			for (int i = 1; i < GeoSelectedTable.Columns.Count; i++)
				names.Add(GeoSelectedTable.Columns[i].Name);
			chart.InformDataChanged(GeoSelectedTable, names.ToArray());
		}

		protected override IEnumerable<IExternalResource> IntlGetExternalResources()
		{
			foreach (IExternalResource resource in base.IntlGetExternalResources())
				yield return resource;

			IExternalResourceDependent dependent = Chart as IExternalResourceDependent;
			if (dependent != null)
			{
				foreach (IExternalResource resource in dependent.GetExternalResources())
					yield return resource;
			}
		}

		#endregion

		#region Zeichnen

		public override RectangleF DrawObject(PointAnalysisPaintArgs papa)
		{
			if (papa == null)
				throw new ArgumentNullException();

			if (m_multiChart == null)
				return RectangleF.Empty;

			var extendedPaint = m_multiChart as IMultiChartExtendedPaint;
			if (extendedPaint != null && !extendedPaint.IsSomethingToDraw((PaintChartAspects)papa.DrawAspects))
				return RectangleF.Empty;

			IKeyData data = GetData(ObjectID(papa.ObjectIndex));
			if (data == null)
				return RectangleF.Empty;

			// The cache is reused across areas and reallocated only when the number of values
			// changes.
			if (m_dataCache == null || m_dataCache.Length != data.Length)
				m_dataCache = new double?[data.Length];

			// Each slot is reset first, so a value that is no finite number never keeps the value
			// of the previous area.
			for (int i = 0; i < data.Length; i++)
			{
				m_dataCache[i] = null;
				double d;
				if (LTConvert.TryToFiniteDouble(data[i], out d))
					m_dataCache[i] = d;
			}

			if (extendedPaint != null)
				return extendedPaint.PaintChart(papa.Graphics, papa.Midpoint, m_dataCache, (PaintChartAspects)papa.DrawAspects);
			return m_multiChart.PaintChart(papa.Graphics, papa.Midpoint, m_dataCache);
		}

		/// <summary>
		/// Ob sich die Diagramme in der Höhe unterscheiden (Hinweis für die Beschriftung). Das ist
		/// der Fall, sobald ein Diagramm Daten darstellt; ohne Diagramm oder Datenspalten nicht.
		/// </summary>
		public static bool CalcSymbolsDifferInHeight(IMultiChart chart, int nDataColumns)
		{
			if (chart == null || nDataColumns <= 0)
				return false;
			return true;
		}

		public override void ScaleSizes(double faktor)
		{
			base.ScaleSizes(faktor);
			var chart = m_multiChart as BaseOneDimChart;
			if (chart != null)
				chart.ScaleSizes(faktor);
		}

		#endregion

		protected override AnalysisEditor InternalGetEditor()
		{
			return new Editors.DiagrammanalyseEditor(this);
		}

		#region Beschreibung, Icon

		public override string TypeDescription
		{
			get
			{
				if (m_multiChart == null)
					return MapbasedAnalysis_Resources.Diagrammanalyse;
				return StaticProperties.GetStaticPropertyValue(m_multiChart.GetType(), "Caption") as string;
			}
		}

		protected override string GetXamlImageContent()
		{
			return Analysenicons_Resources.DiagrammeXaml;
		}

		protected override IIconProvider InternalGetTypeIconProvider()
		{
			if (m_multiChart == null)
				return base.InternalGetTypeIconProvider();
			return TypeIconProviders.GetTypeIconProvider(m_multiChart.GetType());
		}

		public BriveVik.Drawing.IImage GetIcon(IconProviderArgs args)
		{
			if (m_multiChart == null)
				return null;

			var bmp = args.DrawingFactory.CreateBitmap(args.Size.Width, args.Size.Height);
			var g = args.DrawingFactory.CreateGraphics(bmp);
			try
			{
				// The first pass measures the legend at full icon size, the second draws it scaled
				// to fit.
				RectangleF bounds = m_multiChart.PaintLegend(g, new RectangleF(0, 0, args.Size.Width, args.Size.Height));
				if (bounds.IsEmpty)
					return null;
				float faktor = Math.Min(args.Size.Width / bounds.Width, args.Size.Height / bounds.Height);
				g.ScaleTransform(faktor, faktor);
				m_multiChart.PaintLegend(g, new RectangleF(0, 0, args.Size.Width, args.Size.Height));
			}
			catch (Exception exc)
			{
				BriveVik.Common.Logging.TraceHelper.TraceError(exc, true);
				return null;
			}
			finally
			{
				g.Dispose();
			}
			return bmp;
		}

		#endregion

		#region XML

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper hlp = new LTXmlReaderHelper(reader);
			hlp.ReadElements(base.ReadXml);

			// The field is set directly, so loading neither changes the caption nor raises a
			// change; the handler is attached below.
			m_multiChart = (IMultiChart)hlp.Read("MultiChart", m_multiChart);
			m_stylePosArrows = (ILinearStyle)hlp.Read("StylePosArrows", m_stylePosArrows);
			if (m_multiChart != null)
				m_multiChart.Changed += m_multiChart_Changed;
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper hlp = new LTXmlWriterHelper(writer);
			hlp.WriteBaseClass(base.WriteXml);
			hlp.Write("MultiChart", m_multiChart);
			if (m_stylePosArrows != null)
				hlp.Write("StylePosArrows", m_stylePosArrows);
		}

		#endregion

		#region ILayerBoundPointAnalysisPerformanceHints Members

		bool ILayerBoundPointAnalysisPerformanceHints.DrawsLabels
		{
			get { return !this.AllObjectLabelsAreEmpty; }
		}

		bool ILayerBoundPointAnalysisPerformanceHints.DrawsShadows
		{
			get { return (m_multiChart as IMultiChartExtendedPaint) != null ? ((IMultiChartExtendedPaint)m_multiChart).IsSomethingToDraw(PaintChartAspects.PaintShadow) : true; }
		}

		bool ILayerBoundPointAnalysisPerformanceHints.SymbolsHaveEqualSize
		{
			get { return false; }
		}

		bool ILayerBoundPointAnalysisPerformanceHints.SymbolsDifferInHeight
		{
			get { return CalcSymbolsDifferInHeight(m_multiChart, DataColumnNames.Count); }
		}

		bool ILayerBoundPointAnalysisPerformanceHints.UsesClassifiedSymbols
		{
			get { return false; }
		}

		#endregion
	}
}
