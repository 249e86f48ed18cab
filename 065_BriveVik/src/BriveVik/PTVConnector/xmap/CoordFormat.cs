using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System;


namespace BriveVik.PTVConnector.xmap
{
	/// <remarks/>
	[GeneratedCode("System.Xml", "4.7.2046.0")]
	[Serializable]
	[XmlType(Namespace="http://common.xserver.ptvag.com")]
	public enum CoordFormat
	{
		/// <remarks/>
		OG_GEODECIMAL,

		/// <remarks/>
		PTV_MERCATOR,

		/// <remarks/>
		PTV_GEOMINSEC,

		/// <remarks/>
		PTV_GEODECIMAL,

		/// <remarks/>
		PTV_CONFORM,

		/// <remarks/>
		PTV_SUPERCONFORM,

		/// <remarks/>
		PTV_SMARTUNITS,
	}
}
