using System;

namespace BriveVik.Data.Providers
{
    /// <summary>
    /// Provider, deren Verfügbarkeit erst beim ersten verwenden abgefragt werden,
    /// nicht bei ihrer Erstellung tragen dieses Attribut, hauptsächlich zu
    /// Anzeigezwecken.
    /// </summary>
    public class LateProviderCheckAttribute : Attribute
    {
    }
}
