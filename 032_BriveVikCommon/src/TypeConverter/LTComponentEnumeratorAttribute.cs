/*
 * Attribute naming a property whose value lists items. Given an object, it locates that property,
 * also inside nested sub-objects, and returns its value as an enumerable.
 */
using System;
using System.Collections;
using System.Reflection;

namespace BriveVik.Common.TypeConverter
{
	public class LTComponentEnumeratorAttribute : Attribute
	{
		private string m_PropertyName;

		public LTComponentEnumeratorAttribute(string PropertyName)

		{
			m_PropertyName = PropertyName;
		}

		/// <summary>
		/// Checks the object's own public and non-public instance properties first, then recurses
		/// into non-null properties that the nested check accepts, skipping self-references. On a
		/// match, obj becomes the owning sub-object, so the value is read from it.
		/// </summary>
		private PropertyInfo GetEnumeratorProperty(ref object obj)
		{
			Type objType = obj.GetType();
			PropertyInfo propInf = objType.GetProperty(m_PropertyName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);

			if (propInf != null)
			{
				return propInf;
			}

			PropertyInfo[] propInfs = objType.GetProperties(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);

			foreach (PropertyInfo pInfo in propInfs)
			{
				if (PropertyGrid.LtNestedObjectAttribute.IsLtNestedPropertyUseCache(pInfo))
				{
					object subObj = pInfo.GetValue(obj, null);
					if (subObj != null && subObj != obj)
					{
						propInf = GetEnumeratorProperty(ref subObj);
						if (propInf != null)
						{
							obj = subObj;
							return propInf;
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Throws when no property is found, and a null property value yields an empty array.
		/// </summary>
		public IEnumerable GetEnumerator(object obj)
		{
			PropertyInfo propInf = GetEnumeratorProperty(ref obj);
			if (propInf == null)
			{
				throw new Exception("153015082011 " + obj.GetType().Name + " - " + m_PropertyName);
			}
			IEnumerable value = (IEnumerable)propInf.GetValue(obj, null);
			if (value == null)
			{
				return new object[0];
			}

			return value;
		}
	}
}
