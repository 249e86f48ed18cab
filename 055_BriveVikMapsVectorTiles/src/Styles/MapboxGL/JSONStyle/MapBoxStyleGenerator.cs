/*
 * Parses a Mapbox GL style JSON text into its layers and compiles each layer's filter array into a
 * predicate over FilterData, stored by layer ID. Callers get the layers with GetAllLayerStyles,
 * check visibility with PassesZoom and then fetch the layer's predicate with GetFilterForLayer.
 * Text that cannot be turned into a generator yields the NullMapBoxStyleGenerator singleton
 * instead of an exception. Two logger factories build callbacks that buffer filter timings or
 * filter inputs in instance lists and flush them to files once a size threshold is reached.
 */
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BriveVik.Common;
using BriveVik.Common.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Model = BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model;
using System.Globalization;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.JSONStyle
{
    public class MapBoxStyleGenerator : IMapBoxStyleGenerator
    {
        public string ID { get; }

        public string TextRepresentation { get; }

        public static IMapBoxStyleGenerator FromJSONAsText(string jsonAsText)
        {
            IMapBoxStyleGenerator result;

            // Text equal to the null generator's own text maps straight back to that singleton.
            if (jsonAsText != NullMapBoxStyleGenerator.Instance.TextRepresentation)
            {
                try
                {
                    result = new MapBoxStyleGenerator(jsonAsText, null);
                }
                catch
                {
                    result = NullMapBoxStyleGenerator.Instance;
                }
            }
            else
            {
                return NullMapBoxStyleGenerator.Instance;
            }

            return result;
        }

        public static IMapBoxStyleGenerator FromJSONAsPath(string pathJson)
        {
            // Read errors propagate; only an empty file is rejected here, and any other text goes
            // to FromJSONAsText.
            string jsonAsText = File.ReadAllText(pathJson);

            if (string.IsNullOrEmpty(jsonAsText))
            {
                throw new ArgumentException("Die angegebene Datei enthält keine gültige Stil-Definition", nameof(pathJson));
            }

            return FromJSONAsText(jsonAsText);
        }


        readonly List<long> _listMeasurement = new List<long>();

        /// <summary>
        /// Entries pair the generator ID with the filter input and its result, and the parameter
        /// logger flushes them.
        /// </summary>
        readonly List<(string Id, FilterData filterData, bool success)> _listParameter = new List<(string id, FilterData filterData, bool success)>();

        internal MapBoxStyleGenerator(string jsonAsText, SpritesManager spritesManager)
        {
            // A new GUID is made per instance, so two generators built from the same text still
            // have different IDs.
            ID = Guid.NewGuid().ToString();
            TextRepresentation = jsonAsText;
            Model.Root jsonRoot = JsonConvert.DeserializeObject<Model.Root>(jsonAsText);
            if (jsonRoot.Layers == null)
            {
                throw new ArgumentException("Die Stil-Definition enthält keine Layer", nameof(jsonAsText));
            }

            AllLayers = jsonRoot.Layers.ToList();
            // Filters are compiled once here; ToDictionary throws when two layers share an ID.
            LayerIdToFilter = jsonRoot.Layers.ToDictionary(layer => layer.ID, layer => MakeFilter(layer));

            if (spritesManager == null)
            {
                // When no manager is supplied, one is created from the style's sprite URL.
                spritesManager = new SpritesManager { Url = jsonRoot.Sprite };
            }

            SpritesManager = spritesManager;
        }

        List<Model.Layer> AllLayers { get; }
        Dictionary<string, Predicate<FilterData>> LayerIdToFilter { get; }

        static Predicate<FilterData> MakeFilter(Model.Layer layer)
        {
            if (layer.Filter == null)
            {
                return x => true;
            }

            if (layer.Filter is JArray filterJson)
            {
                try
                {
                    // In debug mode the dump variant is used, and compile errors propagate to the
                    // caller.
                    if (GlobalConfig.DebugFeatures)
                    {
                        var (filter, expression, array) = CompileFilterWithDump(filterJson);

                        return filter;
                    }
                    else
                    {
                        return CompileFilter(filterJson);
                    }
                }
                catch (Exception e)
                {
                    if (GlobalConfig.DebugFeatures)
                    {
                        throw;
                    }

                    // Each distinct filter text, identified by the hash of its serialized JSON, is
                    // reported only once across all generators, because JsonReported is static.
                    string jsonText = JsonConvert.SerializeObject(filterJson);
                    if (JsonReported.Add(jsonText.GetHashCode()))
                    {
                        TraceHelper.TraceAndReportError(new StyleParseException(e, jsonText), true, true);
                    }
                }
            }

            // Reached after a reported failure or when the filter is not a JSON array; the layer
            // then matches no feature.
            return _ => false;
        }

        public static (Predicate<FilterData>, string[] expression, JArray filterJson) CompileFilterWithDump(JArray array)
        {
            var exp = ConvertMapLibreToFunc.Evaluate(array.Select(i => i).ToArray());
            // Removing line feeds and splitting on carriage returns turns the debug view into one
            // string per line.
            var expressionText = exp.GetDebugView().Replace("\n", "").Split('\r');
            var func = exp.Compile();
            return (new Predicate<FilterData>(func), expressionText, array);
        }

        public static Predicate<FilterData> CompileFilter(JArray array)
        {
            var exp = ConvertMapLibreToFunc.Evaluate(array.Select(i => i).ToArray());
            var func = exp.Compile();
            return new Predicate<FilterData>(func);
        }

        private Action<(FilterData, bool)> CreateParameterLogger(int numberOfStyles, string pathParameterLogging, Action incrementFileCounter, int parameterFilesWritten, string id)
        {
            Action<(FilterData, bool)> result = delegate ((FilterData data, bool success) t)
            {
                _listParameter.Add((id, t.data, t.success));

                // The flush threshold scales with the style count, so 3 styles flush after 3000
                // entries.
                if (_listParameter.Count >= 1000 * numberOfStyles)
                {
                    string json = JsonConvert.SerializeObject(_listParameter, Formatting.Indented);
                    // The file counter starts at the value given when the logger is created and
                    // advances with each flush, so every flush writes a new numbered file name.
                    File.WriteAllText(pathParameterLogging.Replace(".json", $"{parameterFilesWritten}.json"), json);
                    incrementFileCounter();
                    parameterFilesWritten++;
                    _listParameter.Clear();
                }
            };

            return result;
        }

        private Action<long> CreateMeasuredLogger(int numberOfStyles, string pathTimeLogging)
        {
            Action<long> result = delegate (long t)
            {
                _listMeasurement.Add(t);

                if (_listMeasurement.Count >= 1000 * numberOfStyles)
                {
                    long sum = _listMeasurement.Sum();

                    // Ticks are 100 ns, so multiplying the sum by 0.0000001 gives seconds:
                    // 25,000,000 ticks are written as 2.5. Each line holds the time of writing,
                    // the total seconds and the entry count.
                    File.AppendAllText(pathTimeLogging, $"{DateTime.Now.ToString(CultureInfo.InvariantCulture)}; {(sum * 0.0000001).ToString(CultureInfo.InvariantCulture)}; {_listMeasurement.Count}{Environment.NewLine}");
                    _listMeasurement.Clear();
                }
            };

            return result;
        }

        public IEnumerable<Model.Layer> GetAllLayerStyles()
        {
            return AllLayers;
        }

        public bool PassesZoom(Model.Layer layer, double mbZoomlevel)
        {
            // Both ends have a 0.1 tolerance: MinZoom 5 and MaxZoom 10 accept zoom levels from 4.9
            // to 10.1 inclusive.
            return (layer.MaxZoom + 0.1) >= mbZoomlevel && (layer.MinZoom - 0.1) <= mbZoomlevel;
        }

        public Predicate<FilterData> GetFilterForLayer(Model.Layer style)
        {
            // The lookup is by layer ID, so an ID that is not in this style throws
            // KeyNotFoundException.
            return LayerIdToFilter[style.ID];
        }

        public SpritesManager SpritesManager { get; }

        static readonly HashSet<int> JsonReported = new HashSet<int>();
    }
}
