/*
 * Exposes the service title, abstract, fees, provider and keywords of a WMTS capabilities document
 * as read-only XPath lookups.
 */
using System.Collections.Generic;
using System.Xml;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster.Commands.OGC
{
	public class WmtsCapabilitiesDocumentService : WmtsCapabilitiesObject
	{
		internal WmtsCapabilitiesDocumentService(XmlNode baseNode) : base(baseNode) { }

		public string Title => GetLocalizedValue("ows:ServiceIdentification/ows:Title");

		public string Abstract => GetLocalizedValue("ows:ServiceIdentification/ows:Abstract");

		public string Fees => GetLocalizedValue("ows:ServiceIdentification/ows:Fees");

		public string ProviderName => GetLocalizedValue("ows:ServiceProvider/ows:ProviderName");

		/// <summary>
		/// The provider link is read without localization, as the href attribute.
		/// </summary>
		public string ProviderLink => GetValue("ows:ServiceProvider/ows:ProviderSite/@xlink:href");

		public IEnumerable<string> Keywords => GetLocalizedValues("ows:ServiceIdentification/ows:Keywords/ows:Keyword");
	}
}
