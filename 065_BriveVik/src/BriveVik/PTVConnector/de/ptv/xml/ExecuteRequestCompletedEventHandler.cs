using System.Xml.Serialization;
using System.CodeDom.Compiler;


namespace BriveVik.PTVConnector.de.ptv.xml
{
	[GeneratedCode("System.Web.Services", "4.7.2046.0")]
	public delegate void ExecuteRequestCompletedEventHandler(object sender, ExecuteRequestCompletedEventArgs e);
}
