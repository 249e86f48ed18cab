/*
 * Lets a property grid pick a component from a list of candidates by caption. Each conversion and
 * standard-value call first runs CheckFill, which clears and rebuilds two parallel lists, captions
 * and components, from the LTComponentEnumeratorAttribute on the edited property. That attribute
 * reads a named enumerable property from the edited object, or from a nested object marked with
 * LtNestedObjectAttribute. ConvertFrom and ConvertTo then map caption to component and back by
 * shared index, while virtual members let subclasses change captions, add a null entry or fill the
 * lists another way.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Globalization;
using System.Reflection;


using BriveVik.Common.ComponentModel;
using BriveVik.Common.UIElements;
using BriveVik.Drawing;
using BriveVik.Common.Properties;




namespace BriveVik.Common.TypeConverter
{
	public class LTComponentConverter : System.ComponentModel.StringConverter
	{
	    public LTComponentConverter()
	    {
	        this.Descriptor = UITypeDescriptor.Default;
        }
        public UITypeDescriptor Descriptor { get; set; }

		/// <summary>
		/// Entry i of the caption list always describes entry i of the component list; both are
		/// cleared and appended together.
		/// </summary>
		protected List<string> sBezeichnungen = new List<string>();
		protected List<ILTComponent> sComponents = new List<ILTComponent>();
		/// <summary>
		/// Null lets CollectComponents accept every component type.
		/// </summary>
		protected Type filter;


		virtual protected bool AddNullValue()
		{
			return false;
		}

        /// <summary>
        /// Adds the component with its full caption when it passes the type filter, then a null
        /// component under the bracketed unknown caption if AddNullValue is true; it always returns
        /// true.
        /// </summary>
        protected bool CollectComponents(ILTComponent wc, object info)
        {
            if (filter == null || LTComponentHelper.MatchType(wc.GetType(), filter))
            {
                TypeDescription cd = Descriptor.GetTypeDescription(wc, null, new Size(), false);
                sBezeichnungen.Add(cd.FullCaption);
                sComponents.Add(wc);
            }
            if (AddNullValue())
            {
                sBezeichnungen.Add(Resources.Unbekannt_Geklammert);
                sComponents.Add(null);
            }
            return true;
        }

		virtual protected string GetDisplayableString(ILTComponent c)
        {
            return Descriptor.GetTypeDescription(c, null, new Size(), true).ToString();
		}

		virtual protected LTComponentEnumeratorAttribute GetEnumeratorAttribute(ITypeDescriptorContext context)
		{
			// Null when there is no context, no property descriptor or no such attribute, which
			// sends CheckFill to the fallback fill.
			return (LTComponentEnumeratorAttribute)(context != null?context.PropertyDescriptor?.Attributes[typeof (LTComponentEnumeratorAttribute)]:null);
		}

		virtual protected void FillIfEnumeratorMissing(ITypeDescriptorContext context)
		{
		}

		protected void CheckFill(ITypeDescriptorContext context)
		{
            // Clearing first keeps entries from an earlier property out of this one; a null
            // context leaves both lists empty.
            sBezeichnungen.Clear();
            sComponents.Clear();
            if (context == null)
            {
                return;
            }
            LTComponentEnumeratorAttribute enumAttribute = this.GetEnumeratorAttribute(context);
            if (enumAttribute != null)
            {
                Object instance = context.Instance;
                // With several objects selected the instance is an array, and only its first
                // element supplies candidates; an empty array supplies none.
                if (instance is object[])
                {
                    object[] objectList = instance as object[];
                    instance = null;
                    if (objectList.GetUpperBound(0) > -1)
                    {
                        instance = objectList[0];
                    }
                }
                if (instance != null)
                {
                    foreach (ILTComponent c in enumAttribute.GetEnumerator(instance))
                    {
                        sBezeichnungen.Add(this.GetDisplayableString(c));
                        sComponents.Add(c);
                    }
                }
            }
            else
            {
                this.FillIfEnumeratorMissing(context);
            }
        }

		public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			CheckFill(context);
			return new StandardValuesCollection(sComponents);
		}
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			CheckFill(context);
			return true;
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			this.CheckFill(context);
			if(sourceType == typeof(string))
			{
				return true;
			}
			else
				return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
		    this.CheckFill(context);
			if(value is String)
			{
				// The first matching caption wins, so duplicate captions resolve to the earlier
				// component; text with no match yields null rather than an error.
				for(int b = 0; b < this.sBezeichnungen.Count; b++)
				{
					if(value.Equals(sBezeichnungen[b]))
					{
						return sComponents[b];
					}
				}
                return null;
			}
			else
				return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
            this.CheckFill(context);
            var component = value as ILTComponent;
            // Null and non-component values get the not-set caption, whatever the destination
            // type.
            if (component == null)
            {
                return Resources.NichtGesetzt;
            }
			if(destinationType == typeof(string))
			{
				for(int b = 0; b < sComponents.Count; b++)
				{
                    // Comparison is by reference, so only the exact listed instances match.
                    if (component == sComponents[b])
					{
						return sBezeichnungen[b];
					}
				}
                // With no candidates at all, the component describes itself; with candidates but
                // no match, the bracketed unknown caption is shown.
                if (this.sComponents.Count == 0 && value is ILTComponent)
                {
                    return Descriptor.GetTypeDescription(value, null, new Size(), true).ToString();
                }
                else
                {
                    return Resources.Unbekannt_Geklammert;
                }
			}
			else
				return base.ConvertTo(context, culture, value, destinationType);
		}
    }

    

    /// <summary>
    /// Names the property, on the edited object or on a nested one, whose value lists the candidate
    /// components.
    /// </summary>
    public class LTComponentEnumeratorAttribute : Attribute
    {
        private string m_PropertyName;

        public LTComponentEnumeratorAttribute(string PropertyName)
        {
            this.m_PropertyName = PropertyName;
        }

        /// <summary>
        /// Looks the name up among public and non-public instance properties first; failing that,
        /// it recurses into properties marked as nested, and on success replaces obj with the
        /// nested object so the caller reads the property from the right instance.
        /// </summary>
        private PropertyInfo GetEnumeratorProperty(ref object obj)
        {
            Type objectType = obj.GetType();
            PropertyInfo info = objectType.GetProperty(this.m_PropertyName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            if (info != null)
            {
                return info;
            }
            PropertyInfo[] properties = objectType.GetProperties(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo info2 in properties)
            {
                if (BriveVik.Common.PropertyGrid.LtNestedObjectAttribute.IsLtNestedPropertyUseCache(info2))
                {
                    Object potentialLTNestedProperty = info2.GetValue(obj, null);
                    // Only a nested value that is the object itself is skipped, which keeps direct
                    // self-reference from recursing forever.
                    if (potentialLTNestedProperty != null && potentialLTNestedProperty != obj) // never go deeper in the same propertie = Recursion
                    {
                        info = GetEnumeratorProperty(ref potentialLTNestedProperty);
                        if (info != null)
                        {
                            obj = potentialLTNestedProperty;
                            return info;
                        }
                    }
                }
            }
            return null;
        }

        public System.Collections.IEnumerable GetEnumerator(object obj)
        {
            PropertyInfo info = this.GetEnumeratorProperty(ref obj);
            if (info == null)
            {
                throw new Exception(string.Format("153015082011 {0} - {1}", obj.GetType().Name, this.m_PropertyName));
            }
            System.Collections.IEnumerable nLTEnum = (System.Collections.IEnumerable)info.GetValue(obj, null);
            // A null collection becomes an empty array so callers can enumerate without a check.
            if (nLTEnum == null)
            {
                return new object[] { };
            }
            else
            {
                return nLTEnum;
            }
        }
    }
}
