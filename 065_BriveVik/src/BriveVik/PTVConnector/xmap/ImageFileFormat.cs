using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System;


namespace BriveVik.PTVConnector.xmap
{
	/// <remarks/>
	[GeneratedCode("System.Xml", "4.7.2046.0")]
	[Serializable]
	[XmlType(Namespace="http://xmap.xserver.ptvag.com")]
	public enum ImageFileFormat
	{
		/// <remarks/>
		GIF,

		/// <remarks/>
		JPG,

		/// <remarks/>
		BMP,

		/// <remarks/>
		WBMP,

		/// <remarks/>
		PNG,

		/// <remarks/>
		SMO,
	}
}
