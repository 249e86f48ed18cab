/*
 * Contract for a store of reference-type values addressed by integer index, with a shared default
 * value, that can report the entries that differ from the default and that is XML-serializable.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace BriveVik.Common.Collections.PropertyBags
{
	public interface IPropertyBag<T> : IXmlSerializable where T : class 
	{
		T DefaultValue { get; set; }
		T this[int n] { get; set; }
		void Reset();
		void Reset(int n);
		void Init(IPropertyBag<T> pb);

		int NonDefaultCount { get; }
		IEnumerable<KeyValuePair<int, T>> NonDefaultValues { get; }
	}
}
