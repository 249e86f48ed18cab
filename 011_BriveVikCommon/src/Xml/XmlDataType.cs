/*
 * Type codes for XML-serialized values. The numbers are explicit and have gaps, so data written
 * with these codes depends on every member keeping its value.
 */
using BriveVik.Common.ComponentModel;

namespace BriveVik.Common.Xml
{
	public enum XmlDataType
	{
		Byte			= 2,
		Boolean			= 3,
		DateTime		= 6,
		Decimal			= 7,
		Double			= 8,
		Guid			= 9,
		Int16			= 10,
		Int32			= 11,
		Int64			= 12,
		Object			= 13,
		Single			= 15,
		String			= 16,
		UInt16			= 18,
		UInt32			= 19,
		UInt64			= 20,
		DateTimeOffset	= 27,
		ByteArray		= 28,

		DictionaryEntry				= 29,
		PropertyBagEntry			= 30,
		PropertyBag					= 31,
		SerializableDictionary		= 32,

		LTComponentCollection		= 33,
		ObjectArray					= 34,
	}
}
