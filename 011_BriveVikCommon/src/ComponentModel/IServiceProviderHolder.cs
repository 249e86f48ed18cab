/*
 * Exposes a settable IServiceProvider for objects that need to carry one.
 */
using System;

namespace BriveVik.Common.ComponentModel
{
	public interface IServiceProviderHolder
	{
		IServiceProvider ServiceProvider { get; set; }
	}
}
