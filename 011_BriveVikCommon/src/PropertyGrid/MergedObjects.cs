/*
 * Groups several objects so a property grid can show them as one selection. The static constructor
 * registers MergedObjectsProvider for the MergedObjects type, and the constructor that takes
 * objects also attaches one to the instance. TypeDescriptor therefore returns a
 * MergedObjectsTypeDescriptor built on the instance. The filter, category-override and null-value
 * delegates are only stored here. Service requests go to the contained objects in list order, and
 * the first non-null service is returned.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;

namespace BriveVik.Common.PropertyGrid
{
    public class MergedObjects : IServiceProvider
    {
        private List<object> m_objects = new List<object>();
        private MergeModes m_mergeMode;

        static MergedObjects()
        {
            TypeDescriptor.AddProvider(new MergedObjectsProvider(), typeof(MergedObjects));
        }

        public MergedObjects()
        {
        }

        public MergedObjects(System.Collections.IEnumerable objects)
        {
            Objects.AddRange(objects.Cast<object>());
            TypeDescriptor.AddProvider(new MergedObjectsProvider(), this);
        }

        /// <summary>
        /// The mode is set after the objects are added; the other constructors leave it at the
        /// enum's default value.
        /// </summary>
        public MergedObjects(System.Collections.IEnumerable objects, MergeModes mode)
            : this(objects)
        {
            m_mergeMode = mode;
        }

        public List<object> Objects
        {
            get { return m_objects; }
        }

        public MergeModes MergeMode
        {
            get
            {
                return m_mergeMode;
            }
        }


        public Func<PropertyDescriptor, object, bool> PropertyFilter
        {
            get;
            set;
        }

        public Func<string, string, string> OverrideCategory
        {
            get;
            set;
        }

        public Func<PropertyDescriptor, bool> AllowSetNullValue
        {
            get;
            set;
        }


        /// <summary>
        /// Builds a new descriptor and computes the whole merged property list on every read.
        /// </summary>
        public int PropertyCount
        {
            get
            {
                MergedObjectsTypeDescriptor result = new MergedObjectsTypeDescriptor(this);
                return result.GetProperties().Count;
            }
        }

        /// <summary>
        /// Objects that are not an IServiceProvider, or that return null, are skipped. The sequence
        /// is lazy, so GetService stops at the first hit.
        /// </summary>
        private IEnumerable<object> GetServices(Type serviceType)
        {
            foreach (var obj in m_objects)
            {
                IServiceProvider provider = obj as IServiceProvider;
                object service = provider != null ? provider.GetService(serviceType) : null;
                if (service != null)
                    yield return service;
            }
        }

        public object GetService(Type serviceType)
        {
            return GetServices(serviceType).FirstOrDefault();
        }

        /// <summary>
        /// Finds the merged property with the same name and returns, for each inner descriptor, the
        /// object that owns the value, going down into nested MergedObjects. Yields nothing if the
        /// merged property is missing or is not a MultiProperty.
        /// </summary>
        public static IEnumerable<object> GetPropertyOwners(MergedObjects mergedObjects, PropertyDescriptor propertyDescriptor)
        {
            MergedObjectsTypeDescriptor mtd = new MergedObjectsTypeDescriptor(mergedObjects);

            MultiProperty multiProperty = mtd.GetProperties().Cast<PropertyDescriptor>().Where(a => a.Name == propertyDescriptor.Name).FirstOrDefault() as MultiProperty;
            if (multiProperty == null)
                yield break;
            foreach (var item in multiProperty.InnerDescriptors)
            {
                var component = item.Component;

                if (component is MergedObjects)
                {
                    foreach (var o in GetPropertyOwners(component as MergedObjects, item.PropertyDescriptor))
                        yield return o;
                }
                else
                {
                    var provider = TypeDescriptor.GetProvider(component);
                    var typeDescriptor = provider?.GetTypeDescriptor(component);
                    if (typeDescriptor != null)
                        yield return typeDescriptor.GetPropertyOwner(item.PropertyDescriptor);
                }
            }
        }
    }


    internal class MergedObjectsProvider : TypeDescriptionProvider
    {
        public MergedObjectsProvider()
        {
        }

        /// <summary>
        /// instance is cast with as, so any other instance, or a request made with a type alone,
        /// passes null to the descriptor.
        /// </summary>
        public override System.ComponentModel.ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            return new MergedObjectsTypeDescriptor(instance as MergedObjects);
        }
    }
}
