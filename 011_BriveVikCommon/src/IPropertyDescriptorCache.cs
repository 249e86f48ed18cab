/*
 * Internal interface that returns a cached PropertyDescriptorCollection.
 */
using System.ComponentModel;

internal interface IPropertyDescriptorCache
{
	PropertyDescriptorCollection GetCache();
}
