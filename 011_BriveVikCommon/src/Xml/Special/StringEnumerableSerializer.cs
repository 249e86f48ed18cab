/*
 * Fixes the element type of the sequence serializer to string.
 */
namespace BriveVik.Common.Xml.Special
{
	public class StringEnumerableSerializer : EnumerableSerializer<string>
	{
	}
}
