/*
 * Builds on TypeDescriptor to find property descriptors by name or display name. It also resolves
 * the objects that actually own a property shown in a property grid, which may differ from the
 * context's Instance. Single and multi-selection are handled, and MergedObjects owners are
 * expanded into their parts. Two ITypeDescriptorContext implementations support this. One holds
 * fixed values. The other is produced by ExtractNested, which exposes a nested component and its
 * descriptor as if they were the context's own. A separate extension reports whether a context
 * allows multiline output.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace System.ComponentModel
{
	public static class PropertyExtensions
	{
		/// <summary>
		/// TypeDescriptor is used instead of reflection, so properties added by custom type
		/// descriptors or providers are included.
		/// </summary>
		private static IEnumerable<PropertyDescriptor> GetProperties(object obj)
		{
			if (obj == null) { throw new ArgumentNullException(); }
			return TypeDescriptor.GetProperties(obj).Cast<PropertyDescriptor>();
		}

		public static PropertyDescriptor GetPropertyDescriptor(this object obj, string propertyName) 
		{
			if (obj == null) { throw new ArgumentNullException(); }

			// Matching is exact and case-sensitive; the first match wins, and null comes back when
			// nothing matches.
			PropertyDescriptor ret = GetProperties(obj).Where(_pd => _pd.Name == propertyName).FirstOrDefault();
			return ret;
		}

		public static PropertyDescriptor GetPropertyDescriptorByDisplayName(this object obj, string propertyName)
		{
			if (obj == null) { throw new ArgumentNullException(); }

			// Display names are compared case-insensitively with the invariant culture, so "Name"
			// matches "NAME"; the first match or null is returned.
			PropertyDescriptor ret = TypeDescriptor.GetProperties(obj).Cast<PropertyDescriptor>().Where(_pd => _pd.DisplayName.Equals(propertyName, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
			return ret;
		}

        /// <summary>
        /// Use this, if the property itself needs the propertygridcontext in the constructor, because the propertygrid
        /// value needs to be a different instance from the attached object for the undoredo stuff to work nice. For
        /// example used for enumcomboboxes.
        /// </summary>
        public static object GetPropertyOwner(this ITypeDescriptorContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // Instead of throwing, this returns null when the context lacks an instance or
            // descriptor.
            if (context.Instance == null || context.PropertyDescriptor == null)
            {
                return null;
            }

            // The instance's type descriptor provider is asked which object owns the property; a
            // null anywhere along the chain yields null.
            object retrievedOwner = TypeDescriptor.GetProvider(context.Instance)
                ?.GetTypeDescriptor(context.Instance)
                ?.GetPropertyOwner(context.PropertyDescriptor);

            return retrievedOwner;
        }

        /// <summary>
        /// A MergedObjects owner is expanded into the separate owners it merges for this
        /// descriptor. Any other owner, null included, is yielded once, so the caller gets a
        /// one-element array.
        /// </summary>
        private static IEnumerable<object> ExtractOwners(object retrievedOwner, PropertyDescriptor pd)
        {
            if (retrievedOwner is BriveVik.Common.PropertyGrid.MergedObjects moe)
            {
                foreach (var owner in BriveVik.Common.PropertyGrid.MergedObjects.GetPropertyOwners(moe, pd))
                {
                    yield return owner;
                }

                yield break;
            }

            yield return retrievedOwner;
        }

        private static object[] GetMultiPropertyOwners(object instance, PropertyDescriptor propertyDescriptor)
        {
            if(instance==null || propertyDescriptor==null) { return null;}

            // A property grid with several selected objects passes them as an object array. Each
            // element is resolved and the results are flattened. For example, [a, b] gives the
            // owners of a followed by the owners of b.
            if (instance is object[] multInstances)
            {
                var results = multInstances.SelectMany(a => GetMultiPropertyOwners(a, propertyDescriptor)).ToArray();
                return results;
            }

            // This is the same provider lookup as the single-owner method, applied to one
            // instance.
            var retrievedOwner = TypeDescriptor.GetProvider(instance)
                    ?.GetTypeDescriptor(instance)
                    ?.GetPropertyOwner(propertyDescriptor);

            var owners = ExtractOwners(retrievedOwner, propertyDescriptor).ToArray();
            return owners;
        }

        /// <summary>
        /// Use this, if the property itself needs the propertygridcontext in the constructor, because the propertygrid
        /// value needs to be a different instance from the attached object for the undoredo stuff to work nice. For
        /// example used for enumcomboboxes.
        /// </summary>
        public static object[] GetMultiPropertyOwners(this ITypeDescriptorContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // The result is null when the context has no instance or descriptor; a null context is
            // rejected above.
            var owners = GetMultiPropertyOwners(context.Instance, context.PropertyDescriptor);
            return owners;
        }

        /// <summary>
        /// This context returns the container, instance, descriptor and service provider it was
        /// given and never changes them. Service requests are forwarded to the given provider, or
        /// answered with null if there is none.
        /// </summary>
        public class ExtractedTypeDescriptorContext : ITypeDescriptorContext, IServiceProvider
        {
            public ExtractedTypeDescriptorContext(IContainer container, object instance, PropertyDescriptor propertyDescriptor, IServiceProvider serviceProvider)
            {
                Container = container;
                Instance = instance;
                PropertyDescriptor = propertyDescriptor;
                ServiceProvider = serviceProvider;
            }

            /// <summary>
            /// Under the ITypeDescriptorContext contract, returning false reports that the
            /// component may not be changed; OnComponentChanged does nothing.
            /// </summary>
            public bool OnComponentChanging()
            {
                return false;
            }

            public void OnComponentChanged()
            {
            }

            public IContainer Container { get; private set; }
            public object Instance { get; private set; }
            public PropertyDescriptor PropertyDescriptor { get; private set; }
            public IServiceProvider ServiceProvider { get; private set; }

            public object GetService(Type serviceType)
            {
                return ServiceProvider?.GetService(serviceType);
            }
        }
        
        /// <summary>
        /// This context presents the nested component as Instance and the nested descriptor as
        /// PropertyDescriptor. Services come from the wrapped original context. Unlike
        /// ExtractedTypeDescriptorContext, it reports that changes are allowed.
        /// </summary>
        private class UnwrappedNestedTypeDescriptorContext : ITypeDescriptorContext, IServiceProvider
        {
            public UnwrappedNestedTypeDescriptorContext(BriveVik.Common.PropertyGrid.NestedLtPropertySpecPropertyDescriptor nestedPropertyDescriptor, IServiceProvider serviceProvider)
            {
                NestedPropertyDescriptor = nestedPropertyDescriptor;
                ServiceProvider = serviceProvider;
            }

            public BriveVik.Common.PropertyGrid.NestedLtPropertySpecPropertyDescriptor NestedPropertyDescriptor { get; private set; }
            public IServiceProvider ServiceProvider { get; set; }

            public void OnComponentChanged()
            {
            }

            public bool OnComponentChanging()
            {
                return true;
            }

            /// <summary>
            /// This is null when the nesting component is not an IContainer.
            /// </summary>
            public IContainer Container => NestedPropertyDescriptor.NestingComponent as IContainer;
            public object Instance => NestedPropertyDescriptor.NestedComponent;
            public PropertyDescriptor PropertyDescriptor => NestedPropertyDescriptor;

            public object GetService(Type serviceType)
            {
                return ServiceProvider?.GetService(serviceType);
            }
        }

        /// <summary>
        /// Any descriptor that is not a NestedLtPropertySpecPropertyDescriptor returns the context
        /// unchanged, so calling this on an ordinary context is harmless.
        /// </summary>
        public static ITypeDescriptorContext ExtractNested(this ITypeDescriptorContext typeDescriptorContext)
        {
            var nestedPropertyDescriptor = typeDescriptorContext.PropertyDescriptor as BriveVik.Common.PropertyGrid.NestedLtPropertySpecPropertyDescriptor;
            if (nestedPropertyDescriptor == null)
            {
                return typeDescriptorContext;
            }

            // The original context doubles as the service provider, because ITypeDescriptorContext
            // extends IServiceProvider.
            return new UnwrappedNestedTypeDescriptorContext(nestedPropertyDescriptor, typeDescriptorContext);
        }
    }

    public static class MultilineSupportExtensions
    {
        /// <summary>
        /// A null context, or one that does not implement IMultilineSupport, counts as supporting
        /// multiline output; only an implementing context can switch it off.
        /// </summary>
        public static bool SupportsMultilineOutput(this ITypeDescriptorContext context)
        {
            if (context == null)
            {
                return true;
            }

            var override1 = context as BriveVik.Common.TypeConverter.Helper.IMultilineSupport;
            return (override1 == null || override1.SupportsMultilineOutput);
        }

    }
}
