/*
 * Lets code ask event handlers for a set of objects, and provides a property descriptor whose
 * accessors and metadata all live in settable fields. ObjectsRequestHelper raises the request and
 * returns whatever the handlers placed in the event args. VirtualPropertyDescriptor can wrap an
 * existing PropertyDescriptor, fall back to reflection on a PropertyInfo, or use getter and setter
 * delegates supplied by the caller. Its overrides read only its own fields, so the Set methods can
 * change type, name, category, converter, editor or read-only state after construction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace BriveVik.Common.ComponentModel {
    using TypeConverter = System.ComponentModel.TypeConverter;
    public delegate void ObjectsRequestEventHandler< T >(object sender, ObjectsRequestEventArgs< T > e);

    public class ObjectsRequestEventArgs< T > : EventArgs {
        public IEnumerable< T > Objects
        {
            get;
            set;
        }
    }

    public static class ObjectsRequestHelper< T > {
        public static IEnumerable< T > RequestObjects(object sender, ObjectsRequestEventHandler< T > h) {
            // With no handler attached the result is an empty array. With several handlers they
            // all share one args object, so the last handler to assign Objects wins, and the
            // result is null if no handler assigns it.
            if( h == null )
                return new T[] {
                               };
            var ea = new ObjectsRequestEventArgs< T >();
            h(sender, ea);
            return ea.Objects;
        }
    }

    public class VirtualPropertyDescriptor : PropertyDescriptor {
        public delegate bool CanResetValueDelegate(object component);

        public delegate Object GetValueDelegate(object component);

        public delegate void SetValueDelegate(object component, Object value);

        protected SetValueDelegate   m_setter;
        protected GetValueDelegate   m_getter;
        protected CanResetValueDelegate m_canResetValue;
        /// <summary>
        /// When this is non-null the descriptor is bound to one instance, and the getter and setter
        /// ignore the component passed to GetValue and SetValue.
        /// </summary>
        protected object                m_component;
        protected Type                  m_componentType;
        protected bool                  m_bReadOnly;
        protected Type                  m_propertyType;
        protected string                m_category;
        protected string                m_displayName;
        protected TypeConverter         m_typeConverter;
        protected object                m_typeEditor;

        /// <summary>
        /// Name-only descriptor. The getter and setter stay null, so GetValue and SetValue throw
        /// NotSupportedException. Type, converter and editor stay null until they are set through
        /// the Set methods.
        /// </summary>
        public VirtualPropertyDescriptor(string name) : base(name, new Attribute[0]) {
            m_canResetValue = _c => false;
        }

        public VirtualPropertyDescriptor(object c, PropertyDescriptor pd) : base(pd) {
            Init(c, pd);
        }

        public VirtualPropertyDescriptor(Type t, PropertyDescriptor pd) : base(pd) {
            Init(t, pd);
        }

        public VirtualPropertyDescriptor(object c, string propertyName, Type propertyType,
                        GetValueDelegate getterFunc, SetValueDelegate setterFunc)
            : base(propertyName, new Attribute[0]) {
            m_getter = getterFunc;
            m_setter = setterFunc;
            m_canResetValue = _c => false;

            m_component = c;
            m_componentType = m_component.GetType();
            // Without a setter the property is read only, and SetValue would throw because
            // m_setter is null.
            m_bReadOnly = setterFunc == null;
            m_propertyType = propertyType;
            m_category = string.Empty;
            m_displayName = propertyName;
            m_typeConverter = TypeDescriptor.GetConverter(propertyType);
            // Converter and editor are looked up for the property type, not for the type of c.
            m_typeEditor = TypeDescriptor.GetEditor(propertyType, typeof(BriveVik.Drawing.Design.LTTypeEditor));
        }

        /// <summary>
        /// The type-based Init runs first and its delegates are then replaced. Reversing the order
        /// would leave m_component null and send calls to whatever component the caller passes
        /// instead of c.
        /// </summary>
        void Init(object c, PropertyDescriptor pd) {
            m_component = c;
            Init(m_component.GetType(), pd);

            m_getter = _c => pd.GetValue(c);
            m_setter = (_c, _v) => pd.SetValue(c, _v);
            m_canResetValue = _c => pd.CanResetValue(c);
        }

        /// <summary>
        /// The delegates forward the component given at call time, so one descriptor serves every
        /// instance of t.
        /// </summary>
        void Init(Type t, PropertyDescriptor pd) {
            m_getter = _c => pd.GetValue(_c);
            m_setter = (_c, _v) => pd.SetValue(_c, _v);
            m_canResetValue = _c => pd.CanResetValue(_c);
            m_component = null;
            m_componentType = t;
            m_bReadOnly = pd.IsReadOnly;
            m_propertyType = pd.PropertyType;
            m_category = pd.Category;
            m_displayName = pd.DisplayName;
            m_typeConverter = pd.Converter;
            m_typeEditor = pd.GetEditor(typeof(BriveVik.Drawing.Design.LTTypeEditor));
        }

        public VirtualPropertyDescriptor(object c, System.Reflection.PropertyInfo pi)
            : base(pi.Name, pi.GetCustomAttributes().ToArray()) {
            // A TypeDescriptor property with the same name is preferred, so its converter, editor,
            // category and display name are used. Reflection on pi is used only when no such
            // property exists.
            var pd = TypeDescriptor.GetProperties(c).Cast< PropertyDescriptor >().Where(_pd => _pd.Name == pi.Name)
                .FirstOrDefault();
            if( pd != null ) {
                Init(c, pd);
            } else {
                // In the reflection fallback the converter and editor are left null, unlike in the
                // other constructors.
                m_getter = _c => pi.GetValue(c);
                m_setter = (_c, _v) => pi.SetValue(c, _v);
                m_canResetValue = _c => false;

                m_component = c;
                m_componentType = m_component.GetType();
                m_bReadOnly = !pi.CanWrite;
                m_propertyType = pi.PropertyType;
                m_category = string.Empty;
                m_displayName = pi.Name;
            }
        }

        public VirtualPropertyDescriptor(Type t, System.Reflection.PropertyInfo pi)
            : base(pi.Name, pi.GetCustomAttributes().ToArray()) {
            var pd = TypeDescriptor.GetProperties(t).Cast< PropertyDescriptor >().Where(_pd => _pd.Name == pi.Name)
                .FirstOrDefault();
            // Unlike the instance overload there is no reflection fallback, so a name that
            // TypeDescriptor doesn't list for t throws.
            if( pd == null )
                throw new InvalidOperationException();

            Init(t, pd);
        }

        public override Type ComponentType => m_componentType;

        public void SetComponentType(Type t) => m_componentType = t;

        public override bool IsReadOnly => m_bReadOnly;

        public void SetReadOnly(bool readOnly) => m_bReadOnly = readOnly;

        public override Type PropertyType => m_propertyType;

        public void SetPropertyType(Type propertyType) => m_propertyType = propertyType;

        /// <summary>
        /// Resetting is not offered: this always returns false and ResetValue does nothing.
        /// </summary>
        public override bool CanResetValue(object component) => false;

        public override object GetValue(object component) {
            if( m_getter == null )
                throw new NotSupportedException();

            return m_getter(component);
        }

        public override void ResetValue(object component) {
        }

        public override void SetValue(object component, object value) {
            if( m_setter == null )
                throw new NotSupportedException();

            m_setter(component, value);
        }

        /// <summary>
        /// Every value is reported as worth serializing, whatever its current value.
        /// </summary>
        public override bool ShouldSerializeValue(object component) => true;

        public override string Category => m_category;

        public void SetCategory(string category) => m_category = category;

        public override string DisplayName => m_displayName;

        public void SetDisplayName(string displayName) => m_displayName = displayName;

        public override TypeConverter Converter => m_typeConverter;

        public void SetConverter(TypeConverter typeConverter) => m_typeConverter = typeConverter;

        /// <summary>
        /// Only the LTTypeEditor base type is served from m_typeEditor. Other base types go to
        /// PropertyDescriptor's attribute-based lookup.
        /// </summary>
        public override object GetEditor(Type editorBaseType) {
            if( editorBaseType != typeof(BriveVik.Drawing.Design.LTTypeEditor) )
                return base.GetEditor(editorBaseType);

            return m_typeEditor;
        }

        /// <summary>
        /// Only the LTTypeEditor editor can be replaced, and any other base type throws.
        /// </summary>
        public void SetEditor(Type editorBaseType, object editor) {
            if( editorBaseType != typeof(BriveVik.Drawing.Design.LTTypeEditor) )
                throw new NotSupportedException();

            m_typeEditor = editor;
        }
    }
}
