using System;

namespace BriveVik.Common.Web
{
    /// <summary>
    /// Source of bearer tokens. expiresIn is optional and defaults to null.
    /// </summary>
    public interface ITokenProvider
    {
        /// <summary>
        /// Retrieves a Bearer token the audience specified by the <paramref name="audienceOrHost"/> parameter.
        /// </summary>
        /// <param name="audienceOrHost">Path of the request service or host name.</param>
        /// <param name="expiresIn">Time-to-live of the token to retrieve.</param>
        /// <returns>The code value of the access token.</returns>
        string GetToken(string audienceOrHost, TimeSpan? expiresIn = null);
    }
}
