/*
 * Merges the properties of several objects into one list for a property grid. GetProperties
 * collects each object's mergeable, filtered descriptors and sorts them by normalized category and
 * then by name. It groups each run of equal keys into a MultiProperty, drops groups that fail the
 * merge-mode coverage rule, gives each category one spelling, and orders the result by Order. Each
 * MultiProperty passes reads, writes and resets on to its inner descriptors and shows a value only
 * when all of them agree. MergedObjects is read on every call, and with no objects both overrides
 * defer to the base descriptor.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using BriveVik.Common.PropertyGrid.Diagnostics;

namespace BriveVik.Common.PropertyGrid
{
    using TypeConverter = System.ComponentModel.TypeConverter;
    internal class MergedObjectsTypeDescriptor : CustomTypeDescriptor
    {
        public MergedObjectsTypeDescriptor()
            : base() { }

        public MergedObjectsTypeDescriptor(MergedObjects mergedObjects)
            : this()
        {
            this.MergedObjects = mergedObjects;
        }

        private MergedObjects m_mergedObjects;
        public MergedObjects MergedObjects
        {
            get
            {
                return m_mergedObjects;
            }
            set
            {
                m_mergedObjects = value;
            }
        }

        /// <summary>
        /// A null descriptor or a null category maps to the empty string, so the comparisons in
        /// SortPropertyDescriptorByName never see null.
        /// </summary>
        static string GetCategoryNormalized(PropertyDescriptor pd)
        {
            if (pd == null || pd.Category == null)
            {
                return string.Empty;
            }
            return GetCategoryNormalized(pd.Category);
        }

        static string GetCategoryNormalized(string category)
        {
            // Only tab characters are trimmed, from both ends. For example "\tGeneral" and
            // "General" normalize alike, but " General" stays distinct.
            return category.Trim(new[] { '\t' });
        }

        /// <summary>
        /// This is the grouping key as well as the sort order. GetProperties merges adjacent
        /// descriptors exactly when this returns 0, so any change here also changes which
        /// properties merge. It compares the normalized category first, then the name, both with
        /// culture-sensitive CompareTo.
        /// </summary>
        private static int SortPropertyDescriptorByName(PropertyDescriptorWithOwner pd1, PropertyDescriptorWithOwner pd2)
        {
            int res = GetCategoryNormalized(pd1.PropertyDescriptor).CompareTo(GetCategoryNormalized(pd2.PropertyDescriptor));
            if (res != 0) return res;
            res = pd1.PropertyDescriptor.Name.CompareTo(pd2.PropertyDescriptor.Name);
            return res;
        }

        /// <summary>
        /// Only these two descriptor types carry an order. Every other descriptor counts as 0.
        /// </summary>
        private static int GetOrder(PropertyDescriptor pd)
        {
            if (pd is LtPropertySpecPropertyDescriptor ltpd)
            {
                return ltpd.Order;
            }
            if (pd is MultiProperty mp)
            {
                return mp.Order;
            }
            return 0;
        }

        /// <summary>
        /// Compares the Order of each group's first inner descriptor. Groups without inner
        /// descriptors sort last, and two empty groups fall back to their names. Equal orders
        /// return 0, and List.Sort is not stable, so ties need not keep their category and name
        /// order.
        /// </summary>
        private static int SortMultiProperty(MultiProperty pd1, MultiProperty pd2)
        {
            var p1Pd = pd1.InnerDescriptors.Select(_pdo => _pdo.PropertyDescriptor).FirstOrDefault();
            var p2Pd = pd2.InnerDescriptors.Select(_pdo => _pdo.PropertyDescriptor).FirstOrDefault();

            if (p1Pd == null && p2Pd == null)
            {
                return pd1.Name.CompareTo(pd2.Name);
            }
            if (p1Pd == null)
            {
                return 1;
            }
            if (p2Pd == null)
            {
                return -1;
            }
            return GetOrder(p1Pd).CompareTo(GetOrder(p2Pd));
        }

        /// <summary>
        /// A descriptor with no MergablePropertyAttribute counts as mergeable. Otherwise the first
        /// such attribute decides, so [MergableProperty(false)] keeps the property out of the
        /// merged list.
        /// </summary>
        private static bool IsMergable(PropertyDescriptor pd)
        {
            var mergableAttributes = pd.Attributes.Cast<Attribute>().Where(_a => _a is MergablePropertyAttribute).Cast< MergablePropertyAttribute>();
            var mergableAttribute = mergableAttributes.FirstOrDefault();
            return (mergableAttribute == null || mergableAttribute.AllowMerge);
        }

        /// <summary>
        /// In Intersect mode a group needs one inner descriptor per object. With 3 objects, a
        /// property found on only 2 of them is dropped. Any other mode keeps every non-empty group,
        /// and a null group is always rejected.
        /// </summary>
        private bool ShouldInsertProperty(MultiProperty mp)
        {
            if (mp == null)
            {
                return false;
            }
            switch (MergedObjects.MergeMode)
            {
                case MergeModes.Intersect:
                    return mp.InnerDescriptors.Count == MergedObjects.Objects.Count;
                default:
                    return mp.InnerDescriptors.Count > 0;
            }
        }

        /// <summary>
        /// A null attribute array means no attribute filtering in the per-object
        /// TypeDescriptor.GetProperties calls.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // With no objects, the base descriptor answers. It was built without a parent, so it
            // yields an empty collection.
            if ((MergedObjects?.Objects?.Count).GetValueOrDefault() == 0)
            {
                return base.GetProperties(attributes);
            }

            var pdList = new List<PropertyDescriptorWithOwner>();
            // List all properties of all objects
            foreach (var obj in MergedObjects.Objects)
            {
                // The caller's attribute filter is applied per object, before the merge and filter
                // checks below.
                PropertyDescriptorCollection col = TypeDescriptor.GetProperties(obj, attributes);
                foreach (PropertyDescriptor pd in col)
                {
                    if (IsMergable(pd))
                    {
                        // PropertyFilter sees both the descriptor and its owning object, and a
                        // null filter accepts everything.
                        if (MergedObjects.PropertyFilter == null || MergedObjects.PropertyFilter(pd, obj))
                        {
                            pdList.Add(new PropertyDescriptorWithOwner(pd, obj));
                        }
                    }
                }
            }

            // Sorting puts equal keys next to each other, so the single pass below can group them
            // without a lookup.
            pdList.Sort(SortPropertyDescriptorByName);

            MultiProperty curMp = null;
            var multiPropertyList = new List<MultiProperty>();

            var usedCategories = new Dictionary<string, string>();
            for (int i = 0; i < pdList.Count; i++)
            {
                // A new group starts at the first item, or when the key differs from the previous
                // one. For example, "Color" in "Appearance" from objects A and B sorts adjacent
                // and compares 0, so both land in one MultiProperty. "Color" under two different
                // categories becomes two groups with the same Name.
                if (i == 0 || SortPropertyDescriptorByName(pdList[i], pdList[i - 1]) > 0)
                {
                    // Insert old property
                    if (curMp != null && curMp.InnerDescriptors.Count > 0)
                    {
                        // Every finished group has at least one descriptor here. The coverage rule
                        // of the merge mode is applied later, in the removal loop.
                        multiPropertyList.Add(curMp);
                    }

                    // Start a new one
                    curMp = new MultiProperty(pdList[i].PropertyDescriptor.Name);

                    // The group's Order comes from the first descriptor of the run in sorted
                    // order. Orders on later descriptors in the same run are ignored.
                    if (pdList[i].PropertyDescriptor is LtPropertySpecPropertyDescriptor ltpd)
                    {
                        curMp.Order = ltpd.Order;
                    }

                }
                // curMp cannot be null here, because the i == 0 branch always creates it first.
                curMp.InnerDescriptors.Add(pdList[i]);
            }
            // When pdList is empty, curMp is still null and ShouldInsertProperty rejects it.
            if (ShouldInsertProperty(curMp))
            {
                multiPropertyList.Add(curMp);
            }

            // Remove all properties with too few objects
            for (int i = multiPropertyList.Count - 1; i >= 0; i--)
            {
                // Walks backwards so that RemoveAt never shifts an index still to be visited. The
                // last group, already checked above, is checked again with the same result.
                if (!ShouldInsertProperty(multiPropertyList[i]))
                {
                    multiPropertyList.RemoveAt(i);
                }
            }

            // Maps each normalized category to the first raw spelling seen, so that categories
            // differing only in tabs show as one grid category.
            for (int i = 0; i < multiPropertyList.Count; i++)
            {
                curMp = multiPropertyList[i];
                var category = curMp.Category;
                if (MergedObjects.OverrideCategory != null)
                {
                    // The override receives the property name and its current category. A null or
                    // empty result leaves Category falling back to the first inner descriptor's
                    // category.
                    category = MergedObjects.OverrideCategory(curMp.Name, category);
                    curMp.ExplicitCategory = category;
                }
                // Normalizes curMp.Category, which already reflects any value returned by
                // OverrideCategory, for the lookup below.
                category = GetCategoryNormalized(curMp.Category);
                // Suppose an earlier group stored "\tGeneral" and this group's category is
                // "General". The lookup key "General" finds "\tGeneral", and ExplicitCategory is
                // set to that earlier spelling.
                if (usedCategories.TryGetValue(category, out var newCategory))
                {
                    if (curMp.Category != newCategory)
                    {
                        curMp.ExplicitCategory = newCategory;
                    }
                }
                else
                {
                    newCategory = curMp.Category;
                }
                usedCategories[category] = newCategory;
            }
            // The final sort runs after the category fixes and orders only by the inner
            // descriptors' Order.
            multiPropertyList.Sort(SortMultiProperty);

            PropertyDescriptor[] arrayForPdc = multiPropertyList.ToArray();

            return new PropertyDescriptorCollection(arrayForPdc);
        }

        /// <summary>
        /// Only a MultiProperty with exactly one inner descriptor is resolved further. Merged
        /// groups and other descriptors defer to the base descriptor, which has no parent.
        /// </summary>
        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            if ((MergedObjects?.Objects?.Count).GetValueOrDefault() == 0)
            {
                return base.GetPropertyOwner(pd);
            }

            if (pd is MultiProperty mp)
            {
                if (mp.InnerDescriptors.Count != 1)
                {
                    return base.GetPropertyOwner(pd);
                }

                object comp = mp.InnerDescriptors[0].Component;
                // The component's own provider is asked, so its type descriptor can report an
                // owner other than the component itself. A missing provider or descriptor falls
                // back to base.
                ICustomTypeDescriptor innerMainTypeDescriptor = TypeDescriptor.GetProvider(comp)?.GetTypeDescriptor(comp);
                if (innerMainTypeDescriptor == null)
                {
                    return base.GetPropertyOwner(pd);
                }
                var res = innerMainTypeDescriptor.GetPropertyOwner(mp.InnerDescriptors[0].PropertyDescriptor);
                return res;
            }

            return base.GetPropertyOwner(pd);
        }
    }

    /// <summary>
    /// Pairs a descriptor with the component it must be called on. MultiProperty uses Component for
    /// every inner call in place of the component the grid passes in.
    /// </summary>
    [DebuggerDisplay("{GetType().Name} PropertyDescriptor={PropertyDescriptor.Name} Component={Component}")]
    internal class PropertyDescriptorWithOwner
    {
        public PropertyDescriptorWithOwner(PropertyDescriptor propertyDescriptor, object component)
        {
            PropertyCheckFunctions.AssertCanUseForUI(propertyDescriptor);

            this.PropertyDescriptor = propertyDescriptor;
            this.Component = component;
        }

        public PropertyDescriptor PropertyDescriptor { get; set; }

        public object Component { get; set; }
    }

    /// <summary>
    /// Its metadata comes from the first inner descriptor, while values combine all of them.
    /// </summary>
    [DebuggerDisplay("Name={Name}, DisplayName={DisplayName}, Type={GetType()}")]
    [UIProperty]
    internal class MultiProperty : PropertyDescriptor
    {
        /// <summary>
        /// GetProperties uses this constructor, so CreatedFor stays null there and CheckComponent
        /// accepts any component.
        /// </summary>
        public MultiProperty(string name)
            : base(name, new Attribute[] { })
        {
        }

        public MultiProperty(string name, MergedObjects createdFor)
            : base(name, new Attribute[] { })
        {
            CreatedFor = createdFor;
        }

        public MergedObjects CreatedFor { get; set; }

        /// <summary>
        /// Throws only when both values are non-null and the component is a different reference
        /// from CreatedFor.
        /// </summary>
        private void CheckComponent(object component)
        {
            if (component != null && CreatedFor != null && component != CreatedFor)
            {
                throw new InvalidOperationException("0963840763: Called for wrong object.");
            }
        }

        private List<PropertyDescriptorWithOwner> m_innerDescriptors = new List<PropertyDescriptorWithOwner>();
        public List<PropertyDescriptorWithOwner> InnerDescriptors
        {
            get
            {
                return m_innerDescriptors;
            }
        }

        /// <summary>
        /// First() throws on an empty list, so the ?. fallbacks below apply only when the first
        /// entry's descriptor is null.
        /// </summary>
        private PropertyDescriptor Sample
        {
            get
            {
                return m_innerDescriptors.First().PropertyDescriptor;
            }
        }

        /// <summary>
        /// Reset is offered if any single inner descriptor can reset.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            CheckComponent(component);
            foreach (var innerItem in m_innerDescriptors)
            {
                if (innerItem.PropertyDescriptor.CanResetValue(innerItem.Component))
                {
                    return true;
                }
            }
            return false;
        }

        public override Type ComponentType
        {
            get
            {
                return typeof(MergedObjects);
            }
        }

        /// <summary>
        /// Returns the shared value only when object.Equals holds for every pair of neighbours. For
        /// example, values 5, 5, 7 return null at the third, and an empty list also returns null.
        /// </summary>
        public override object GetValue(object component)
        {
            CheckComponent(component);
            object oldVal = null;
            for (int i = 0; i < m_innerDescriptors.Count; i++)
            {
                var o = m_innerDescriptors[i].PropertyDescriptor.GetValue(m_innerDescriptors[i].Component);
                if (i > 0 && !object.Equals(o, oldVal))
                {
                    return null; // Not the same value
                }
                oldVal = o;
            }
            return oldVal;
        }

        /// <summary>
        /// The merged property is read-only as soon as any one inner descriptor is.
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                foreach (var innerItem in m_innerDescriptors)
                {
                    if (innerItem.PropertyDescriptor.IsReadOnly)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public override Type PropertyType
        {
            get
            {
                return Sample?.PropertyType ?? typeof(object);
            }
        }

        public override void ResetValue(object component)
        {
            CheckComponent(component);
            for (int i = 0; i < m_innerDescriptors.Count; i++)
            {
                m_innerDescriptors[i].PropertyDescriptor.ResetValue(m_innerDescriptors[i].Component);
            }
        }

        /// <summary>
        /// Counts the objects of the MergedObjects passed in, not the inner descriptors. Any other
        /// component type counts as a single edit.
        /// </summary>
        private bool IsMultiEdit(object component)
        {
            var mo = component as MergedObjects;
            return (mo?.Objects?.Count).GetValueOrDefault() > 1;
        }

        private bool AllowSetNullValue(object component)
        {
            var mo = component as MergedObjects;
            return mo?.AllowSetNullValue(this) ?? false;
        }

        public override void SetValue(object component, object value)
        {
            CheckComponent(component);
            // A null value during a multi-edit is ignored unless MergedObjects allows null for
            // this property. With a single object, null is written through.
            if (value == null && IsMultiEdit(component) && !AllowSetNullValue(component))
            {
                return;
            }
            for (int i = 0; i < m_innerDescriptors.Count; i++)
            {
                m_innerDescriptors[i].PropertyDescriptor.SetValue(m_innerDescriptors[i].Component, value);
            }
        }

        /// <summary>
        /// Any inner descriptor wanting serialization is enough.
        /// </summary>
        public override bool ShouldSerializeValue(object component)
        {
            CheckComponent(component);
            for (int i = 0; i < m_innerDescriptors.Count; i++)
            {
                if (m_innerDescriptors[i].PropertyDescriptor.ShouldSerializeValue(m_innerDescriptors[i].Component))
                {
                    return true;
                }
            }
            return false;
        }

        #region Overridden properties of the used PropertyDescriptor

        /// <summary>
        /// Set by GetProperties when OverrideCategory is used or category spellings are unified.
        /// Null or empty means no override.
        /// </summary>
        public string ExplicitCategory { get; set; }

        public override string Category
        {
            get
            {
                if (!string.IsNullOrEmpty(ExplicitCategory))
                {
                    return ExplicitCategory;
                }

                return Sample?.Category ?? CategoryAttribute.Default.Category;
            }
        }

        public override TypeConverter Converter
        {
            get
            {
                return Sample?.Converter;
            }
        }

        public override string Description
        {
            get
            {
                return Sample?.Description;
            }
        }

        public override string DisplayName
        {
            get
            {
                return Sample?.DisplayName;
            }
        }

        public override bool IsBrowsable
        {
            get
            {
                return Sample?.IsBrowsable ?? false;
            }
        }

        public override AttributeCollection Attributes
        {
            get
            {
                return Sample?.Attributes ?? new AttributeCollection();
            }
        }

        public override bool DesignTimeOnly
        {
            get
            {
                return Sample?.DesignTimeOnly ?? false;
            }
        }

        public override bool IsLocalizable
        {
            get
            {
                return Sample?.IsLocalizable ?? false;
            }
        }

        /// <summary>
        /// Reports no change-event support, whatever the inner descriptors support.
        /// </summary>
        public override bool SupportsChangeEvents
        {
            get
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// GetProperties copies this from the first LtPropertySpecPropertyDescriptor of the group.
        /// SortMultiProperty reads the inner descriptors' orders instead.
        /// </summary>
        public int Order { get; set; }
    }
}
