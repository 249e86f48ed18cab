/*
 * Describes one layer of an HTML export. ReadXml stores the layer name and connected table name,
 * and Init turns those names into objects, using the design's component tree and the QueryTables
 * event. PrepareData fills Coords with one polygon in image pixels per visible element key, and
 * ReplaceTags fills the TextFormat template for a key from the layer's columns or from aggregated
 * rows of the connected table. The Layer and ConnectedTable setters clear a stored name that no
 * longer matches its object, and WriteXml then writes names taken from the resolved objects.
 */
using System;
using System.Collections.Generic;
using BriveVik.Data.Matching;
using BriveVik.Data.Matching.Tags;
using BriveVik.Data.Common;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using BriveVik.Maps.Providers;
using BriveVik.Drawing;
using BriveVik.Common.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using System.Linq;
using System.ComponentModel;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents;
using BriveVik.Maps.Analysis.Layers;

namespace BriveVik.Easymap.HTMLExport
{
	public abstract class LayerDefinition : IXmlSerializable
	{
		protected HTMLExportDesign m_Design;
		protected string m_LayerName;
		protected WindowlessComponent m_Layer;
		protected int m_Count;
		protected string m_TextFormat;
		protected string m_NaText;
		protected string m_ConnectedTableName;
		protected object m_ConnectedTable;
		protected string m_ConnectedTableKeyColumnName;

		/// <summary>
		/// Leaves Design null, so the Design setter copies no default TextFormat here.
		/// </summary>
		public LayerDefinition()
			: this(null)
		{
		}


		/// <summary>
		/// Maps each element key string to its polygon points. The first entry for a key is kept,
		/// because both Prepare methods skip keys already present.
		/// </summary>
		protected Dictionary<string, PointF[]> m_Coords = new Dictionary<string, PointF[]>();
		/// <summary>
		/// Replaced by a fresh parse every time a non-null TextFormat is assigned.
		/// </summary>
		protected List<Tag> m_TextTags = new List<Tag>();

		public LayerDefinition(HTMLExportDesign design)
		{
			this.Design = design;
		}


		/// <summary>
		/// Initialiseirt diejenigen Felder, die nur intern als Zeiger verwendet werden.
		/// </summary>
		public void Init(bool reset)
		{
			// Setting Layer to null keeps m_LayerName, so a reset makes the code below look both
			// objects up again by their stored names.
			if (reset)
			{
				this.Layer = null;
				this.ConnectedTable = null;
			}
			if (this.Layer == null && (!string.IsNullOrEmpty(this.m_LayerName)))
			{
				// Needs m_Design and its HTMLExport to be set whenever a layer name is stored; a
				// name that matches no component throws.
				this.Layer = (WindowlessComponent)m_Design.HTMLExport.Root.FindComponentByName(m_LayerName);
				if (this.Layer == null)
				{
					throw new ArgumentException();
				}
			}
			if (this.ConnectedTable == null && (!string.IsNullOrEmpty(this.m_ConnectedTableName)))
			{
				// The candidate tables come from QueryTables handlers, and the first one whose
				// Name matches wins.
				PageChooseMatchingTable.QueryTablesEventArgs e = new PageChooseMatchingTable.QueryTablesEventArgs();
				m_Design.HTMLExport.RaiseQueryTables(this,e);
				foreach (ILTComponent c in e.Tables)
				{
					if (c.Name == m_ConnectedTableName)
					{
						this.ConnectedTable = c;
						break;
					}
				}
				if (this.ConnectedTable == null)
				{
					throw new ArgumentException();
				}
			}
		}

		public virtual HTMLExportDesign Design
		{
			get { return m_Design; }
			set {
				m_Design = value;
				// Copies the design's default TextFormat only when none is set yet. It writes the
				// field directly, so TextTags are not parsed again here.
				if (m_Design != null && string.IsNullOrEmpty(m_TextFormat) && !string.IsNullOrEmpty(m_Design.Properties["TextFormat"]))
				{
					m_TextFormat = m_Design.Properties["TextFormat"];
				}
			}
		}

		public WindowlessComponent Layer
		{
			get { return m_Layer; }
			set
			{
				m_Layer = value;
				// A layer with a different name makes the stored name stale, so it is cleared and
				// WriteXml later takes the name from the layer itself.
				if (m_Layer != null && m_Layer.Name != this.m_LayerName)
				{
					m_LayerName = null;
				}
			}
		}

		public int Count
		{
			get
			{
				return m_Count;
			}
			set { m_Count = value; }
		}

		public virtual string Caption
		{
			get {
				if (m_Layer != null)
				{
					return m_Layer.Path;
				}
				else
				{
					return Properties.Resources.txtUnbekannt;
				}
			}
		}

		public Dictionary<string, BriveVik.Drawing.PointF[]> Coords
		{
			get { return m_Coords; }
		}

		public List<BriveVik.Data.Matching.Tags.Tag> TextTags
		{
			get { return m_TextTags; }
		}

		public string TextFormat
		{
			get
			{
				return m_TextFormat;
			}
			set
			{
				m_TextFormat = value;
				// Tags are parsed with the NaText current at this moment; changing NaText later
				// does not parse them again.
				if (m_TextFormat != null)
				{
					m_TextTags = BriveVik.Data.Matching.Tags.Tag.ParseTags(m_TextFormat, m_NaText);
				}
			}
		}

		public string NaText
		{
			get { return m_NaText; }
			set { m_NaText = value; }
		}



		/// <summary>
		/// Needs Layer to be resolved, for example by Init. Graph layers share the symbol path, and
		/// any other layer type throws.
		/// </summary>
		public virtual void PrepareData()
		{
			if (m_Layer is GeographicLayer)
			{
				this.PrepareGeographicLayer();
			}
			else if (m_Layer is BriveVik.Maps.Analysis.Layers.SymbolAnalysisLayer)
			{
				this.PrepareSymbolAnalysisLayer();
			}
			else if (m_Layer is BriveVik.Maps.Analysis.Layers.GraphAnalysisLayer)
			{
				this.PrepareSymbolAnalysisLayer();
			}
			else
			{
				throw new InvalidOperationException();
			}
		}

		protected virtual void PrepareGeographicLayer()
		{
			GeographicLayer layer = (GeographicLayer)m_Layer;
            Matrix m;
			// Maps layer coordinates into the coordinate space of the export root, so the polygons
			// can be clipped against ImageBounds.
			m = m_Design.HTMLExport.GetTransform(m_Design.HTMLExport.Root, m_Layer);
			Rectangle r;
			r = m_Design.HTMLExport.ImageBounds;

            // Generalization tolerance in pixels, passed on to PolyPolygonF.Generalize.
            float pixelCompare = m_Design.LayerGeneralisierung;

			foreach (ILayerElement layerelement in layer.LogicalLayer.Elements)
			{
				if (layerelement.PartiallyVisible)
				{
					string key = layerelement.Key.ToString();
					// Elements already recorded are skipped, so calling PrepareData again adds
					// nothing for keys it has already seen.
					if (!m_Coords.ContainsKey(key))
					{
						try
						{
							PolyPolygonF ppGeo = null;
							PolyPolygonF ppGeoTransformed = null;
							PolyPolygonF ppGeoTransformedIntersected = null;
							PolyPolygonF ppGeoTransformedIntersectedGeneralized = null;
							ppGeo = layerelement.Shape;
							// Pipeline: shape, then transform, then clip to the image bounds, then
							// generalize. An empty result at any stage skips the element.
							if (ppGeo == null || ppGeo.IsEmpty) { continue; }
							ppGeoTransformed = PolyPolygonF.Transform(ppGeo, m);
							if (ppGeoTransformed == null || ppGeoTransformed.IsEmpty) { continue; }
							ppGeoTransformedIntersected = PolyPolygonF.Intersection(ppGeoTransformed, r);
							if (ppGeoTransformedIntersected ==null || ppGeoTransformedIntersected.IsEmpty) { continue; }
							ppGeoTransformedIntersectedGeneralized = PolyPolygonF.Generalize(ppGeoTransformedIntersected, pixelCompare);
							if (ppGeoTransformedIntersectedGeneralized != null && !ppGeoTransformedIntersectedGeneralized.IsEmpty)
							{
								// ConnectedPolygon joins all parts into one polygon. Its point
								// array is stored before the polygon is disposed.
								var poly = ppGeoTransformedIntersectedGeneralized.ConnectedPolygon;
								m_Coords.Add(key, poly.Points);
								poly.Dispose();
							}
						}
						catch (Exception ex)
						{
							// A failure on one element shows a message box, and the loop then goes
							// on with the next element.
							string txt = String.Format("Exeption: '{0}' Msg: {1}", ex.GetType().Name, ex.Message);
							System.Windows.Forms.MessageBox.Show(txt);
						}
					}
				}
			}
		}

		protected virtual void PrepareSymbolAnalysisLayer()
		{
			// Both symbol and graph layers must be SelfDrawnAnalysisLayer, or this cast throws.
			SelfDrawnAnalysisLayer layer = (SelfDrawnAnalysisLayer)this.m_Layer;
			Matrix m;
			m = m_Design.HTMLExport.GetTransform(m_Design.HTMLExport.Root, m_Layer);
			Rectangle r;
			r = m_Design.HTMLExport.ImageBounds;
            float pixelCompare = m_Design.LayerGeneralisierung;

			IVirtualChildProvidingLayer vlayer = layer;
			IAnalysisLayer analysisLayer = layer;

			for (int i = 0; i < vlayer.VChildCount; i++)
			{
				IVirtualChild vchild = vlayer.GetVChild(i);

				
				object key = null;
				if (vchild != null) { key = vchild.Key; }
				if (key != null)
				{
					if (!m_Coords.ContainsKey(key.ToString()))
					{
						WindowlessComponent wc = (WindowlessComponent)vchild;
						if (wc != null && wc.EffectiveVisible)
						{
							// For map-based analyses, a child whose geographic element is missing
							// or not partially visible is skipped, matching the visibility rule of
							// the geographic path.
							if (layer.Analyse is BriveVik.Maps.Analysis.Mapbased.MapBasedAnalysis)
							{
								GeographicLayer gflayer = ((BriveVik.Maps.Analysis.Mapbased.MapBasedAnalysis)layer.Analyse).Layer;
								if (gflayer != null && gflayer.LogicalLayer != null)
								{
									ILayerElement le = gflayer.LogicalLayer.Elements[key];
									if (le == null || le.PartiallyVisible == false) { continue; }
								}
							}
							// Starts from the bounding rectangle of the child's scaled location.
							PolyPolygonF pp = new PolyPolygonF(wc.ScaledLocation.Bounds);
							if (!pp.IsEmpty)
							{
								if (wc is BriveVik.Maps.Analysis.Layers.Elements.VirtualSpoke)
								{
									BriveVik.Maps.Analysis.Layers.Elements.VirtualSpoke spoke = (BriveVik.Maps.Analysis.Layers.Elements.VirtualSpoke)wc;
									// Spokes use a buffer polygon around the spoke instead of a
									// rectangle; the buffer width is 10 passed through the spoke's
									// inverse composite transform.
									float bufferSize = spoke.InverseCompositeTransform.TransformSize(10);
									var poly = spoke.GetBufferPolygon(bufferSize);
									if (poly == null || poly.IsEmpty) { continue; }
									pp = (PolyPolygonF)poly;
								}
								
								pp = PolyPolygonF.Transform(pp, m);
								if (!pp.IsEmpty)
								{
									pp = PolyPolygonF.Intersection(pp, r);
									if (!pp.IsEmpty)
									{
										pp = PolyPolygonF.Generalize(pp, pixelCompare);
										if (!pp.IsEmpty)
										{
											// Only the first polygon of the result is stored,
											// whereas the geographic path merges all parts into
											// one.
											m_Coords.Add(key.ToString(), pp.GetPolygon(0).Points);
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns taggedString with the text of each parsed tag replaced for the given key. The
		/// layer's data source must have a primary key, and a key column name is required whenever
		/// a connected data source exists.
		/// </summary>
		public string ReplaceTags(string taggedString, object key)
		{
			string outString = taggedString;
			List<Tag> tags = TextTags;
			IDataSource layerDataSource = this.Layer.ToDataSource();
			IDataSource connectedDataSource = this.ConnectedTable.ToDataSource();
			if (!layerDataSource.HasPrimaryKey())
			{
				throw new InvalidOperationException("120620131604");
			}
			if (connectedDataSource != null)
			{
				if (string.IsNullOrEmpty(this.ConnectedTableKeyColumnName))
				{
					throw new InvalidOperationException("120620131625");
				}
			}
			string keyColumnName = this.ConnectedTableKeyColumnName;
			object rowForPrimaryKey = null;
			try
			{
				// If the row lookup fails, the row stays null. Layer column reads then fail
				// silently, and those tags fall back to DefaultText.
				rowForPrimaryKey = layerDataSource.GetRowForPrimaryKey(key);
			}
			catch
			{
			}

			object replacedText = null;
			foreach (Tag tag in tags)
			{
				replacedText = null;
				try
				{
					// A tag whose column is "key", in any case, yields the key itself. The
					// continue still runs the finally block, so for key 42 every occurrence of
					// that tag becomes "42".
					if (tag.ColumnName.ToLowerInvariant() == "key") { replacedText = key.ToString(); continue; }
					PropertyDescriptor pd = null;
					var columnName = tag.ColumnName;
					pd = layerDataSource.Columns[columnName];
					if (pd != null)
					{
						// Original data
						if (!tag.AggregationMode.HasValue)
						{
							try
							{
								replacedText = pd.GetValue(rowForPrimaryKey);
							}
							catch
							{
							}
						}
					}
					// Evtl fremde Tabelle?
					if (connectedDataSource != null)
					{
						// Aggregation derzeit nur für unterschiedliche Tabellen
						if (tag.AggregationMode.HasValue)
						{
							// Aggregated tags read from the connected table. A missing column
							// there leaves replacedText null, so the tag gets DefaultText.
							pd = connectedDataSource.Columns[columnName];
							if (pd == null) { continue; }
							// Collects the connected rows whose key column equals the key and
							// feeds their column values to the aggregation mode's Calc.
							IEnumerable<object> sourceRows = connectedDataSource.FindAnyRowsByKey(keyColumnName, key);
							var calcMode = BriveVik.Data.Aggregation.AggregationModeProvider.GetAggregationModeObject(tag.AggregationMode.Value);
							replacedText = calcMode.Calc(sourceRows.Select(r => pd.GetValue(r)));
						}
					}
					if (pd != null)
					{
						// Formats with the descriptor found last: the connected column for
						// aggregated tags, otherwise the layer column.
						replacedText = FormatString(replacedText, pd);
					}
				}
				finally
				{
					// The finally block makes every tag be replaced on each pass, falling back to
					// DefaultText when no value was found. Replace substitutes every occurrence of
					// the tag text.
					if (replacedText == null) { replacedText = tag.DefaultText; }
					outString = outString.Replace(tag.TagText, replacedText.ToString());
				}
			}
			return outString;
		}

		public virtual string FormatString(object value, PropertyDescriptor pd)
		{
			// Null stays null, so ReplaceTags falls back to the tag's DefaultText.
			if (value == null) { return null; }
			TypeConverter tc = pd.Converter;
			if (tc != null)
			{
				return tc.ConvertToString(value);
			}
			else
			{
				return value.ToString();
			}
		}

		public object ConnectedTable
		{
			get
			{
				return m_ConnectedTable;
			}
			set
			{
				m_ConnectedTable = value;
				// Same rule as Layer: a table component whose name differs clears the stored name.
				// Values that are not ILTComponent keep it.
				if (m_ConnectedTable is ILTComponent && ((ILTComponent)m_ConnectedTable).Name != this.m_ConnectedTableName)
				{
					m_ConnectedTableName = null;
				}
			}
		}

		public string ConnectedTableKeyColumnName
		{
			get
			{
				return m_ConnectedTableKeyColumnName;
			}
			set
			{
				m_ConnectedTableKeyColumnName = value;
			}
		}

		#region IXmlSerializable Members

		public System.Xml.Schema.XmlSchema GetSchema()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Each attribute keeps the current value when it is absent. Only names are read here, and
		/// Init must resolve them afterwards.
		/// </summary>
		public virtual void ReadXml(System.Xml.XmlReader reader)
		{
			LTXmlReaderHelper r = new LTXmlReaderHelper(reader);
			this.m_LayerName = r.GetAttribute("LayerName", this.m_LayerName);
			this.m_ConnectedTableName = r.GetAttribute("ConnectedTableName", this.m_ConnectedTableName);
			this.ConnectedTableKeyColumnName = r.GetAttribute("ConnectedTableKeyColumnName", this.ConnectedTableKeyColumnName);
			// Goes through the setter, so TextTags are parsed from the loaded format.
			this.TextFormat = r.GetAttribute("TextFormat", m_TextFormat);
			r.ReadElements(null);

		}

		public virtual void WriteXml(System.Xml.XmlWriter writer)
		{
			LTXmlWriterHelper w = new LTXmlWriterHelper(writer);
			// Refreshes the names from the resolved objects first, so a newly assigned layer or
			// table is written under its current name.
			if (Layer != null) { this.m_LayerName = Layer.Name; }
			if (ConnectedTable is ILTComponent) { this.m_ConnectedTableName = ((ILTComponent)ConnectedTable).Name; }
			w.WriteAttributeString("LayerName", this.m_LayerName);
			w.WriteAttributeString("ConnectedTableName", this.m_ConnectedTableName);
			w.WriteAttributeString("ConnectedTableKeyColumnName", this.ConnectedTableKeyColumnName);
			w.WriteAttributeString("TextFormat", this.m_TextFormat);
		}

		#endregion
	}
}
