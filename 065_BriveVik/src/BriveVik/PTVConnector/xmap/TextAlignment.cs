using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System;


namespace BriveVik.PTVConnector.xmap
{
	/// <remarks/>
	[GeneratedCode("System.Xml", "4.7.2046.0")]
	[Serializable]
	[XmlType(Namespace="http://xmap.xserver.ptvag.com")]
	public enum TextAlignment
	{
		/// <remarks/>
		TOP_LEFT,

		/// <remarks/>
		TOP_MID,

		/// <remarks/>
		TOP_RIGHT,

		/// <remarks/>
		MID_LEFT,

		/// <remarks/>
		CENTER,

		/// <remarks/>
		MID_RIGHT,

		/// <remarks/>
		BOTTOM_LEFT,

		/// <remarks/>
		BOTTOM_MID,

		/// <remarks/>
		BOTTOM_RIGHT,
	}
}
