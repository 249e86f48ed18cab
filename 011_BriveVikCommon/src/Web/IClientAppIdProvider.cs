/*
 * Supplies a client application identifier as a pair of strings.
 */
using System;

namespace BriveVik.Common.Web
{
	public interface IClientAppIdProvider
	{
		Tuple<string, string>	GetClientAppId();
	}
}
