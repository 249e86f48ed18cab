/*
 * Wraps a descriptor of a nested object so that it can be called with either the nesting object or
 * the nested object. Every value and event call maps the component to the nested object before
 * delegating to the base descriptor. The category can be overridden.
 */
using System;
using System.ComponentModel;

namespace BriveVik.Common.PropertyGrid
{
    public class NestedLtPropertySpecPropertyDescriptor : LtPropertySpecPropertyDescriptor
    {
        private object m_nestingComponent;
        private object m_nestedComponent;
        private string m_overriddenCategory;

        /// <summary>
        /// Leaves the category override null, so Category is taken from the base descriptor.
        /// </summary>
        public NestedLtPropertySpecPropertyDescriptor(PropertyDescriptor basePropertyDescriptor, object nestingComponent, object nestedComponent)
            : base(basePropertyDescriptor)
        {
            m_nestingComponent = nestingComponent;
            m_nestedComponent = nestedComponent;
        }

        public NestedLtPropertySpecPropertyDescriptor(PropertyDescriptor basePropertyDescriptor, object nestingComponent, object nestedComponent, string overriddenCategory)
            : this(basePropertyDescriptor, nestingComponent, nestedComponent)
        {
            // A null override argument stores the base descriptor's category as it is at
            // construction, so this constructor always leaves an override in place.
            m_overriddenCategory = overriddenCategory == null ? basePropertyDescriptor.Category : overriddenCategory;
        }

        public override string Category
        {
            get
            {
                if (m_overriddenCategory != null)
                {
                    return m_overriddenCategory;
                }

                return base.Category;
            }
        }

        public object NestingComponent
        {
            get
            {
                return m_nestingComponent;
            }
        }

        public object NestedComponent
        {
            get
            {
                return m_nestedComponent;
            }
        }

        /// <summary>
        /// Uses reference equality, and both known objects map to the nested one. Any other
        /// component, including null, throws.
        /// </summary>
        private object TranslateComponent(object component)
        {
            if (component == m_nestingComponent)
            {
                return m_nestedComponent;
            }
            if (component == m_nestedComponent)
            {
                return m_nestedComponent;
            }
            throw new Exception("NestedLtPropertySpecPropertyDescriptor: Unknown component");
        }

        public override object GetValue(object component)
        {
            return base.GetValue(TranslateComponent(component));
        }

        public override void SetValue(object component, object value)
        {
            base.SetValue(TranslateComponent(component), value);
        }

        public override bool CanResetValue(object component)
        {
            return base.CanResetValue(TranslateComponent(component));
        }

        /// <summary>
        /// Handlers are registered under the nested object, so handlers added through either the
        /// nesting or the nested component share one registration.
        /// </summary>
        public override void AddValueChanged(object component, EventHandler handler)
        {
            base.AddValueChanged(TranslateComponent(component), handler);
        }

        protected override void OnValueChanged(object component, EventArgs e)
        {
            base.OnValueChanged(TranslateComponent(component), e);
        }

        public override void RemoveValueChanged(object component, EventHandler handler)
        {
            base.RemoveValueChanged(TranslateComponent(component), handler);
        }

        public override void ResetValue(object component)
        {
            base.ResetValue(TranslateComponent(component));
        }

        public override bool ShouldSerializeValue(object component)
        {
            return base.ShouldSerializeValue(TranslateComponent(component));
        }
    }
}
