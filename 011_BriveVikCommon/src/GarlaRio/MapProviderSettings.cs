using System;

namespace BriveVik.Common.GarlaRio
{
    public static class MapProviderSettings
    {
        static MapProviderSettings()
        {
            // Off by default; numeric values keep their own type unless this is switched on.
            ConvertAllNumericTypesToDouble = false;
        }
        /// <summary>
        /// Konvertiert alle Numerischen werte von <see cref="MapProvider.LTMapFile2I.MapProvider.GetProperty"/>
        /// nach Double. Sie können dann vom <see cref="Conversion.LTConvert.TryToDouble"/> kreativ benutzt werden.
        /// </summary>
        public static bool ConvertAllNumericTypesToDouble
        {
            get;
            set;
        }
    }
}
