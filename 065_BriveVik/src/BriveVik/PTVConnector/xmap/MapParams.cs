using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System;


namespace BriveVik.PTVConnector.xmap
{
	[GeneratedCode("System.Xml", "4.7.2046.0")]
	[Serializable]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	[XmlType(Namespace="http://xmap.xserver.ptvag.com")]
	public partial class MapParams
	{
		private bool showScaleField;

		[XmlAttribute]
		public bool showScale
		{
			get { return showScaleField; }
			set { showScaleField = value; }
		}

		private bool useMilesField;

		[XmlAttribute]
		public bool useMiles
		{
			get { return useMilesField; }
			set { useMilesField = value; }
		}
	}
}
