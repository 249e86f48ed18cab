/*
 * An exception that wraps another exception as its inner exception and carries a fixed message
 * from the project's resources.
 */
using System;
using BriveVik.Data.Providers.Properties;

namespace BriveVik.Data.Providers.AccessDataProvider
{
	public class AccessDatabaseEngineNotInstalledException : Exception
	{
		public AccessDatabaseEngineNotInstalledException(Exception innerException)
			: base(Resources.ErrAccessDatabaseEngine2, innerException)
		{
		}
	}
}
