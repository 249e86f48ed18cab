/*
 * Hands out ICustomVisibilityController instances through a replaceable static Current; the
 * default Create always returns null.
 */
using BriveVik.WindowlessComponents.Properties;







using lt= BriveVik.Drawing;
using BriveVik.Common.Design;

namespace BriveVik.WindowlessComponents.Factories {
	public class CustomVisibilityControllerFactory {

		static CustomVisibilityControllerFactory() {
			Current= new CustomVisibilityControllerFactory();
			// Runs after Current is set, so an initializer may replace that default.
			Properties.AssemblyGlobalProperties.Initialize();
		}

		public static CustomVisibilityControllerFactory Current {
			get;
			set;
		}

		public virtual ICustomVisibilityController Create( WindowlessComponent wc ) {
			return null;
		}
	}
}
