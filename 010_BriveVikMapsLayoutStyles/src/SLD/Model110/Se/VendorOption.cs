namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se {
    using System;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using BriveVik.Maps.Layout.Styles.SLD.Common;

    /// <summary>
    /// Spezifische Option des Erstellers des SLD-Styles.
    /// </summary>
    [Serializable, XmlRoot("VendorOption", Namespace = "http://www.opengis.net/se"), XmlType("VendorOption", Namespace = "http://www.opengis.net/se"), Description("Spezifische Option des Erstellers des SLD-Styles.")]
    public partial class VendorOption: IVendorOption {
        /// <summary>
        /// Name der Option.
        /// </summary>
        [XmlAttribute("name")]
        public string Name { get; set; }
        /// <summary>
        /// Wert der Option.
        /// </summary>
        [XmlText()]
        public string Value { get; set; }
    }
}
