/*
 * Hands out ICustomSignatureScalingController instances through a replaceable static Current; the
 * default Create always returns null.
 */
using BriveVik.WindowlessComponents.Properties;







using lt= BriveVik.Drawing;
using BriveVik.Common.Design;

namespace BriveVik.WindowlessComponents.Factories {
	public class CustomSignatureScalingControllerFactory {

		static CustomSignatureScalingControllerFactory() {
			Current= new CustomSignatureScalingControllerFactory();
			// Current is assigned before the initializer runs, so an initializer that replaces
			// Current wins over this default.
			Properties.AssemblyGlobalProperties.Initialize();
		}

		public static CustomSignatureScalingControllerFactory Current {
			get;
			set;
		}

		public virtual ICustomSignatureScalingController Create( WindowlessComponent wc ) {
			return null;
		}

	}
}
