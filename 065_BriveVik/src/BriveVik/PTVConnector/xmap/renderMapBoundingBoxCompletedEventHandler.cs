using System.Xml.Serialization;
using System.CodeDom.Compiler;


namespace BriveVik.PTVConnector.xmap
{
	[GeneratedCode("System.Web.Services", "4.7.2046.0")]
	public delegate void renderMapBoundingBoxCompletedEventHandler(object sender, renderMapBoundingBoxCompletedEventArgs e);
}
