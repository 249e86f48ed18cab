/*
 * Authentication schemes and targets for background-copy transfer credentials, numbered from 1.
 */
namespace System.Net.BITS
{
    public enum AuthScheme
    {
        Basic = 1,

        Digest,

        NTLM,

        Negotiate,

        Passport,
    }

    public enum AuthTarget
    {
        Server = 1,

        Proxy,
    }
}
