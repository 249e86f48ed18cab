/*
 * Wraps a host change notification for COM. Category converts the host category to ChangeCategory
 * by numeric value, so the two enumerations must keep matching values.
 */
using System;
using System.Runtime.InteropServices;
using Easymap.AddIn.COM;

namespace Easymap.AddIn.Common
{
	[ComDefaultInterface(typeof(ILTComponentChangedArgs))]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class LTComponentChangedArgs : EventArgs, ILTComponentChangedArgs
	{
		internal BriveVik.Common.ComponentModel.LTComponentChangedEventArgs ChangedArgs;

		internal LTComponentChangedArgs(BriveVik.Common.ComponentModel.LTComponentChangedEventArgs args)
		{
			ChangedArgs = args;
		}

		public ChangeCategory Category { get { return (ChangeCategory)ChangedArgs.Category; } }

	}

}
