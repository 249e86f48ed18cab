using System;
using System.Xml;

using BriveVik.WindowlessComponents;
using BriveVik.Classify;
using BriveVik.Maps.Analysis.PropertyPages;

using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.ComponentModel.Attributes;

using BriveVik.Data.Common;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.TransparentImage;

using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Mapbased.Datenschnittstellen;
using BriveVik.Maps.Analysis.Mapbased.Editors;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Common.Winforms;
using BriveVik.Common.Properties;
using BriveVik.Common.Xml;


namespace BriveVik.Maps.Analysis.Mapbased
{
	/// <summary>
	/// Summary for UniformeSymbolanalyse.
	/// </summary>
	public class UniformeSymbolanalyse : UnivariateSymbolanalyse
	{
		#region pseudo constructor

		static UniformeSymbolanalyse()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(UniformeSymbolanalyse));
		}

		/// <summary>
		/// Configures a single-class classification so every object with data gets the same symbol;
		/// the class list must keep at least one entry, because drawing and the icon read entry 0.
		/// </summary>
		public UniformeSymbolanalyse()
		{
			SymbolanalyseImplementation.Uniform = true;

			// Einheitlicher Symbol
			SymbolanalyseImplementation.KlassifizierungFarbe.GenAequidistant(1, 0, 1);
			// The size is set to twice the default uniform size in centimetres.
			SymbolanalyseImplementation.KlassifizierungFarbe.ApplySizes(0, 2*KlassifizierungDefaults.Current.SizeCmUniform);
			SymbolanalyseImplementation.KlassifizierungFarbe.ApplyColors(Color.Red, Color.Yellow);
			SymbolanalyseImplementation.KlassifizierungFarbe.DataType = typeof(double);
			// The "EINH" user mode is set here and again after reading XML, so a loaded analysis
			// keeps the uniform mode.
			SymbolanalyseImplementation.KlassifizierungFarbe.ExtendedProperties["UserMode"] = "EINH";
			KlassifizierungHelper.InitKlassifizierungTags(SymbolanalyseImplementation.KlassifizierungFarbe, typeof(TransparentImage), true);

			// The analysis starts with no data columns bound.
			DataColumnNames.Clear();
			Caption = TypeDescription;
		}
		#endregion pseudo constructor

		#region + Description of analysis type
		public override string TypeDescription
		{
			get { return BriveVik.Maps.Analysis.Mapbased.MapbasedAnalysis_Resources.EinheitlicheSymbole; }
		}
		#endregion

		#region + mechanism to be derived from symbol-analysis

		protected override string GetXamlImageContent()
		{
			return BriveVik.Maps.Analysis.Analysenicons_Resources.SymboleEinheitlichXaml;
		}

		/// <summary>
		/// Gibt einen zugehörigen Editor zurück
		/// </summary>
		protected override AnalysisEditor InternalGetEditor()
		{
			return new UniformeSymbolanalyseEditor(this);
		}

		/// <summary>
		/// Zeichnet das Analyseobjekt
		/// </summary>
		/// <param name="papa">Informationen für Zeichnen-Methode</param>
		/// <returns>rechteckige Ausdehnung, die gezeichnet wurde.
		/// Bei leerem Rechteck kann davon ausgegangen werden, dass nichts sichtbares gezeichnet wurde</returns>
		public override RectangleF DrawObject(PointAnalysisPaintArgs papa)
		{
			if (papa == null)
			{
				throw new ArgumentNullException();
			}

			// An empty rectangle tells the caller that nothing visible was drawn.
			if (!SymbolanalyseImplementation.IsSomethingToDraw(papa.DrawAspects))
			{
				// else...
				return RectangleF.Empty;
			} // if (!IsSomethingToDraw(flags))

			// Datenverfügbarkeit prüfen
			if (GetData(ObjectID(papa.ObjectIndex)) == null)
			{
				return RectangleF.Empty;
			} // if (GetData == null)

			// Converts the classification size unit to map measurement at this object's
			// coordinate, so the symbol size can vary with the layer's location.
			SizeScale umf = SymbolanalyseImplementation.KlassifizierungGroesseUnit.GetFactorKlassifizierungToMeasurement(Layer, papa.CoordinateMidpoint);

			return SymbolanalyseImplementation.DrawObject(papa,
				papa.Midpoint,
				new DrawObjectConstantProvider(0.0),
				papa.DrawAspects,
				umf);
		}

		/// <summary>
		/// Liefert ein Icon, das zeichnet, wie die Einträge von der Analyse eingezeichnet würden
		/// </summary>
		/// <param name="iargs">Argumente aus denen spezifischere Informationen entnommen werden.
		/// iargs.Size: Größe in der das Icon waagerecht gezoomt wird.</param>
		/// <returns>Icon</returns>
		public override IImage GetIcon(IconProviderArgs iargs)
		{
			try
			{

				Size size = iargs.Size;

				TransparentImage tiImage = SymbolanalyseImplementation.KlassifizierungFarbe[0].Tag as TransparentImage;
				Color color = CommonBrush.GetRepresentativeColor(SymbolanalyseImplementation.KlassifizierungFarbe[0].farbe);

				// Bild zu neu zeichnen
				IBitmap imgNew = iargs.DrawingFactory.CreateBitmap(size.Width, size.Height);
				IGraphics gNew = iargs.DrawingFactory.CreateGraphics(imgNew);

				gNew.SmoothingMode = SmoothingMode.AntiAlias;

				// Shrinking by one pixel keeps the symbol and its antialiased edge inside the
				// bitmap; with 16x16 the centre becomes 7.5,7.5.
				size.Width --;
				size.Height--;

				TransparentImageDrawArgs tida = new TransparentImageDrawArgs(gNew, size,
					new PointF((size.Width) / 2.0f,
								(size.Height) / 2.0f),
					color);

				// direktes Zeichnen
				TransparentImage.DrawImages(tiImage, tida);

				gNew.Dispose();

				return imgNew;
			} catch
			{
				return null;
			}
		}

		/// <summary>
		/// This class writes nothing of its own, so the saved element is the base class's.
		/// </summary>
		private void xrh_ReadElement(XmlReader reader)
		{
			base.ReadXml(reader);
		}

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper xrh = new LTXmlReaderHelper(reader);
			xrh.ReadElements(xrh_ReadElement);

			// Uniform mode and user mode are restored after reading, whatever values the XML
			// contained.
			SymbolanalyseImplementation.Uniform = true;

			SymbolanalyseImplementation.KlassifizierungFarbe.ExtendedProperties["UserMode"] = "EINH";
		}
		#endregion
	}
}
