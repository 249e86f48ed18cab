/*
 * Supplies a token string for an audience or host, with an optional lifetime.
 */
namespace BriveVik.Services.Web
{
    using System;

    public interface ITokenProvider
    {
        string GetToken(string audienceOrHost, TimeSpan? expiresIn = null);
    }
}
