/*
 * Connects a legend component to the component that supplies its legend content. Bind looks up the
 * legend among the document's nodes and the provider first among analyses, then among nodes, and
 * sets the legend's LegendProvider. UnBind clears that link and both properties, and Dispose calls
 * UnBind. The IContentComponentBinding answers depend on the BoundToContentComponent flag, which
 * is written and read as an XML attribute in front of the base data.
 */
namespace BriveVik.Easymap.App.DataBinding.WindowlessComponents {

    [BriveVik.Easymap.App.Doc.Attributes.BoundProperty("BindFrom",
        BriveVik.Easymap.App.Doc.Attributes.BindingType.normal)]
    [BriveVik.Easymap.App.Doc.Attributes.BoundProperty("BindTo",
        BriveVik.Easymap.App.Doc.Attributes.BindingType.forceDeletion)]
    internal class LegendBinding : BaseDataBinder, IContentComponentBinding {

#pragma warning disable

        public LegendBinding() {
        }

#pragma warning restore

        public BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendComponent LegendComponent {
            get;
            private set;
        }

        public Common.ComponentModel.ILTComponent LegendProvider {
            get;
            private set;
        }

        public override void Bind() {
            LegendComponent = (BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendComponent)
                Common.ComponentModel.LTComponentHelper.FindComponentByName(
                Document.NodeManager, this.BindTo);

            // Analyses are searched first, and the node list is tried only if nothing is found
            // there. So an analysis wins over a node with the same name.
            LegendProvider = (Common.ComponentModel.ILTComponent)
                Common.ComponentModel.LTComponentHelper.FindComponentByName(
                Document.AnalysisManager, this.BindFrom);
            if (LegendProvider == null) {
                LegendProvider = (Common.ComponentModel.ILTComponent)
                    Common.ComponentModel.LTComponentHelper.FindComponentByName(
                    Document.NodeManager, this.BindFrom);
            }
            // Both lookups finish before these checks, so the properties can hold partial results
            // when an exception is thrown here.
            if (LegendComponent == null) {
                throw new ObjectBindingException(BindTo, "LegendComponent");
            }
            if (LegendProvider == null) {
                throw new ObjectBindingException(BindFrom, "LegendProvider");
            }

            LegendComponent.LegendProvider = LegendProvider;
        }

        public override void UnBind() {
            if (LegendComponent != null) {
                LegendComponent.LegendProvider = null;
                LegendComponent = null;
            }
            LegendProvider = null;
        }

        public override void Dispose() {
            UnBind();
            base.Dispose();
        }

        /// <summary>
        /// With the flag off this always returns false. An analysis layer stands for its analysis:
        /// a layer of analysis A matches when A is the provider. Any other component matches only
        /// if it is the provider itself.
        /// </summary>
        bool IContentComponentBinding.IsComponentOf(Common.ComponentModel.ILTComponent component) {
            if (!this.BoundToContentComponent) {
                return false;
            }
            var al = component as Maps.Analysis.Layers.IAnalysisLayer;
            if (al != null) {
                return this.LegendProvider == al.Analysis;
            } else {
                return this.LegendProvider == component;
            }
        }

        /// <summary>
        /// True only when the flag is set and the given component is the bound legend.
        /// </summary>
        bool IContentComponentBinding.IsMasterOf(Common.ComponentModel.ILTComponent component) {
            return this.BoundToContentComponent && this.LegendComponent == component;
        }

        public bool BoundToContentComponent {
            get;
            set;
        }

        public override void ReadXml(System.Xml.XmlReader reader) {
            var lxrh = new Common.Xml.LTXmlReaderHelper(reader);
            // A missing attribute keeps the current value, which is false for a new instance.
            this.BoundToContentComponent = lxrh.GetAttribute(
                "BoundToContentComponent", this.BoundToContentComponent);
            lxrh.ReadElements(new Common.Xml.XmlReaderDelegate(base.ReadXml));
        }

        public override void WriteXml(System.Xml.XmlWriter writer) {
            var lxwh = new Common.Xml.LTXmlWriterHelper(writer);
            lxwh.WriteAttributeString("BoundToContentComponent",
                this.BoundToContentComponent);
            lxwh.WriteBaseClass(new Common.Xml.XmlWriterDelegate(base.WriteXml));
        }
    }
}
