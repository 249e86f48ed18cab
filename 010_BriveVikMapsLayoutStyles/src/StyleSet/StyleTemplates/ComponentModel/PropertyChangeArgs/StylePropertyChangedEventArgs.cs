/*
 * Carries the object whose property changed alongside the property name, so handlers that receive
 * plain PropertyChangedEventArgs can still recover it.
 */
using System.ComponentModel;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.PropertyChangeArgs
{
	class StylePropertyChangedEventArgs
		: PropertyChangedEventArgs
	{
		public StylePropertyChangedEventArgs(object target, string propertyName)
			: base(propertyName)
		{
			Target = target;
		}

		public object Target { get; private set; }

		/// <summary>
		/// Returns null for any other args type.
		/// </summary>
		public static object GetTarget(System.ComponentModel.PropertyChangedEventArgs e)
		{
			return (e as StylePropertyChangedEventArgs)?.Target;
		}
	}
}
