/*
 * A map layer that shows maps from a PTV xMapServer web service. CreateProvider supplies a
 * PTVXServerRasterProvider, and the layer's URL property reads and writes that provider's URL. XML
 * persistence stores the URL as an attribute ahead of the base class data.
 */
using PTV = BriveVik.PTVConnector.xmap;
using BriveVik.PTVConnector.Properties;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;
using BriveVik.Drawing;
using BriveVik.Common.Xml;
using System.Xml;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing.Winforms;

namespace BriveVik.PTVConnector
{
    /// <summary>
    /// Ebene zur Darstellung der Webdienst-Karten vom XMapServer von PTV
    /// </summary>
    [DefaultResourceClass(typeof(PTVXServerRasterLayer_Resources))]
    public class PTVXServerRasterLayer : PTVBaseRasterLayer
    {
        /// <summary>Neue Instanz</summary>
        public PTVXServerRasterLayer() : base()
        {
            this.Caption = PTVXServerRasterLayer_Resources.StrassennetzPTVXMapServer;
        }

        static PTVXServerRasterLayer()
        {
            // Touching Initializer runs its static constructor, which queues type-editor
            // registration before the layer is registered with the property grid.
            Initializer.Initialize();
            LtPropertySpecTypeDescriptionProvider.Register(typeof(PTVXServerRasterLayer));
        }

        protected override PTVRasterProvider CreateProvider()
        {
            // The private PTVXServerRasterProvider property casts ImageProvider back to this type,
            // and it yields null if another provider type is set.
            return new PTVXServerRasterProvider(BriveVik.Drawing.Factories.Instance);
        }

        /// <summary>
        /// Gibt das Symbol für <see cref="PTVXServerRasterLayer"/> zurück
        /// </summary>
        public static IImage Icon
        {
            get
            {
                return BriveVik.PTVConnector.Properties.Resources.PTVServerLayer.FromGDI();
            }
        }

        /// <summary>Der Provider, der auf den PTV-XMapServer zugreift</summary>
        private PTVXServerRasterProvider PTVXServerRasterProvider
        {
            get
            {
                return this.ImageProvider as PTVXServerRasterProvider;
            }
        }

        /// <summary>
        /// URL des XMapServers
        /// </summary>
        [CategoryRes("Allgemein")]
        [LTPropertyRes("URLDesXMapServer")]
        public string URL
        {
            get
            {
                return this.PTVXServerRasterProvider.URL;
            }
            set
            {
                // Assigning the current URL again returns early, so no change event and no redraw
                // follow.
                if (Equals(this.PTVXServerRasterProvider.URL, value))
                    return;
                // The event carries the old and the new value and is raised before the provider
                // changes. The provider's setter drops its cached image, and Invalidate then
                // requests a redraw.
                this.RaisePropertyChanged("URL", this.PTVXServerRasterProvider.URL, value);
                this.PTVXServerRasterProvider.URL =  value;
                this.Invalidate();
            }
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper w = new LTXmlWriterHelper(writer);
            // The attribute is written before the base class content, because attributes must
            // precede child elements.
            w.WriteAttributeString("URL", this.URL);

            w.WriteBaseClass(base.WriteXml);
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper w = new LTXmlReaderHelper(reader);

            // Keeps the current URL when the attribute is missing. Going through the setter means
            // loading also raises the change event and invalidates.
            this.URL = w.GetAttribute("URL", this.URL);

            w.ReadElements(base.ReadXml);
        }
    }
}
