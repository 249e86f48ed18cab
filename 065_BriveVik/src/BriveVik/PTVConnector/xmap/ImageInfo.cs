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
	public partial class ImageInfo
	{
		private ImageFileFormat formatField;

		[XmlAttribute]
		public ImageFileFormat format
		{
			get { return formatField; }
			set { formatField = value; }
		}

		private int widthField;

		[XmlAttribute]
		public int width
		{
			get { return widthField; }
			set { widthField = value; }
		}

		private int heightField;

		[XmlAttribute]
		public int height
		{
			get { return heightField; }
			set { heightField = value; }
		}

		private string imageParameterField;

		[XmlAttribute]
		public string imageParameter
		{
			get { return imageParameterField; }
			set { imageParameterField = value; }
		}
	}
}
