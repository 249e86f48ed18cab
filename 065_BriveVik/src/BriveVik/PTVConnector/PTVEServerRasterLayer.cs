/*
 * Concrete layer that plugs an e-server raster provider into the base raster layer and exposes
 * that provider's server URL and map name in the property grid. Both setters skip unchanged
 * values, raise a change notification, write to the provider and invalidate the layer, so the next
 * paint fetches a new image. XML persistence writes both strings as attributes ahead of the base
 * class data.
 */
namespace BriveVik.PTVConnector {
	using System.Xml;

	using BriveVik.Common;
	using BriveVik.Common.PropertyGrid;
	using BriveVik.Common.Interfaces;
	using BriveVik.Common.Xml;
	using BriveVik.Drawing.Winforms;
	using BriveVik.WindowlessComponents;

	[DefaultResourceClass(typeof(BriveVik.PTVConnector.PTVEServerRasterLayer_Resources))]
	public class PTVEServerRasterLayer : PTVBaseRasterLayer {
		public PTVEServerRasterLayer() {
		}

		static PTVEServerRasterLayer() {
			LtPropertySpecTypeDescriptionProvider.Register(typeof(PTVEServerRasterLayer));
		}

		protected override PTVRasterProvider CreateProvider()
		{
			// Called from the base constructor; the new provider takes its initial URL and map
			// name from the application settings.
			return new PTVEServerRasterProvider(BriveVik.Drawing.Factories.Instance);
		}

		public static BriveVik.Drawing.IImage Icon
		{
			get
			{
				return BriveVik.PTVConnector.Properties.Resources.PTVServerLayer.FromGDI();
			}
		}


		private PTVEServerRasterProvider PTVEServerRasterProvider { get { return this.ImageProvider as PTVEServerRasterProvider; } }

		[CategoryRes("Allgemein")]
		[LTPropertyRes("URLDesEMapServer")]
		public string URL {
			get { return this.PTVEServerRasterProvider.URL; }
			set {
				// object.Equals counts two nulls as equal, so setting null over null changes
				// nothing.
				if(object.Equals(this.PTVEServerRasterProvider.URL,value)) { return; }
				this.RaisePropertyChanged("URL", this.PTVEServerRasterProvider.URL, value);
				this.PTVEServerRasterProvider.URL = value;
				this.Invalidate();
			}
		}

		[CategoryRes("Allgemein")]
		[LTPropertyRes("KartennameDesEMapServer")]
		public string MapName {
			get { return this.PTVEServerRasterProvider.MapName; }
			set {
				if(object.Equals(this.PTVEServerRasterProvider.MapName,value)) { return; }
				this.RaisePropertyChanged("MapName", this.PTVEServerRasterProvider.MapName, value);
				this.PTVEServerRasterProvider.MapName = value;
				this.Invalidate();
			}
		}

		public override void WriteXml(XmlWriter writer) {
			var xmlWriter = new LTXmlWriterHelper(writer);
			xmlWriter.WriteAttributeString("URL", URL);
			xmlWriter.WriteAttributeString("MapName", MapName);
			
			xmlWriter.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
		}

		public override void ReadXml(XmlReader reader) {
			var xmlReader = new LTXmlReaderHelper(reader);
			// A missing attribute keeps its current value; because the values go through the
			// setters, a changed value notifies and invalidates.
			URL = xmlReader.GetAttribute("URL", URL);
			MapName = xmlReader.GetAttribute("MapName", MapName);
			
			xmlReader.ReadElements(new XmlReaderDelegate(base.ReadXml));
		}

	}
}
