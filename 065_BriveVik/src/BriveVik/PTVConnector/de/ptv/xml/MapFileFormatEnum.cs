namespace BriveVik.PTVConnector.de.ptv.xml
{
    using System.Xml.Serialization;


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2046.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.ptv.de/eServer/eMapServer/xml/eMapServer.Map.v2.wsdl")]
    public enum MapFileFormatEnum {
        
        /// <remarks/>
        GIF,
        
        /// <remarks/>
        BMP,
        
        /// <remarks/>
        WBMP,
        
        /// <remarks/>
        JPG,
        
        /// <remarks/>
        PNG,
        
        /// <remarks/>
        SMO,
    }
}
