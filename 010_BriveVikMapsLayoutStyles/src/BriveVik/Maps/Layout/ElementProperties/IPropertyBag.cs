/*
 * Contract for an int-indexed bag of property values, where unset indexes fall back to
 * DefaultValue and only non-default entries are counted or listed.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace BriveVik.Maps.Layout.ElementProperties
{
    public interface IPropertyBag<T>
				: IXmlSerializable where T : class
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
