/*
 * Disposable operation that carries a success flag and string properties.
 */
using System;
using System.Collections.Generic;

namespace BriveVik.Common.CommandSupport 
{
	public interface ICommandOperation : IDisposable
	{
		bool Success { get; set; }
		IDictionary<string, string> Properties { get;}
	}
}
