/*
 * Internal hook that registers an object value under a property name.
 */
namespace BriveVik.WindowlessComponents.Special.Special.Factories
{
	internal interface IAddPropertySetter
	{
		void AddPropertySetter(string PropertyName, object o);
	}
}
