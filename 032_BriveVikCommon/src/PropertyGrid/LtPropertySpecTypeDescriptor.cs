/*
 * Wraps an existing type descriptor so that a property grid gets a filtered, expanded and sorted
 * property list. GetProperties takes the wrapped descriptor's properties and handles each by the
 * first matching attribute. An LtNestedObject attribute replaces the property with the nested
 * object's own properties, built by GetNestedProperties. An LTProperty attribute keeps it, wrapped
 * as LtPropertySpecPropertyDescriptor, only if its condition holds for the owner. Properties with
 * neither attribute are dropped, and the survivors are sorted by
 * LtPropertySpecPropertyDescriptorComparer. GetEditor asks TypeEditorImplementations first and
 * falls back to the wrapped descriptor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Utilities;

namespace BriveVik.Common.PropertyGrid
{
    public class LtPropertySpecTypeDescriptor : CustomTypeDescriptor
    {
        protected Type _objectType;

        /// <summary>
        /// GetProperties casts this to IPropertyDescriptorCache, so a provider that does not
        /// implement that interface makes the cast throw InvalidCastException.
        /// </summary>
        protected LtPropertySpecTypeDescriptionProvider _provider;

        protected ICustomTypeDescriptor _replacedTypeDescriptor;

        public LtPropertySpecTypeDescriptor(LtPropertySpecTypeDescriptionProvider provider,
            ICustomTypeDescriptor descriptor, Type objectType)
            : base(descriptor)
        {
            if(provider == null)
                throw new ArgumentNullException("provider");

            if(descriptor == null)
                throw new ArgumentNullException("descriptor");

            if(objectType == null)
                throw new ArgumentNullException("objectType");

            _objectType = objectType;
            _provider = provider;
            _replacedTypeDescriptor = descriptor;
        }

        public override object GetEditor(Type editorBaseType)
        {
            // An editor found by TypeEditorImplementations takes precedence, and only a null
            // result falls back to the wrapped descriptor.
            var result = TypeEditorImplementations.CreateEditorInstanceForType(this, editorBaseType);
            if (result != null)
                return result;

            return base.GetEditor(editorBaseType);
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        /// <summary>
        /// CheckCondition returning 0 hides the property, and any other value shows it.
        /// </summary>
        protected virtual bool CheckShowProperty(LTProperty ltProp, object component)
        {
            return LTProperty.CheckCondition(ltProp, component) != 0;
        }

        /// <summary>
        /// This base version keeps every standard property, and an override can remove some before
        /// their attributes are looked at.
        /// </summary>
        protected virtual bool CheckShowProperty(PropertyDescriptor pd)
        {
            return true;
        }

        [DebuggerStepThrough]
        [DebuggerNonUserCode]
        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            // A nested descriptor reads its value from the nested object it carries, so that
            // object is its owner rather than the one the wrapped descriptor would report.
            if (pd is NestedLtPropertySpecPropertyDescriptor)
                return ((NestedLtPropertySpecPropertyDescriptor)pd).NestedComponent;
            else
                return base.GetPropertyOwner(pd);
        }

        [DebuggerHidden]
        private object InternalGetPropertyOwner(PropertyDescriptor pd)
        {
            // An ArgumentException here becomes null, and GetProperties then shows the property
            // without evaluating its condition and calls CalcReadOnly with a null owner.
            try
            {
                return GetPropertyOwner(pd);
            }
            catch(ArgumentException)
            {
                return null;
            }
        }

        private IEnumerable<PropertyDescriptor> GetNestedProperties(PropertyDescriptor prop, Attribute[] attributes, LtNestedObject nestedObjectAttrib)
        {
            var emptyResult = new PropertyDescriptor[0];

            if(prop == null)
                throw new ArgumentNullException("prop");

            if(nestedObjectAttrib == null)
                throw new ArgumentNullException("nestedObjectAttrib");

            // Returning empty makes the property vanish altogether, because GetProperties stops
            // handling it after adding this result.
            if(!nestedObjectAttrib.Follow)
                return emptyResult;

            object owner = GetPropertyOwner(prop);
            if(owner == null)
                return emptyResult;

            if(LtNestedObject.CheckCondition(nestedObjectAttrib, owner) == 0)
                return emptyResult;

            // The property's current value is the nested object, and its own provider is used so
            // that any custom descriptor it has also applies.
            object instance = prop.GetValue(owner);
            if(instance == null)
                return emptyResult;

            var prov = TypeDescriptor.GetProvider(instance);
            if(prov == null)
                return emptyResult;

            var ctd = prov.GetTypeDescriptor(instance);
            if(ctd == null)
                return emptyResult;

            var pdc = ctd.GetProperties(attributes);
            if(pdc == null)
                return emptyResult;

            var result = new List<PropertyDescriptor>();

            foreach(PropertyDescriptor pd in pdc)
            {
                if(nestedObjectAttrib.HideProperty(pd))
                    continue;

                // A descriptor that is already nested keeps its deeper component, which supports
                // several nesting levels, and other descriptors take their owner from the nested
                // object's descriptor.
                var component = pd is NestedLtPropertySpecPropertyDescriptor
                    ? ((NestedLtPropertySpecPropertyDescriptor)pd).NestedComponent
                    : ctd.GetPropertyOwner(pd);

                // Each child gets its category from the parent property's category resource,
                // evaluated with the parent's component type, so all children share one category
                // or get null.
                string cat = null;
                var catRes = LtPropertySpecPropertyDescriptor.GetCategoryRes(prop.Attributes);
                if(catRes != null)
                {
                    cat = catRes.GetCategory(prop.ComponentType);
                }

                var npd = new NestedLtPropertySpecPropertyDescriptor(pd, owner, component, cat);
                result.Add(npd);
            }

            return result;
        }

        protected virtual PropertyDescriptorCollection InternalGetProperties(Attribute[] attributes)
        {
            return base.GetProperties(attributes);
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // With the global switch set, the wrapped descriptor's list is returned unfiltered and
            // unsorted.
            if(LtPropertySpecTypeDescriptionProvider.DisableLtProperties)
                return base.GetProperties(attributes);

            var cache = ((IPropertyDescriptorCache)_provider).GetCache();
            var result = new List<PropertyDescriptor>();

            var standard = InternalGetProperties(attributes);

            foreach(PropertyDescriptor pd in standard)
            {
                if(!CheckShowProperty(pd))
                    continue;

                // Only the first LtNestedObject or LTProperty attribute found is handled, because
                // each branch ends with break.
                foreach(Attribute attributeRaw in pd.Attributes)
                {
                    if(TypeHelpers.MatchType(attributeRaw.GetType(), typeof(LtNestedObject)))
                    {
                        result.AddRange(GetNestedProperties(pd, attributes, attributeRaw as LtNestedObject));
                        break;
                    }
                    else if(TypeHelpers.MatchType(attributeRaw.GetType(), typeof(LTProperty)))
                    {
                        bool doShow = true;

                        var owner = InternalGetPropertyOwner(pd);
                        if(owner != null)
                        {
                            doShow = CheckShowProperty((LTProperty)attributeRaw, owner);
                            ((LTProperty)attributeRaw).RealizeCallbackUserDisplayName(owner);
                        }

                        // A hidden property adds nothing and stops the attribute scan.
                        if(!doShow)
                        {
                            break;
                        }

                        // A descriptor that is already wrapped is reused instead of being wrapped
                        // twice.
                        var newPd = pd is LtPropertySpecPropertyDescriptor
                            ? pd as LtPropertySpecPropertyDescriptor
                            : new LtPropertySpecPropertyDescriptor(pd);

                        newPd.CalcReadOnly(owner);
                        result.Add(newPd);
                        // InitCategory below relies on the LTProperty, so a missing one stops the
                        // whole listing with an exception.
                        if(newPd.GetLtProperty() == null)
                            throw new Exception("LtPropertySpecPropertyDescriptor: GetLtProperty liefert null.");
                        newPd.InitCategory();
                        break;
                    }
                }
            }

            result.Sort(new LtPropertySpecPropertyDescriptorComparer());
            return new PropertyDescriptorCollection(result.ToArray());
        }
    }
}
