/*
 * Wraps an existing PropertyDescriptor so a property grid shows the name, description and category
 * from the property's LTPropertyAttribute or CategoryResAttribute, and falls back to the wrapped
 * descriptor's own values. Reads and writes go to the wrapped descriptor. GetValue first
 * recalculates the read-only state from the setter and the attribute's condition. When CacheValues
 * is set, later GetValue calls for the same component return the last value without reading it
 * again, until SetValue or InvalidateLastValue clears it. IsReadOnly records the state it
 * reported, so a later CalcReadOnly that finds a different state raises the value-changed event
 * for that component.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using BriveVik.Common.Utilities;
using BriveVik.Common.PropertyGrid.Diagnostics;

namespace BriveVik.Common.PropertyGrid
{
    [DebuggerDisplay("{GetType().Name} '{Name}'")]
    [UIProperty()]
    public class LtPropertySpecPropertyDescriptor : PropertyDescriptor
    {
        protected PropertyDescriptor basePropertyDescriptor;

        /// <summary>
        /// Result of the last CalcReadOnly; false until one has run.
        /// </summary>
        private bool m_bReadOnly;
        /// <summary>
        /// State last reported through IsReadOnly. It is null until the grid has asked once, which
        /// stops CalcReadOnly from raising the change event before then.
        /// </summary>
        private bool? m_bReadOnlyPrev;
        /// <summary>
        /// Single-entry value cache matched on component reference; only filled when CacheValues is
        /// true.
        /// </summary>
        private object m_LastComponent;
        private object m_LastValue;

        public LtPropertySpecPropertyDescriptor(PropertyDescriptor basePropertyDescriptor)
            : base(basePropertyDescriptor)
        {
            this.basePropertyDescriptor = basePropertyDescriptor;
        }

        public PropertyDescriptor BasePropertyDescriptor
        {
            get { return basePropertyDescriptor; }
        }

        /// <summary>
        /// These are the attributes that GetLtProperty and GetCategoryRes search.
        /// </summary>
        public override AttributeCollection Attributes
        {
            get { return basePropertyDescriptor.Attributes; }
        }

        public override bool CanResetValue(object component)
        {
            return basePropertyDescriptor.CanResetValue(component);
        }

        public override Type ComponentType
        {
            get { return basePropertyDescriptor.ComponentType; }
        }

        /// <summary>
        /// Returns the first attribute for which TypeHelpers.MatchType accepts LTPropertyAttribute,
        /// or null. The display, category, order, caching and condition members below all read
        /// their settings through it.
        /// </summary>
        protected internal LTPropertyAttribute GetLtProperty()
        {
            foreach (Attribute attb in basePropertyDescriptor.Attributes)
            {
                if (TypeHelpers.MatchType(attb.GetType(), typeof(LTPropertyAttribute)))
                {
                    return attb as LTPropertyAttribute;
                }
            }
            return null;
        }

        /// <summary>
        /// Static so that LtPropertySpecTypeDescriptor can read the category attribute of a nested
        /// parent property without wrapping it first.
        /// </summary>
        internal static CategoryResAttribute GetCategoryRes(AttributeCollection attribs)
        {
            foreach (Attribute attb in attribs)
            {
                if (TypeHelpers.MatchType(attb.GetType(), typeof(CategoryResAttribute)))
                {
                    return attb as CategoryResAttribute;
                }
            }
            return null;
        }

        protected internal CategoryResAttribute GetCategoryRes()
        {
            return GetCategoryRes(basePropertyDescriptor.Attributes);
        }

        public override string DisplayName
        {
            get
            {
                LTPropertyAttribute prop = GetLtProperty();

                // An LTProperty without a name of its own (LtPropertySpec) shows the property's name.
                if (prop == null || prop.GetUserDisplayName(ComponentType) == null)
                    return basePropertyDescriptor.DisplayName;
                return prop.GetUserDisplayName(ComponentType);
            }
        }
        /// <summary>
        /// Called by LtPropertySpecTypeDescriptor.GetProperties right after wrapping; the value
        /// read is discarded.
        /// </summary>
        protected internal void InitCategory()
        {
            // to get the category set correctly
            string cat = Category;
        }

        /// <summary>
        /// Order of precedence: the resolved category of a CategoryResAttribute, then a non-empty
        /// LTPropertyAttribute category, then the wrapped descriptor's category. For example, an
        /// attribute with Category "" and no CategoryResAttribute gives the base category.
        /// </summary>
        public override string Category
        {
            get
            {
                CategoryResAttribute catr = GetCategoryRes();
                if (catr != null)
                    return catr.GetCategory(ComponentType);

                LTPropertyAttribute prop = GetLtProperty();
                if (prop == null || prop.Category == null || prop.Category.Length == 0)
                {
                    return basePropertyDescriptor.Category;
                }
                return prop.Category;
            }
        }

        public override string Description
        {
            get
            {
                LTPropertyAttribute prop = GetLtProperty();
                if (prop == null || prop.GetUserDisplayDescription(ComponentType) == null)
                    return basePropertyDescriptor.Description;
                return prop.GetUserDisplayDescription(ComponentType);
            }
        }

        /// <summary>
        /// Sort key used by LtPropertySpecPropertyDescriptorComparer; 0 when there is no attribute.
        /// </summary>
        public int Order
        {
            get
            {
                LTPropertyAttribute prop = GetLtProperty();
                if (prop == null)
                    return 0;
                return prop.Order;
            }
        }

        public bool CacheValues
        {
            get
            {
                LTPropertyAttribute prop = GetLtProperty();
                if (prop == null)
                    return false;
                return prop.CacheValues;
            }
        }

        /// <summary>
        /// A public property without a setter is read-only whatever its condition says. Otherwise a
        /// condition that evaluates to anything but Show (ReadOnly or Hide) makes it read-only. A
        /// null component leaves the previous state as it was.
        /// </summary>
        public void CalcReadOnly(object component)
        {
            if (component == null)
                return;
            LTPropertyAttribute prop = GetLtProperty();

            // Prüfe, ob Property ReadOnly (falls setter fehlt)
            try
            {
                PropertyInfo pi = component.GetType().GetProperty(Name);
                // Only public properties are found; if the name matches several overloads, the
                // exception is ignored and the setter is treated as present.
                m_bReadOnly = (pi != null && !pi.CanWrite);
            }
            catch { m_bReadOnly = false; }


            if (prop != null && prop.Condition != null && !m_bReadOnly)
            {
                m_bReadOnly = (LTPropertyAttribute.CheckCondition(prop, component)
                    != LTPropertyAttribute.PropertyStates.Show);
            }

            // The event is raised only after the grid has read IsReadOnly and only when the new
            // state differs, which lets the grid refresh. For example, IsReadOnly returned false
            // and the condition now returns 2, so m_bReadOnly becomes true and the handler fires.
            if (m_bReadOnlyPrev != null && m_bReadOnlyPrev.Value != m_bReadOnly)
            {
                EventHandler eh = GetValueChangedHandler(component);
                if (eh != null)
                    eh(component, EventArgs.Empty);
            }
        }

        public void InvalidateLastValue()
        {
            m_LastComponent = null;
            m_LastValue = null;
        }

        /// <summary>
        /// With CacheValues on, a repeated call for the same component skips both CalcReadOnly and
        /// the underlying read. Without it, the cache fields are cleared on each call.
        /// </summary>
        public override object GetValue(object component)
        {
            if (component == null)
                return null;
            if (CacheValues && component != null && component == m_LastComponent)
                return m_LastValue;

            CalcReadOnly(component);

            object value = basePropertyDescriptor.GetValue(component);
            if (CacheValues)
            {
                m_LastComponent = component;
                m_LastValue = value;
            }
            else
            {
                m_LastComponent = null;
                m_LastValue = null;
            }

            return value;
        }

        /// <summary>
        /// When the wrapped descriptor is read-only, this returns before m_bReadOnlyPrev is set, so
        /// CalcReadOnly never raises the change event for such a property.
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                if (basePropertyDescriptor.IsReadOnly)
                    return true;
                m_bReadOnlyPrev = m_bReadOnly;
                return m_bReadOnly;
            }
        }

        public override string Name
        {
            get { return basePropertyDescriptor.Name; }
        }

        public override Type PropertyType
        {
            get { return basePropertyDescriptor.PropertyType; }
        }

        public override void ResetValue(object component)
        {
            basePropertyDescriptor.ResetValue(component);
        }

        /// <summary>
        /// A null component is answered with false and not passed on to the wrapped descriptor.
        /// </summary>
        public override bool ShouldSerializeValue(object component)
        {
            if (component == null)
                return false;
            return basePropertyDescriptor.ShouldSerializeValue(component);
        }

        /// <summary>
        /// The cache is cleared on both sides of the write, so the next GetValue reads the new
        /// value from the component.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            InvalidateLastValue();
            basePropertyDescriptor.SetValue(component, value);
            InvalidateLastValue();
        }

        #region toString and GetEditor
        public override object GetEditor(Type editorBaseType)
        {
            return basePropertyDescriptor.GetEditor(editorBaseType);
        }

        /// <summary>
        /// Shows the declared UserDisplayName, not the text resolved from resources.
        /// </summary>
        public override string ToString()
        {
            LTPropertyAttribute prop = GetLtProperty();

            if (prop == null)
                return base.ToString();
            return String.Format("PropertyDescriptor '{0}'", prop.UserDisplayName);
        }
        #endregion
    }
}
