/*
 * Counterpart for the changing notification: it attaches the object that is about to change to the
 * standard args, and GetTarget recovers it.
 */
using System.ComponentModel;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.PropertyChangeArgs
{
	class StylePropertyChangingEventArgs
		: System.ComponentModel.PropertyChangingEventArgs
	{
		public StylePropertyChangingEventArgs(object target, string propertyName)
			: base(propertyName)
		{
			Target = target;
		}

		public object Target { get; private set; }

		/// <summary>
		/// Returns null when e is null or is another args type.
		/// </summary>
		public static object GetTarget(System.ComponentModel.PropertyChangingEventArgs e)
		{
			return (e as StylePropertyChangingEventArgs)?.Target;
		}
	}
}
