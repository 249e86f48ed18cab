/*
 * Lets an object be given an IServiceProvider, and hand it back, through one property.
 */
using System;

namespace BriveVik.Common.ComponentModel
{
    public interface IServiceProviderSite
    {
        IServiceProvider ServiceProvider { get; set; }
    }
}
