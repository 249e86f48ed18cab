namespace BriveVik.PTVConnector.de.ptv.xml
{
    using System.Xml.Serialization;


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2046.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.ptv.de/eServer/eServerTypes.xsd")]
    public enum CoordinateFormatEnum {
        
        /// <remarks/>
        Mercator,
        
        /// <remarks/>
        SuperConform,
        
        /// <remarks/>
        GeoMinSec,
        
        /// <remarks/>
        GeoDecimal,
    }
}
