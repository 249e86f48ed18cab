/*
 * Fixes the element type of the sequence serializer to double.
 */
namespace BriveVik.Common.Xml.Special
{
	public class DoubleEnumerableSerializer : EnumerableSerializer<double>
	{
	}
}
