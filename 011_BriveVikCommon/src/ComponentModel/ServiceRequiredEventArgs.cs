/*
 * ServiceType is fixed at construction; ServiceInstance is the only member that can be set
 * afterwards.
 */
using System;

namespace BriveVik.Common.ComponentModel
{
	public class ServiceRequiredEventArgs : EventArgs
	{
		public ServiceRequiredEventArgs(Type serviceType)
		{
			ServiceType = serviceType;
		}

		public Type ServiceType { get; private set; }
		public object ServiceInstance { get; set; }
	}
}
