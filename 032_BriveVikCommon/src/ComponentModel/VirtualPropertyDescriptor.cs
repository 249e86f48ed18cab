/*
 * Property descriptor whose value access runs through stored delegates and whose metadata sits in
 * fields that the Set methods can overwrite after construction. It can be built from explicit
 * getter and setter delegates, from an existing descriptor bound to an object or a type, or from a
 * reflected property; the reflected-property path prefers the matching TypeDescriptor property
 * when one exists. Delegates built from a descriptor or a reflected property capture the object or
 * type given at construction and ignore the component later passed to GetValue and SetValue. Only
 * the explicit-delegate constructor passes that component through.
 */
using System;
using System.ComponentModel;
using BriveVik.Drawing.Design;
using System.Reflection;
using System.Linq;

namespace BriveVik.Common.ComponentModel
{
    public class VirtualPropertyDescriptor : PropertyDescriptor
    {
        public delegate void SetValueDelegate(object component, object value);
        public delegate object GetValueDelegate(object component);
        public delegate bool CanResetValueDelegate(object component);

        protected SetValueDelegate m_setter;
        protected GetValueDelegate m_getter;
        protected CanResetValueDelegate m_canResetValue;
        protected object m_component;
        protected Type m_componentType;
        protected bool m_bReadOnly;
        protected Type m_propertyType;
        protected string m_category;
        protected string m_displayName;
        protected TypeConverter m_typeConverter;
        protected object m_typeEditor;

        /// <summary>
        /// Getter and setter stay null, so GetValue and SetValue throw NotSupportedException unless
        /// a subclass assigns m_getter and m_setter. Property type, category and converter are also
        /// left unset.
        /// </summary>
        public VirtualPropertyDescriptor(string name) : base(name, new Attribute[] { })
        {
            m_canResetValue = delegate { return false; };
        }
        public VirtualPropertyDescriptor(object c, PropertyDescriptor pd)
            : base(pd)
        {
            Init(c, pd);
        }
        public VirtualPropertyDescriptor(Type t, PropertyDescriptor pd)
            : base(pd)
        {
            Init(t, pd);
        }
        /// <summary>
        /// A null setterFunc makes the property read-only. c must be non-null because its runtime
        /// type becomes the component type. Converter and editor are looked up from propertyType,
        /// and the category is empty.
        /// </summary>
        public VirtualPropertyDescriptor(object c, string propertyName, Type propertyType, GetValueDelegate getterFunc, SetValueDelegate setterFunc)
            : base(propertyName, new Attribute[] { })
        {
            m_getter = getterFunc;
            m_setter = setterFunc;
            m_canResetValue = delegate { return false; };
            m_component = c;
            m_componentType = m_component.GetType();
            m_bReadOnly = setterFunc == null;
            m_propertyType = propertyType;
            m_category = string.Empty;
            m_displayName = propertyName;
            m_typeConverter = TypeDescriptor.GetConverter(propertyType);
            m_typeEditor = TypeDescriptor.GetEditor(propertyType, typeof(LTTypeEditor));
        }

        private void Init(object c, PropertyDescriptor pd)
        {
            m_component = c;
            // The type overload fills the metadata and installs delegates bound to the type. The
            // three assignments after it replace those with delegates bound to c, so they must
            // stay after this call.
            Init(m_component.GetType(), pd);
            m_getter = delegate { return pd.GetValue(c); };
            m_setter = delegate(object _c, object _v) { pd.SetValue(c, _v); return; };
            m_canResetValue = delegate { return pd.CanResetValue(c); };
        }
        private void Init(Type t, PropertyDescriptor pd)
        {
            // These delegates hand the Type object t itself to pd as the component.
            m_getter = delegate { return pd.GetValue(t); };
            m_setter = delegate(object _c, object _v) { pd.SetValue(t, _v); return; };
            m_canResetValue = delegate { return pd.CanResetValue(t); };

            m_component = null;
            m_componentType = t;
            m_bReadOnly = pd.IsReadOnly;
            m_propertyType = pd.PropertyType;
            m_category = pd.Category;
            m_displayName = pd.DisplayName;
            m_typeConverter = pd.Converter;
            m_typeEditor = pd.GetEditor(typeof(LTTypeEditor));
        }

        public VirtualPropertyDescriptor(object c, System.Reflection.PropertyInfo pi)
            : base(pi.Name, pi.GetCustomAttributes().ToArray())
        {
            // Prefers the TypeDescriptor property of the same name, which carries category,
            // converter and editor. Only when none exists does it fall back to plain reflection;
            // then the category is empty and no converter or editor is set, so Converter and
            // GetEditor for LTTypeEditor return null.
            PropertyDescriptor pd = TypeDescriptor.GetProperties(c).Cast<PropertyDescriptor>().Where(_pd => _pd.Name == pi.Name).FirstOrDefault();
            if (pd != null) {
                Init(c, pd);
                return;
            }
            m_getter = delegate { return pi.GetValue(c); };
            m_setter = delegate(object _c, object _v) { pi.SetValue(c, _v); return; };
            m_canResetValue = delegate { return false; };
            m_component = c;
            m_componentType = m_component.GetType();
            m_bReadOnly = !pi.CanWrite;
            m_propertyType = pi.PropertyType;
            m_category = string.Empty;
            m_displayName = pi.Name;
        }
        public VirtualPropertyDescriptor(Type t, PropertyInfo pi)
            : base(pi.Name, pi.GetCustomAttributes().ToArray())
        {
            PropertyDescriptor pd = TypeDescriptor.GetProperties(t).Cast<PropertyDescriptor>().Where(_pd => _pd.Name == pi.Name).FirstOrDefault();
            // Unlike the object overload there is no reflection fallback: a name that
            // TypeDescriptor does not list throws InvalidOperationException.
            if (pd == null) {
                throw new InvalidOperationException();
            }
            Init(t, pd);
        }
        public override Type ComponentType
        {
            get
            {
                return m_componentType;
            }
        }
        public void SetComponentType(Type t)
        {
            m_componentType = t;
        }
        public override bool IsReadOnly
        {
            get
            {
                return m_bReadOnly;
            }
        }
        public void SetReadOnly(bool readOnly)
        {
            m_bReadOnly = readOnly;
        }
        public override Type PropertyType
        {
            get
            {
                return m_propertyType;
            }
        }
        public void SetPropertyType(Type propertyType)
        {
            m_propertyType = propertyType;
        }
        /// <summary>
        /// Returns false whatever the stored m_canResetValue delegate would say, and ResetValue
        /// below does nothing.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            return false;
        }
        public override object GetValue(object component)
        {
            if (m_getter == null) {
                throw new NotSupportedException();
            }
            return m_getter(component);
        }
        public override void ResetValue(object component)
        {
        }
        public override void SetValue(object component, object value)
        {
            if (m_setter == null) {
                throw new NotSupportedException();
            }
            m_setter(component, value);
            // ValueChanged handlers run only after the setter has returned without throwing.
            OnValueChanged(component, EventArgs.Empty);
        }
        public override bool ShouldSerializeValue(object component)
        {
            // Always true, so every value counts as one to be persisted.
            return true;
        }
        public override string Category
        {
            get
            {
                return m_category;
            }
        }
        public void SetCategory(string category)
        {
            m_category = category;
        }

        public override string DisplayName
        {
            get
            {
                return m_displayName;
            }
        }
        public void SetDisplayName(string displayName)
        {
            m_displayName = displayName;
        }

        public override TypeConverter Converter
        {
            get
            {
                return m_typeConverter;
            }
        }
        public void SetConverter(TypeConverter typeConverter)
        {
            m_typeConverter = typeConverter;
        }

        public override object GetEditor(Type editorBaseType)
        {
            // Only the LTTypeEditor base type is served from the stored editor. Any other base
            // type goes to the attribute-based lookup of PropertyDescriptor.
            if (editorBaseType != typeof(LTTypeEditor)) {
                return base.GetEditor(editorBaseType);
            }
            return m_typeEditor;
        }
        public void SetEditor(Type editorBaseType, object editor)
        {
            // Mirrors GetEditor: only an LTTypeEditor editor can be stored, and any other base
            // type throws NotSupportedException.
            if (editorBaseType != typeof(LTTypeEditor)) {
                throw new NotSupportedException();
            }
            m_typeEditor = editor;
        }
    }
}
