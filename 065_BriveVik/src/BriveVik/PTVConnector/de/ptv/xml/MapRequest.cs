using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace BriveVik.PTVConnector.de.ptv.xml
{
    /// <summary>
    /// SOAP client of the eMap server: sends one Request and returns the server's Response
    /// (map image and the section it really shows). The address comes from the settings
    /// (ServerURL) and is usually set by the caller through Url.
    /// </summary>
    [GeneratedCode("System.Web.Services", "4.7.2046.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "eMapServerBinding", Namespace = "http://xml.ptv.de/eServer/eMapServer/xml/eMapServer.Map.v2.wsdl")]
    [XmlInclude(typeof(RequestBase))]
    [XmlInclude(typeof(ResponseBase))]
    public partial class MapRequest : SoapHttpClientProtocol
    {
        public MapRequest()
        {
            Url = global::BriveVik.PTVConnector.Properties.Settings.Default.ServerURL;
        }

        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("Response", Namespace = "http://xml.ptv.de/eServer/eMapServer/xml/eMapServer.Map.v2.wsdl")]
        public Response ExecuteRequest([XmlElement(Namespace = "http://xml.ptv.de/eServer/eMapServer/xml/eMapServer.Map.v2.wsdl")] Request Request)
        {
            object[] results = Invoke("ExecuteRequest", new object[] { Request });
            return (Response)results[0];
        }
    }

    [GeneratedCode("System.Web.Services", "4.7.2046.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class ExecuteRequestCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal ExecuteRequestCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public Response Result
        {
            get
            {
                RaiseExceptionIfNecessary();
                return (Response)results[0];
            }
        }
    }
}
