namespace Easymap.AddIn.Elements.Internal
{
    using System;
    using System.Collections.Generic;
    using BriveVik.WindowlessComponents.Special.Predefined.Legends;
    using BriveVik.Easymap.App.Export.Legendenbeschreibung;
    using BriveVik.Easymap.App.Export.Legendenbeschreibung.JsonSerialization;
    using BriveVik.Drawing;
    using BriveVik.Common.TypeConverter;

    /// <summary>
    /// Bietet Methoden zum Ermitteln bestimmter Werte aus einem internen LegendComponent als Json-String.
    /// </summary>
    static class GetJsonHelper
    {
        private const string DefaultEntryImageSizeKey = "Image-Size";
        private const string TextColorKey = "Text-Color";
        private const string LayoutHintsOnly = "LayoutHintsOnly";
        private const string NoLayoutHints = "NoLayoutHints";

        /// <summary>
        /// Ermittelt eine Legendenbeschreibung als Json-String basierend auf einem angegebenen internen Legendenprimitiv.
        /// </summary>
        /// <param name="legendComponent">Das Quellprimitiv.</param>
        /// <param name="properties">Eine Liste von zusätzlichen Serialisierungseigenschaften (siehe Remarks).</param>
        /// <returns>Eine Legendenbeschreibung als Json-String.</returns>
        /// <exception cref="ArgumentNullException">Es wird <c>legendComponent</c> wird nicht angegeben.</exception>
        /// <remarks>
        /// Folgenden Serialisierungseigenschaften können in <c>properties</c> angegeben werden:
        /// <para>
        /// "Image-Size", <see cref="int"/>, legt die Höhe und Breite des Bildes der Legendeneinträge (px) fest, die kein eigenes Icon haben.
        /// </para>
        /// <para>
        /// "Text-Color", <see cref="Color"/> (Beschreibung), legt die zu ersetzende Textfarbe fest (standardmäßig schwarz).
        /// </para>
        /// <para>
        /// "ExportRange", <see cref="ExportRanges"/> (Wert),
        /// legt fest, welche Informationen neben den Einträgen zurückgegeben werden (standardmäßig jegliche Informationen).
        /// </para>
        /// </remarks>
        public static string GetJson(LegendComponent legendComponent, IDictionary<string, string> properties)
        {
            // The layout is refreshed before export so the legend description reflects the current
            // entries and sizes. A null component throws before any property is read.
            if (legendComponent != null)
            {
                legendComponent.PerformLayout();
            }
            else
            {
                throw new ArgumentNullException(nameof(legendComponent));
            }

            var jsonSerializationSettings = GetLegendDescriptionSerializationSettings(properties);

            // The export range starts at the "all" default and is overridden only by a parsable
            // "ExportRange" entry.
            var exportSettings = new ExportLegendenbeschreibungArgs
            {
                LegendComponent = legendComponent,
                LegendDescriptionSerializationSettings = jsonSerializationSettings,
                // All by default.
                ExportRange = ExportRanges.Default
            };

            if (properties != null && properties.ContainsKey("ExportRange"))
            {
                // Enum.TryParse accepts a member name, a comma-separated list of names or a
                // numeric string. Any value it rejects leaves the default in place and raises no
                // error.
                if (Enum.TryParse(properties["ExportRange"], out ExportRanges exportRange))
                {
                    exportSettings.ExportRange = exportRange;
                }
            }


            // The JSON comes back exactly as the exporter produces it.
            string json = ExportLegendenbeschreibung.Instance.GetLegendDescriptionJson(exportSettings);
            return json;

        }

        /// <summary>
        /// Erstellt basierend auf einer Eigenschaftsliste eine LegendDescriptionSerialisationSettings-Instanz.
        /// </summary>
        /// <param name="properties">Das Quellobjekt.</param>
        /// <returns>Eine neue LegendDescriptionSerialisationSettings-Instanz mit Eigenschaftswerten aus <c>properties</c>, falls sie angegeben sind.</returns>
        static LegendDescriptionSerializationSettings GetLegendDescriptionSerializationSettings(IDictionary<string, string> properties)
        {
            // The image size fallback is read from this new instance, so the library's own default
            // applies whenever "Image-Size" is missing or not an integer.
            var jsonSerialisationSettings = new LegendDescriptionSerializationSettings();
            jsonSerialisationSettings.DefaultEntryImageSize = GetDefaultEntryImageSize(properties, jsonSerialisationSettings.DefaultEntryImageSize);
            jsonSerialisationSettings.ThemedColorReplacement = GetThemedColorReplacement(properties);

            return jsonSerialisationSettings;
        }

        /// <summary>
        /// Gibt - falls in <c>properties</c> angegeben & möglich - die Größe der Bilder der Legendeneinträge, die kein eigenes Icon haben, zurück (siehe 
        /// <see cref="GetJson(LegendComponent, IDictionary{string, string})"/>, sonst den angegebenen Standardwert.
        /// </summary>
        /// <param name="properties">Die Eigenschaftenliste.</param>
        /// <param name="defaultSize">Die Standardgröße.</param>
        /// <returns>Die Größe der Bilder der Legendeneinträge, die kein eigenes Icon haben.</returns>
        static int GetDefaultEntryImageSize(IDictionary<string, string> properties, int defaultSize)
        {
            // A null dictionary and a missing key both fall back to defaultSize.
            if (properties != null && properties.TryGetValue(DefaultEntryImageSizeKey, out string defaultWidth))
            {
                int defaultWidthValue = -1;
                // No range check is made, so zero or negative numbers are passed on as given.
                if (int.TryParse(defaultWidth, out defaultWidthValue))
                {
                    return defaultWidthValue;
                }
            }

            return defaultSize;
        }

        /// <summary>
        /// Gibt - falls in <c>properties</c> angegeben & möglich - die Farbe des zu ersetzenden Textes zurück (siehe <see cref="GetJson(LegendComponent, IDictionary{string, string})"/>, sonst schwarz.
        /// </summary>
        /// <param name="properties">Die Eigenschaftenliste.</param>
        /// <returns>Die zu ersetzende Textfarbe.</returns>
        static Color GetThemedColorReplacement(IDictionary<string, string> properties)
        {
            // Black is used when properties is null or has no "Text-Color" entry. Otherwise the
            // string goes straight to ColorRGBTypeConverter with no fallback.
            Color backgroundColor = Color.Black;
            if (properties != null && properties.TryGetValue(TextColorKey, out string backgroundColorProperty))
            {
                backgroundColor = ColorRGBTypeConverter.ColorFromString(backgroundColorProperty);
            }

            return backgroundColor;
        }
    }
}
