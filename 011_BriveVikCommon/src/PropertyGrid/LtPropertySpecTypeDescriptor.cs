/*
 * Builds the property list a property grid sees for a type registered with
 * LtPropertySpecTypeDescriptionProvider. From the underlying descriptor's properties it keeps only
 * those with an LtNestedObjectAttribute or an LTPropertyAttribute. An LTPropertyAttribute property
 * is wrapped in LtPropertySpecPropertyDescriptor after its condition has been checked against the
 * owning component. A nested-object property is replaced by the properties of the object it holds,
 * each wrapped in a NestedLtPropertySpecPropertyDescriptor that keeps its owner. The list is
 * sorted by attribute Order. When DisableLtProperties is set, the base list is returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using BriveVik.Common.Utilities;
using BriveVik.Common.TypeEditors;

namespace BriveVik.Common.PropertyGrid
{
    public class LtPropertySpecTypeDescriptor : CustomTypeDescriptor
    {
        protected Type _objectType;
        protected LtPropertySpecTypeDescriptionProvider _provider;
        protected ICustomTypeDescriptor _replacedTypeDescriptor;

        public LtPropertySpecTypeDescriptor(LtPropertySpecTypeDescriptionProvider provider,
            ICustomTypeDescriptor descriptor, Type objectType)
            : base(descriptor)
        {
            if (provider == null)
                throw new ArgumentNullException("provider");
            if (descriptor == null)
                throw new ArgumentNullException("descriptor");
            if (objectType == null)
                throw new ArgumentNullException("objectType");

            _objectType = objectType;
            _provider = provider;
            _replacedTypeDescriptor = descriptor;
        }

        /// <summary>
        /// An editor from TypeEditorImplementations for this descriptor takes precedence over the
        /// one from the wrapped descriptor.
        /// </summary>
        public override object GetEditor(Type editorBaseType)
        {
            object editor = TypeEditorImplementations.
                CreateEditorInstanceForType(this, editorBaseType);
            if (editor != null)
                return editor;
            return base.GetEditor(editorBaseType);
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        /// <summary>
        /// Only Hide removes the property. ReadOnly still shows it and leaves the read-only
        /// decision to CalcReadOnly.
        /// </summary>
        protected virtual bool CheckShowProperty(LTPropertyAttribute ltProp, object component)
        {
            return LTPropertyAttribute.CheckCondition(ltProp, component)
                != LTPropertyAttribute.PropertyStates.Hide;
        }

        /// <summary>
        /// A hook for subclasses to drop a descriptor before its attributes are examined; this base
        /// version keeps every descriptor.
        /// </summary>
        protected virtual bool CheckShowProperty(PropertyDescriptor pd)
        {
            return true;
        }

        [DebuggerStepThrough]
        [DebuggerNonUserCode()]
        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            // A nested descriptor carries its own owner, so the object inside the nested property
            // is returned instead of the selected object.
            if (pd is NestedLtPropertySpecPropertyDescriptor)
                return ((NestedLtPropertySpecPropertyDescriptor)pd).NestedComponent;
            return base.GetPropertyOwner(pd);
        }

        /// <summary>
        /// Turns an ArgumentException from GetPropertyOwner into null. GetProperties then skips the
        /// condition and the callback and shows the property.
        /// </summary>
        [DebuggerHidden()]
        private object InternalGetPropertyOwner(PropertyDescriptor pd)
        {
            try
            {
                return GetPropertyOwner(pd);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns nothing when Follow is off, the owner is unknown, the nested condition is Hide
        /// or the property's current value is null. Otherwise the value's own type descriptor
        /// supplies the nested properties, with the same attribute filter. If that value's type is
        /// itself registered, its own nested objects are expanded in the same way.
        /// </summary>
        private IEnumerable<PropertyDescriptor> GetNestedProperties(
            PropertyDescriptor prop, Attribute[] attributes,
            LtNestedObjectAttribute nestedObjectAttrib)
        {
            IEnumerable<PropertyDescriptor> emptyResult = new PropertyDescriptor[0];
            if (prop == null)
                throw new ArgumentNullException("prop");
            if (nestedObjectAttrib == null)
                throw new ArgumentNullException("nestedObjectAttrib");
            if (!nestedObjectAttrib.Follow)
                return emptyResult;
            object componentWithNestedObject = GetPropertyOwner(prop);
            if (componentWithNestedObject == null)
                return emptyResult;
            if (LtNestedObjectAttribute.CheckCondition(nestedObjectAttrib, componentWithNestedObject)
                == LTPropertyAttribute.PropertyStates.Hide)
                return emptyResult;

            object component = prop.GetValue(componentWithNestedObject);
            if (component == null)
                return emptyResult;
            TypeDescriptionProvider provider = TypeDescriptor.GetProvider(component);
            if (provider == null)
                return emptyResult;

            ICustomTypeDescriptor td = provider.GetTypeDescriptor(component);
            if (td == null)
                return emptyResult;

            PropertyDescriptorCollection pdcNested = td.GetProperties(attributes);
            if (pdcNested == null)
                return emptyResult;

            List<PropertyDescriptor> lstResult = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor pdNested in pdcNested)
            {
                if (nestedObjectAttrib.HideProperty(pdNested))
                    continue;

                // A descriptor that already wraps a deeper level keeps its own component; for any
                // other, the nested type descriptor names the owner.
                object componentNested = pdNested is NestedLtPropertySpecPropertyDescriptor ?
                    (pdNested as NestedLtPropertySpecPropertyDescriptor).NestedComponent :
                    td.GetPropertyOwner(pdNested);

                // A CategoryResAttribute on the parent property overrides ApplyParentCategory;
                // with neither, null is passed on.
                string sCategory = null;
                if (nestedObjectAttrib.ApplyParentCategory)
                { 
                    sCategory = prop.Category;
                }
                var catres = LtPropertySpecPropertyDescriptor.GetCategoryRes(prop.Attributes);
                if (catres != null)
                {
                    sCategory = catres.GetCategory(prop.ComponentType);
                }
                NestedLtPropertySpecPropertyDescriptor pdNestedSpec =
                    new NestedLtPropertySpecPropertyDescriptor(pdNested,
                        componentWithNestedObject, componentNested, sCategory);
                lstResult.Add(pdNestedSpec);
            }
            return lstResult;
        }

        protected virtual PropertyDescriptorCollection InternalGetProperties(Attribute[] attributes)
        {
            return base.GetProperties(attributes);
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            if (LtPropertySpecTypeDescriptionProvider.DisableLtProperties)
            {
                return base.GetProperties(attributes);
            }

            PropertyDescriptorCollection origPropCache = ((IPropertyDescriptorCache)_provider).GetCache();
            List<PropertyDescriptor> properties = new List<PropertyDescriptor>();

            // The first matching attribute decides what happens to each descriptor; the inner loop
            // breaks after handling either kind, and a descriptor with neither kind is left out.
            foreach (PropertyDescriptor propDesc in InternalGetProperties(attributes))
            {
                if (!CheckShowProperty(propDesc))
                    continue;

                foreach (Attribute attb in propDesc.Attributes)
                {
                    if (TypeHelpers.MatchType(attb.GetType(),
                        typeof(LtNestedObjectAttribute)))
                    {
                        properties.AddRange(
                            GetNestedProperties(propDesc,
                            attributes,
                            attb as LtNestedObjectAttribute)
                            );
                        break;
                    }
                    else if (TypeHelpers.MatchType(attb.GetType(),
                        typeof(LTPropertyAttribute)))
                    {
                        // checke Condition
                        bool bShowProperty = true;
                        object component = InternalGetPropertyOwner(propDesc);
                        if (component != null)
                        {
                            // The condition is evaluated before the callback name is applied, and
                            // the callback still runs when the property will be hidden.
                            bShowProperty = CheckShowProperty(
                                (LTPropertyAttribute)attb, component);
                            ((LTPropertyAttribute)attb).RealizeCallbackUserDisplayName(component);
                        }
                        if (!bShowProperty)
                            break;

                        // A descriptor already wrapped by an earlier layer is reused, not wrapped
                        // a second time.
                        LtPropertySpecPropertyDescriptor lpspd = propDesc as LtPropertySpecPropertyDescriptor;
                        if (lpspd == null)
                            lpspd = new LtPropertySpecPropertyDescriptor(propDesc);

                        // Set here so IsReadOnly is right before the grid's first GetValue; with a
                        // null owner, CalcReadOnly returns at once.
                        lpspd.CalcReadOnly(component);

                        properties.Add(lpspd);
                        if (lpspd.GetLtProperty() == null)
                            throw new Exception("LtPropertySpecPropertyDescriptor: GetLtProperty liefert null.");
                        lpspd.InitCategory();
                        break;
                    }
                }
            }
            // List.Sort is not stable, so properties with equal Order may come out in any relative
            // order.
            properties.Sort(new LtPropertySpecPropertyDescriptorComparer());

            return new PropertyDescriptorCollection(properties.ToArray());
        }
    }
}
