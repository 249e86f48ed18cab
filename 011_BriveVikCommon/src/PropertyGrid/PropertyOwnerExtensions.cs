/*
 * Finds the object that owns the context's property through the instance's TypeDescriptor
 * provider. A null context throws, and a missing instance or descriptor yields null.
 */
using System;
using System.ComponentModel;

namespace BriveVik.Common.PropertyGrid
{
	public static class PropertyOwnerExtensions
	{
		public static object GetPropertyOwner(this ITypeDescriptorContext context)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));

			if (context.Instance == null || context.PropertyDescriptor == null)
			{
				return null;
			}

			return TypeDescriptor.GetProvider(context.Instance)
				?.GetTypeDescriptor(context.Instance)
				?.GetPropertyOwner(context.PropertyDescriptor);
		}
	}
}
