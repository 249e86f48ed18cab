/*
 * Groups the application, registry provider and XML serializer registry that common code obtains
 * from one configuration object.
 */
using BriveVik.Common.Registry;
using BriveVik.Common.Xml;

namespace BriveVik.Common
{
	public interface ICommonConfig
	{
		IApplication Application { get; }

		IRegistryProvider Registry { get; }

		IXmlSerializerRegistry XmlSerializerRegistration { get; }

	}

	/// <summary>
	/// TopLeftToBottomRight equals Ascending and cannot be told apart from it at run time.
	/// </summary>
	public enum SortOrder { None, Ascending, Descending, TopLeftToBottomRight = Ascending }
}
