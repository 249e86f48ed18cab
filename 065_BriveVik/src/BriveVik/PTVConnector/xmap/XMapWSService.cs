using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System;


namespace BriveVik.PTVConnector.xmap
{
	/// <summary>
	/// SOAP client of the xMap server. renderMapBoundingBox asks for the map of a bounding box and
	/// returns it with the image bytes and the section really shown. The address comes from the
	/// settings (xMapServerURL) and is usually set by the caller through Url.
	/// </summary>
	[GeneratedCode("System.Web.Services", "4.7.2046.0")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	[WebServiceBinding(Name="XMapWSBinding", Namespace="http://xmap.xserver.ptvag.com")]
	public partial class XMapWSService : SoapHttpClientProtocol
	{
		public XMapWSService()
		{
			Url = global::BriveVik.PTVConnector.Properties.Settings.Default.xMapServerURL;
		}

		[SoapDocumentMethod("", RequestNamespace="http://xmap.xserver.ptvag.com", ResponseNamespace="http://xmap.xserver.ptvag.com", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
		[return: XmlElement("result", IsNullable=true)]
		public Map renderMapBoundingBox(
			[XmlElement(IsNullable=true)] BoundingBox BoundingBox_1,
			[XmlElement(IsNullable=true)] MapParams MapParams_2,
			[XmlElement(IsNullable=true)] ImageInfo ImageInfo_3,
			[XmlArray(IsNullable=true)] [XmlArrayItem(IsNullable=false)] Layer[] ArrayOfLayer_4,
			bool boolean_5,
			[XmlElement(IsNullable=true)] CallerContext CallerContext_6)
		{
			object[] results = Invoke("renderMapBoundingBox", new object[] {
				BoundingBox_1,
				MapParams_2,
				ImageInfo_3,
				ArrayOfLayer_4,
				boolean_5,
				CallerContext_6});
			return (Map)results[0];
		}
	}

	[GeneratedCode("System.Web.Services", "4.7.2046.0")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	public partial class renderMapBoundingBoxCompletedEventArgs : AsyncCompletedEventArgs
	{
		private object[] results;

		internal renderMapBoundingBoxCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
			: base(exception, cancelled, userState)
		{
			this.results = results;
		}

		public Map Result
		{
			get
			{
				RaiseExceptionIfNecessary();
				return (Map)results[0];
			}
		}
	}

	[GeneratedCode("System.Web.Services", "4.7.2046.0")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	public partial class renderMapCompletedEventArgs : AsyncCompletedEventArgs
	{
		private object[] results;

		internal renderMapCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
			: base(exception, cancelled, userState)
		{
			this.results = results;
		}

		public Map Result
		{
			get
			{
				RaiseExceptionIfNecessary();
				return (Map)results[0];
			}
		}
	}
}
