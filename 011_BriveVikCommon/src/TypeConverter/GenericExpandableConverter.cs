/*
 * Base for converters that expand a property into the properties of several other objects, which a
 * derived class supplies. GetProperties walks each nested object, keeps the properties that
 * FilterProperty accepts and wraps each one, so reads and writes go to the object it came from.
 * ConvertTo walks the same filtered properties and shows their shared value, or
 * "(Unterschiedlich)" when they differ. Derived classes can block expansion for a context, and can
 * rename or recategorize each wrapper through the creation hook.
 */
using BriveVik.Common.ComponentModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace BriveVik.Common.TypeConverter
{
  public abstract class GenericExpandableConverter : System.ComponentModel.TypeConverter
  {
    /// <summary>
    /// GetProperties and ConvertTo each call this once and enumerate the result a single time.
    /// </summary>
    protected abstract IEnumerable<object> GetNestedObjects(ITypeDescriptorContext context);

    protected abstract bool FilterProperty(ITypeDescriptorContext context, object owner, PropertyDescriptor pd);

    protected virtual bool IsAllowedForContext(ITypeDescriptorContext context)
    {
      return true;
    }

    /// <summary>
    /// Runs once for each wrapper before it is added, with the unwrapped descriptor; epd is that
    /// wrapper, through which Category and DisplayName can be overridden.
    /// </summary>
    protected virtual void OnAfterPropertyDescriptorCreated(ITypeDescriptorContext context, object ownerInner, PropertyDescriptor pdInner, GenericExpandableConverter.IEditablePropertyDescriptor epd)
    {
    }

    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
    {
      // When expansion is not allowed, the base converter's properties are returned, yet
      // GetPropertiesSupported still reports true.
      if (!this.IsAllowedForContext(context))
        return base.GetProperties(context, value, attributes);
      List<PropertyDescriptor> propertyDescriptorList = new List<PropertyDescriptor>();
      foreach (object nestedObject in this.GetNestedObjects(context))
      {
        foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(nestedObject))
        {
          if (this.FilterProperty(context, nestedObject, property))
          {
            // Binding the owner here lets properties of different nested objects share one
            // collection, since the wrapper ignores the component argument it is given.
            GenericExpandableConverter.PropertyDescriptorWrapper pd = new GenericExpandableConverter.PropertyDescriptorWrapper(property, nestedObject);
            this.OnAfterPropertyDescriptorCreated(context, nestedObject, property, (GenericExpandableConverter.IEditablePropertyDescriptor) pd);
            propertyDescriptorList.Add((PropertyDescriptor) pd);
          }
        }
      }
      // Order follows the nested objects, then each object's own descriptor order.
      return new PropertyDescriptorCollection(propertyDescriptorList.ToArray());
    }

    public override bool GetPropertiesSupported(ITypeDescriptorContext context)
    {
      return true;
    }

    private PropertyDescriptor GetFirstInnerDescriptor(ITypeDescriptorContext context)
    {
      return (PropertyDescriptor) base.GetProperties(context, (object) null).Cast<PropertyDescriptor>().FirstOrDefault<PropertyDescriptor>();
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return destinationType == typeof (string);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      // Only string output is supported, which matches CanConvertTo.
      if (destinationType != typeof (string))
        throw new NotSupportedException();
      object objA = (object) null;
      string str = (string) null;
      foreach (object nestedObject in this.GetNestedObjects(context))
      {
        foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(nestedObject))
        {
          if (this.FilterProperty(context, nestedObject, property))
          {
            object objB = property.GetValue(nestedObject);
            // Each value is compared with the last non-null one seen; e.g. values 5 and 5 give
            // "5", 5 and 7 give "(Unterschiedlich)", and no matching property gives null.
            if (objA != null && !object.Equals(objB, objA))
              return (object) "(Unterschiedlich)";
            // Formats with each property's own converter in the invariant culture, not with the
            // culture argument.
            str = property.Converter.ConvertToInvariantString(objB);
            objA = objB;
          }
        }
      }
      return (object) str;
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      return (object) false;
    }

    private class PropertyDescriptorWrapper : PropertyDescriptor, GenericExpandableConverter.IEditablePropertyDescriptor
    {
      private PropertyDescriptor m_pd;
      private object m_owningComponent;
      private string m_category;
      private string m_displayName;

      /// <summary>
      /// Copies the name and attributes from pd through the MemberDescriptor base, then keeps pd
      /// and the object it belongs to.
      /// </summary>
      public PropertyDescriptorWrapper(PropertyDescriptor pd, object owningComponent)
        : base((MemberDescriptor) pd)
      {
        if (pd == null)
          throw new ArgumentNullException("pd");
        this.m_pd = pd;
        this.m_owningComponent = owningComponent;
      }

      public override bool CanResetValue(object component)
      {
        // Every member ignores the component argument and forwards to the inner descriptor with
        // the stored owner.
        return this.m_pd.CanResetValue(this.m_owningComponent);
      }

      public override Type ComponentType
      {
        get
        {
          return this.m_pd.ComponentType;
        }
      }

      public override object GetValue(object component)
      {
        return this.m_pd.GetValue(this.m_owningComponent);
      }

      public override bool IsReadOnly
      {
        get
        {
          return this.m_pd.IsReadOnly;
        }
      }

      public override Type PropertyType
      {
        get
        {
          return this.m_pd.PropertyType;
        }
      }

      public override void ResetValue(object component)
      {
        this.m_pd.ResetValue(this.m_owningComponent);
      }

      public override void SetValue(object component, object value)
      {
        this.m_pd.SetValue(this.m_owningComponent, value);
      }

      public override bool ShouldSerializeValue(object component)
      {
        return this.m_pd.ShouldSerializeValue(this.m_owningComponent);
      }

      public override string Category
      {
        get
        {
          // A category set through SetCategory wins, and setting null brings back the inherited
          // one.
          if (this.m_category != null)
            return this.m_category;
          return base.Category;
        }
      }

      public void SetCategory(string s)
      {
        this.m_category = s;
      }

      public override string DisplayName
      {
        get
        {
          // Uses the same override rule as Category, for the name shown.
          if (this.m_displayName != null)
            return this.m_displayName;
          return base.DisplayName;
        }
      }

      public void SetDisplayName(string s)
      {
        this.m_displayName = s;
      }
    }

    /// <summary>
    /// Lists what the creation hook may change on a wrapper: its category and display name.
    /// </summary>
    public interface IEditablePropertyDescriptor
    {
      string Category { get; }

      void SetCategory(string s);

      string DisplayName { get; }

      void SetDisplayName(string s);
    }
  }
}
