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
	public partial class Map
	{
		private MapImage imageField;

		public MapImage image
		{
			get { return imageField; }
			set { imageField = value; }
		}

		private MapSection visibleSectionField;

		public MapSection visibleSection
		{
			get { return visibleSectionField; }
			set { visibleSectionField = value; }
		}
	}
}
