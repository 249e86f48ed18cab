/*
 * Asks an ordered list of providers in turn and returns the first non-null service, so earlier
 * providers take precedence. Append and Prepend build new collections instead of changing the
 * given one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Common.ComponentModel
{
    /// <summary>
    /// Combines a number of service providers
    /// </summary>
    public class ServiceProviderCollection : IServiceProvider
    {
        public ServiceProviderCollection()
        {
        }

        List<IServiceProvider> _serviceProviders = new List<IServiceProvider>();

        public ServiceProviderCollection(IServiceProvider serviceProvider)
        {
            // The single and two-provider constructors skip null arguments, while the enumerable
            // constructor copies its items as given.
            if(serviceProvider != null) {
                _serviceProviders.Add(serviceProvider);
            }
        }

        public ServiceProviderCollection(IEnumerable<IServiceProvider> serviceProviders)
        {
            if(serviceProviders != null) {
                _serviceProviders.AddRange(serviceProviders);
            }
        }

        public ServiceProviderCollection(IServiceProvider serviceProvider1, IServiceProvider serviceProvider2)
        {
            if(serviceProvider1 != null) {
                _serviceProviders.Add(serviceProvider1);
            }
            if(serviceProvider2 != null) {
                _serviceProviders.Add(serviceProvider2);
            }
        }

        public static ServiceProviderCollection Append(ServiceProviderCollection collection, IServiceProvider additionalService)
        {
            // AddRange enumerates the LINQ sequence at once, so the new collection holds a
            // snapshot; an appended provider is asked last, a prepended one first.
            return new ServiceProviderCollection(collection._serviceProviders.Append(additionalService));
        }

        public static ServiceProviderCollection Prepend(ServiceProviderCollection collection, IServiceProvider additionalService)
        {
            return new ServiceProviderCollection(collection._serviceProviders.Prepend(additionalService));
        }

        /// <summary>
        /// A provider that returns null is passed over; null comes back only when every provider
        /// returns null or the list is empty.
        /// </summary>
        public object GetService(Type serviceType)
        {
            foreach (var service in _serviceProviders)
            {
                object res = service.GetService(serviceType);
                if (res != null) return res;
            }
            return null;
        }
    }
}
