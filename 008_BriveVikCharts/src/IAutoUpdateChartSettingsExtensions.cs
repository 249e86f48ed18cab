namespace BriveVik.Charts {
    /// <summary>
    /// Extensions forIAutoUpdateChartSettings
    /// </summary>
    public static class IAutoUpdateChartSettingsExtensions {
        /// <summary>
        /// Hilfsmethode für den Aufruf von "<see cref="IAutoUpdateChartSettings.AutoUpdateChartSettings"/>" mit einem festen Wert
        /// </summary>
        /// <param name="settings">Settings</param>
        /// <param name="summe">Gesamtwert</param>
        public static void AutoUpdateChartSettingsFixed(this IAutoUpdateChartSettings settings, double summe) {
            // A null settings object is a no-op rather than an error.
            if (settings == null) { return; }
            // The one fixed value serves as both the average and the total sum; for example, 500
            // yields MittlereSumme 500 and GesamtSumme 500.
            ConstantAutoUpdateChartSettingsArgs cracs = new ConstantAutoUpdateChartSettingsArgs(summe);
            settings.AutoUpdateChartSettings(cracs);
        }
        /// <summary>
        /// Machminismus für AutoUpdateChartSettings ohne dynamische Werte.
        /// </summary>
        private class ConstantAutoUpdateChartSettingsArgs : IAutoUpdateChartSettingsArgs {
            /// <summary>
            /// Both interface sums return this single value.
            /// </summary>
            private double _summe;
            /// <summary>
            /// ctor
            /// </summary>
            /// <param name="summe">Gesamtwert/mittlere Summe</param>
            public ConstantAutoUpdateChartSettingsArgs(double summe) { _summe = summe; }

            /// <summary>
            /// <see cref="IAutoUpdateChartSettingsArgs.MittlereSumme"/>
            /// </summary>
            public double MittlereSumme { get { return _summe; } }
            /// <summary>
            /// <see cref="IAutoUpdateChartSettingsArgs.GesamtSumme"/>
            /// </summary>
            public double GesamtSumme { get { return _summe; } }
        }
    }
}
