/*
 * Declares a single-method contract that returns the client app id as a pair of strings.
 */
using System;

namespace BriveVik.Services.Web
{
    public interface IClientAppIdProvider
    {
        Tuple<string,string> GetClientAppId();
    }
}
