/*
 * Writes the exported layers as one SVG file and holds an XmlDocument only for the length of an
 * export. BeforeExportLayers builds the root svg element, a background rect and the transform that
 * fits the first layer creator's placement into the configured pixel size. Layer creators, each
 * built with a reference to this creator, can then reach the document, the node for geometries,
 * the export matrix and the output scale through the internal getters. With SkalierteKoordinaten
 * the transform lives in the matrix and rounding drops to two digits; otherwise it is written as
 * three nested g elements. AfterExportLayers saves to Filename and releases the document.
 */
using System;
using System.ComponentModel;
using BriveVik.Geometry;
using System.IO;
using System.Xml;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Projection;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;
using BriveVik.Common;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.Logging;
using System.Linq;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;


namespace BriveVik.Maps.Providers.SHP.Physical.Creation
{
	[DefaultResourceClass(typeof(Physical_Creation_Resources))]
	internal class SvgPhysicalMapCreator : BaseFileBasedPhysicalMapCreator
	{
		/// <summary>
		/// Together with m_xmlInsertGeometries this is set by BeginSvgDocument and set back to null
		/// by EndSvgDocument.
		/// </summary>
		private XmlDocument m_doc;
		/// <summary>
		/// Parent for exported geometries: the root svg element in scaled mode, the innermost of
		/// three nested g elements otherwise.
		/// </summary>
		private XmlElement m_xmlInsertGeometries;
		/// <summary>
		/// Maps placement coordinates to pixels in scaled mode; in the other mode no operation is
		/// applied to it after construction.
		/// </summary>
		private Matrix m_export;
		/// <summary>
		/// Scale applied by the g-element transforms: 1 in scaled mode, where the matrix already
		/// scales, and fScale otherwise.
		/// </summary>
		private float m_fOutputScale = 1f;
		/// <summary>
		/// Holds the RoundDigits value in force before scaled mode forced 2; null when nothing
		/// needs restoring.
		/// </summary>
		private int? m_savedRoundDigits;

		static SvgPhysicalMapCreator()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(SvgPhysicalMapCreator));
		}

		public SvgPhysicalMapCreator()
		{
			// Defaults are an 800 x 600 pixel map and 6 rounding digits; ReadXml passes the
			// current values as fallbacks for absent attributes.
			this.ExportAdditionalData = true;
			this.KartenbreitePix = 800;
			this.KartenhoehePix = 600;
			this.RoundDigits = 6;
			this.OgrCompatible = false;
		}

		protected override IGeoDataFormat InternalGeoDataFormat()
		{
			return SVGGeoFormat.Instance;
		}

		#region public Properties

		public bool ExportAdditionalData { get; set; }

		[CategoryRes("Umfang", 15)]
		[LTPropertyRes("InseldarstellungBeruecksichtigen", Order = 4)]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public bool InseldarstellungBeruecksichtigen { get; set; }

		[CategoryRes("Kartengroesse_Pixel", 15)]
		[LTPropertyRes("Breite", Order = 4)]
		public int KartenbreitePix { get; set; }

		[CategoryRes("Kartengroesse_Pixel", 15)]
		[LTPropertyRes("Hoehe", Order = 4)]
		public int KartenhoehePix { get; set; }

		[CategoryRes("Umfang", 15)]
		[LTPropertyRes("OGR_kompatibel", Order = 4)]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public bool OgrCompatible { get; set; }

		[CategoryRes("Umfang", 15)]
		[LTPropertyRes("Koordinatensystem", Order = 4)]
		[TypeConverter(typeof(BoolSkalierteKoordinatenConverter))]
		public bool SkalierteKoordinaten { get; set; }

		internal int RoundDigits { get; set; }

		#endregion

		public static bool IsDirectory(string filename)
		{
			return Directory.Exists(filename);
		}

		/// <summary>
		/// An existing directory as Filename triggers the assert, and EMExport.svg inside that
		/// directory is returned instead.
		/// </summary>
		private string GetDataSourceName()
		{
			if (!IsDirectory(Filename))
				return Filename;
			else
			{
				TraceHelper.Assert(false);
				return Path.Combine(Filename, "EMExport.svg");
			}
		}

		internal string GetLayerName(string logicalLayerName)
		{
			return logicalLayerName;
		}

		internal XmlDocument GetExportDocument()
		{
			return m_doc;
		}

		internal XmlElement GetInsertGeometriesNode()
		{
			return m_xmlInsertGeometries;
		}

		internal Matrix GetExportMatrix()
		{
			return m_export;
		}

		internal float GetOutputScale()
		{
			return m_fOutputScale;
		}

		private void BeginSvgDocument(ILogicalLayer masterLayer)
		{
			BriveVik.Drawing.Size size = new BriveVik.Drawing.Size(this.KartenbreitePix, this.KartenhoehePix);

			m_doc = new XmlDocument();
			XmlDeclaration xmlDeclaration = m_doc.CreateXmlDeclaration("1.0", null, null);
			m_doc.AppendChild(xmlDeclaration);
			
			XmlElement eleMap = m_doc.CreateElement("svg");
			m_doc.AppendChild(eleMap);

			eleMap.SetAttribute("id", "svg");
			// The default namespace is set as a plain attribute, while the cm prefix is created in
			// the reserved xmlns namespace so XmlDocument treats it as a namespace declaration.
			eleMap.SetAttribute("xmlns", "http://www.w3.org/2000/svg");
			if (this.OgrCompatible)
			{
				XmlAttribute xmlAttribute = m_doc.CreateAttribute("xmlns", "cm", "http://www.w3.org/2000/xmlns/");
				xmlAttribute.Value = "http://cloudmade.com/";
				eleMap.Attributes.Append(xmlAttribute);
			}
			eleMap.SetAttribute("width", XmlConvert.ToString(size.Width));
			eleMap.SetAttribute("height", XmlConvert.ToString(size.Height));
			// viewBox equals width and height, so one user unit is one pixel.
			eleMap.SetAttribute("viewBox", string.Format("{0} {1} {2} {3}", 0, 0, XmlConvert.ToString(size.Width), XmlConvert.ToString(size.Height)));
			eleMap.SetAttribute("fill", "#aaaaaa");
			eleMap.SetAttribute("opacity", "1");

			XmlElement xmlBackground = m_doc.CreateElement("rect");
			xmlBackground.SetAttribute("id", "background");
			xmlBackground.SetAttribute("width", XmlConvert.ToString(size.Width));
			xmlBackground.SetAttribute("height", XmlConvert.ToString(size.Height));
			xmlBackground.SetAttribute("fill", "#eae8dd");
			eleMap.AppendChild(xmlBackground);

			m_export = new Matrix();

			m_xmlInsertGeometries = eleMap;

			float offsetX = size.Width / 2f;
			float offsetY = size.Height / 2f;
			// Abs keeps the ratio positive for a negative placement side; e.g. 800 x 600 pixels
			// and a placement 400 wide, 100 high give fScale = min(2, 6) = 2, and the center lands
			// at pixel (400, 300).
			float fScale = Math.Min(Math.Abs((float)size.Width / masterLayer.ParentPlacement.Width), Math.Abs((float)size.Height / masterLayer.ParentPlacement.Height));

			float fRotationCenterX = masterLayer.ParentPlacement.GetCenter().X;
			float fRotationCenterY = masterLayer.ParentPlacement.GetCenter().Y;

			// With Prepend the last call acts first: a point is moved by minus the center, scaled
			// with y negated because SVG y grows downward, then shifted to the pixel center.
			if (this.SkalierteKoordinaten)
			{
				m_export.Translate(offsetX, offsetY, MatrixOrder.Prepend);
				m_export.Scale(fScale, -fScale, MatrixOrder.Prepend);
				m_export.Translate(-fRotationCenterX, -fRotationCenterY, MatrixOrder.Prepend);

				PointF ptmasterLayerRotationCenter = masterLayer.ParentPlacement.GetCenter().TransformPoint(m_export);

				// Saving only when nothing is saved yet keeps the earlier value if Begin runs
				// twice before End.
				if (!m_savedRoundDigits.HasValue)
					m_savedRoundDigits = this.RoundDigits;
				this.RoundDigits = 2;
				m_fOutputScale = 1;
			}
			else
			{
				//
				//Falls wir keine Skalierten Kooridnaten haben wollen erstellen wir hier 3 Gruppen.
				//
				XmlElement xmlTranslate = m_doc.CreateElement("g");
				// SVG applies the innermost transform first, so these groups repeat the
				// scaled-mode order: translate by minus the center, scale with y negated, move to
				// the pixel center.
				eleMap.AppendChild(xmlTranslate);
				xmlTranslate.SetAttribute("transform", string.Format("translate({0},{1})", XmlConvert.ToString(offsetX), XmlConvert.ToString(offsetY)));

				XmlElement xmlScale = m_doc.CreateElement("g");
				xmlTranslate.AppendChild(xmlScale);
				xmlScale.SetAttribute("transform", string.Format("scale({0},{1})", XmlConvert.ToString(fScale), XmlConvert.ToString(-fScale)));

				XmlElement xmlTranslateMap = m_doc.CreateElement("g");
				xmlScale.AppendChild(xmlTranslateMap);
				xmlTranslateMap.SetAttribute("transform", string.Format("translate({0},{1})", XmlConvert.ToString(-fRotationCenterX), XmlConvert.ToString(-fRotationCenterY)));

				m_xmlInsertGeometries = xmlTranslateMap;
				m_fOutputScale = fScale;
			}
		}

		/// <summary>
		/// Writes to Filename, drops the document and insert node, and puts back the RoundDigits
		/// saved in scaled mode.
		/// </summary>
		private void EndSvgDocument()
		{
			m_doc.Save(this.Filename);
			m_doc = null;
			m_xmlInsertGeometries = null;
			if (m_savedRoundDigits.HasValue)
			{
				this.RoundDigits = m_savedRoundDigits.Value;
				m_savedRoundDigits = null;
			}
		}

		/// <summary>
		/// The first layer creator's placement defines the viewport for every layer in the file.
		/// </summary>
		private ILogicalLayer GetMasterLayer()
		{
			return LayerCreators.FirstOrDefault().LogicalLayer;
		}

        protected override void BeforeExportLayers(BeforeExportLayersArgs e)
		{
			base.BeforeExportLayers(e);
			// Needs at least one entry in LayerCreators, whose logical layer sets the viewport.
			BeginSvgDocument(GetMasterLayer());
		}

		protected override void AfterExportLayers(bool success)
		{
			base.AfterExportLayers(success);
			// Called whatever the value of success, so saving and the RoundDigits restore also
			// happen after a failed export.
			EndSvgDocument();
		}

		protected override IPhysicalLayerCreator InternalCreateNewLayerCreator()
		{
			return new SvgPhysicalLayerCreator(this);
		}

		/// <summary>
		/// Falls back to IdentityMetric.Instance when ServiceProvider is unset or offers no
		/// IMetric, asserting in either case.
		/// </summary>
		protected IMetric GetLayoutMetric()
		{
			TraceHelper.Assert(ServiceProvider != null, "ServiceProvider sollte zuvor gesetzt werden.");
			IMetric metric = ServiceProvider?.GetService<IMetric>();
			TraceHelper.Assert(metric != null, "Über den ServiceProvider kann keine Metrik ermittelt werden.");
			if (metric == null)
				metric = IdentityMetric.Instance;
			return metric;
		}

		#region "XML - Ein/Ausgabe"

		public override void ReadXml(XmlReader reader)
		{
			// Attributes are read with current values as fallbacks; RoundDigits is not among the
			// stored settings, and child elements go to the base class.
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

			this.ExportAdditionalData = helper.GetAttribute("ExportAdditionalData", ExportAdditionalData);
			this.InseldarstellungBeruecksichtigen = helper.GetAttribute("InseldarstellungBeruecksichtigen", InseldarstellungBeruecksichtigen);
			this.KartenbreitePix = helper.GetAttribute("KartenbreitePix", KartenbreitePix);
			this.KartenhoehePix = helper.GetAttribute("KartenhoehePix", KartenhoehePix);
			this.OgrCompatible = helper.GetAttribute("OgrCompatible", OgrCompatible);
			this.SkalierteKoordinaten = helper.GetAttribute("SkalierteKoordinaten", SkalierteKoordinaten);

			helper.ReadElements(delegate (XmlReader readerChild)
			{
				base.ReadXml(readerChild);
			});
		}

		public override void WriteXml(XmlWriter writer)
		{
			// Writes the same six attributes ReadXml reads, then the base class content through
			// WriteBaseClass.
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

			helper.WriteAttributeString("ExportAdditionalData", this.ExportAdditionalData);

			helper.WriteAttributeString("InseldarstellungBeruecksichtigen", InseldarstellungBeruecksichtigen);
			helper.WriteAttributeString("KartenbreitePix", KartenbreitePix);
			helper.WriteAttributeString("KartenhoehePix", KartenhoehePix);
			helper.WriteAttributeString("OgrCompatible", OgrCompatible);
			helper.WriteAttributeString("SkalierteKoordinaten", SkalierteKoordinaten);

			helper.WriteBaseClass(delegate (XmlWriter writerChild)
			{
				base.WriteXml(writerChild);
			});
		}

		#endregion

		#region TypeConverter

		public class BoolSkalierteKoordinatenConverter : BoolTypeConverter
		{
			public BoolSkalierteKoordinatenConverter() : base(Physical_Creation_Resources.InPixelkoordinatenUmrechnen, Physical_Creation_Resources.OriginalkoordinatenMitTransformationVerwenden)
			{

			}
		}

		#endregion
	}
}
