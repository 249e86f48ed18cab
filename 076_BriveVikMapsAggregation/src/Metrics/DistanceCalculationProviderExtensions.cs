namespace BriveVik.Maps.Aggregation.Metrics {
    /// <summary>
    /// Hilfsklasse, die die IsAvailable-Methode eines <seealso cref="IDistanceCalculationProvider"/>-Interfaces
    /// an den aktuellen Zustand trenner.
    /// </summary>
    public static class DistanceCalculationProviderExtensions {

        /// <summary>
        /// gibt true wenn der Provider IsAvailable als true liefert, ansonsten false -
        ///      bzw. falls der übergebene Provider null ist als false zurück.
        /// </summary>
        /// <param name="provider">der zu befragende Provider, oder null</param>
        /// <param name="context">Ein Sekundärkontext zur Bestimmung der Verfügbarkeit</param>
        /// <returns>false bei einem null-Provider, ansonsten der Wert von IsAvailable</returns>
        public static bool IsAvailable(this IDistanceCalculationProvider provider, IDistanceCalculationContext context) {
           // Only the exact IsAvailable state counts; any other availability value gives false, as
           // does a null provider, which is never called.
           return provider != null && provider.GetAvailability(context) == DistanceCalculationProviderAvailabilities.Available;
        }
    }
}
