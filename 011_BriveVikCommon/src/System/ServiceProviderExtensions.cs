using BriveVik.Common.Logging;


namespace System
{
    public static class ServiceProviderExtensions
    {
        /// <summary>
        /// Ruft ein festgelegtes Service-Objekt für eine angegebene ServiceProvider-Instanz ab.
        /// </summary>
        /// <typeparam name="T">Das abzurufende Serviceobjekt.</typeparam>
        /// <param name="serviceProvider">Der zu durchsuchende Serviceprovider</param>
        /// <param name="defaultValue">Der Defaultwert, der im Falle von Nichtexistenz des Services zurückgegeben wird.</param>
        /// <returns>Wenn der angegebene Dienst gefunden wird, wird dieser zurückgegeben. Andernfalls:
        /// 1. defaultValue, falls serviceProvider == null oder kein Service gefunden wird
        /// 2. default(T), falls die gelieferte Serviceimplementierung nicht mit T kompatibel ist; der Fehler wird gemeldet.
        /// </returns>
        public static T? GetService<T>(this IServiceProvider? serviceProvider, T? defaultValue) where T : class
        {
            T? result = defaultValue;
            if (serviceProvider == null)
                return result;
            // A provider returning null leaves defaultValue in place.
            var service = serviceProvider.GetService(typeof(T));
            try
            {
                if (service != null)
                    result = (T)service;
            }
            catch (InvalidCastException ice)
            {
                var message = $"20220302: Ein ServiceProvider vom Typ {serviceProvider.GetType().Name} lieferte für eine Anfrage nach Servicetyp {typeof(T).Name} eine inkompatible Serviceimplementierung ({service.GetType().Name})";
                TraceHelper.TraceAndReportError(message, ice, true, true);
                // On an incompatible service the result is default (null), not defaultValue, after
                // the error is reported.
                return default;
            }
            return result;
        }

        public static T? GetService<T>(this IServiceProvider? serviceProvider) where T : class
        {
            // With default as fallback, a missing service returns null.
            return serviceProvider.GetService<T>(default);
        }

        public static T GetRequiredService<T>(this IServiceProvider serviceProvider) where T : class
        {
            // default(T) is null, so this calls the overload with a null fallback; a null provider
            // also ends in the exception below.
            var result = serviceProvider.GetService(default(T)); // hier liefert IntelliSense eine Warnung über mögliche NullReferenz
            if (result == null)
            {
                // Absence of the service is reported as ArgumentOutOfRangeException.
                throw new ArgumentOutOfRangeException($"20220302: Service '{typeof(T).Name}' not found");
            }
            return result; // hier liefert IntelliSense eine Warnung über mögliche NullReferenz
        }
    }
}
