/*
 * Lets a class declare the write options used when it is serialized. Options are resolved by
 * precedence: an explicit override first, then the attribute found on the type, then the supplied
 * default.
 */
using System;
using System.Xml.Serialization;


namespace BriveVik.Common.Xml
{
#pragma warning disable RCS1046 // Asynchronous method name should end with 'Async'.
	[AttributeUsage(AttributeTargets.Class)]
	public class WriteOptionsAttribute : Attribute
	{
		public WriteOptionsAttribute(bool omitTypeAttribute)
		{
			Options = new LTXmlWriterHelper.WriteOptions();
			Options.OmitTypeAttribute = omitTypeAttribute;
		}

		public LTXmlWriterHelper.WriteOptions Options { get; set; }

		public static LTXmlWriterHelper.WriteOptions GetOptions(Type type,
		                                                        LTXmlWriterHelper.WriteOptions overwriteOptions = null,
		                                                        LTXmlWriterHelper.WriteOptions defaultOptions = null)
		{
			// Attribute.GetCustomAttribute also searches base classes, so a derived class inherits
			// an attributed base's options. For example, with no override a type marked
			// WriteOptions(true) yields OmitTypeAttribute true even if defaultOptions says false.
			WriteOptionsAttribute a = (WriteOptionsAttribute) Attribute.GetCustomAttribute(type, typeof(WriteOptionsAttribute));
			return overwriteOptions ?? a?.Options ?? defaultOptions;
		}

		public static LTXmlWriterHelper.WriteOptions GetOptions<T>(LTXmlWriterHelper.WriteOptions overwriteOptions = null,
		                                                           LTXmlWriterHelper.WriteOptions defaultOptions = null)
			where T : IXmlSerializable
		{
			return GetOptions(typeof(T), overwriteOptions, defaultOptions);
		}

		public static LTXmlWriterHelper.WriteOptions GetOptions(IXmlSerializable obj,
		                                                        LTXmlWriterHelper.WriteOptions overwriteOptions = null,
		                                                        LTXmlWriterHelper.WriteOptions defaultOptions = null)
		{
			if (obj == null)
			{
				// Without an instance there is no type to inspect, so only the override or the
				// default can apply.
				return overwriteOptions ?? defaultOptions;
			}

			return GetOptions(obj.GetType(), overwriteOptions, defaultOptions);
		}
	}
#pragma warning restore RCS1046 // Asynchronous method name should end with 'Async'.
}
