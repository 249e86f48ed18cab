using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System;


namespace BriveVik.PTVConnector.xmap
{
	/// <remarks/>
	[GeneratedCode("System.Xml", "4.7.2046.0")]
	[Serializable]
	[XmlType(Namespace="http://xmap.xserver.ptvag.com")]
	public enum GeometryOptions
	{
		/// <remarks/>
		BORDERCOLOR,

		/// <remarks/>
		BORDERWIDTH,

		/// <remarks/>
		BORDERALPHA,

		/// <remarks/>
		FILLCOLOR,

		/// <remarks/>
		FILLALPHA,
	}
}
