/*
 * A raster layer whose provider renders maps through an xMap server. Its only own setting is the
 * server URL, which it passes straight through to the provider and persists as an XML attribute
 * before the base class's data. The static constructor forces the assembly initializer to run and
 * registers the layer with the property-grid type description provider.
 */
using BriveVik.WindowlessComponents.Special.Predefined.Raster;


using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;

namespace BriveVik.PTVConnector
{
	[Common.PropertyGrid.DefaultResourceClass(typeof(PTVXServerRasterLayer_Resources))]
	public class PTVXServerRasterLayer : PTVBaseRasterLayer
	{
		public PTVXServerRasterLayer()
		{
			Caption = PTVXServerRasterLayer_Resources.StrassennetzPTVXMapServer;
		}

		static PTVXServerRasterLayer()
		{
			// The call runs Initializer's static constructor, which queues the type editor
			// registration.
			Initializer.Initialize();
			BriveVik.Common.PropertyGrid.LtPropertySpecTypeDescriptionProvider.Register(typeof(PTVXServerRasterLayer));
		}

		protected override PTVRasterProvider CreateProvider()
		{
			// The base class calls this to obtain the provider; the URL property below reads it
			// back through ImageProvider.
			return new PTVXServerRasterProvider(Factories.Instance);
		}

		public static IImage Icon => Properties.Resources.PTVServerLayer.FromGDI();

		private PTVXServerRasterProvider PTVXServerRasterProvider
		{
			get { return ImageProvider as PTVXServerRasterProvider; }
		}

		[Common.PropertyGrid.CategoryRes("Allgemein")]
		[Common.PropertyGrid.LTPropertyRes("URLDesXMapServer")]
		public string URL
		{
			get { return PTVXServerRasterProvider.URL; }
			set
			{
				// An unchanged URL is ignored, so the old cached map and the layer stay valid.
				if (Equals(PTVXServerRasterProvider.URL, value))
				{
					return;
				}
				// The change is raised while the provider still holds the old value. Invalidate
				// then follows the assignment, and the provider setter has already dropped its
				// cached image.
				RaisePropertyChanged("URL", PTVXServerRasterProvider.URL, value);
				PTVXServerRasterProvider.URL = value;
				Invalidate();
			}
		}

		public override void WriteXml(System.Xml.XmlWriter writer)
		{
			var xw = new Common.Xml.LTXmlWriterHelper(writer);
			xw.WriteAttributeString("URL", URL);
			xw.WriteBaseClass(base.WriteXml);
		}

		public override void ReadXml(System.Xml.XmlReader reader)
		{
			var xr = new Common.Xml.LTXmlReaderHelper(reader);
			URL = xr.GetAttribute("URL", URL);
			xr.ReadElements(base.ReadXml);
		}
	}
}
