/*
 * Base for style-property parsers that hold a raw JSON value and evaluate it for a zoom level and
 * a set of feature properties. GetValue hands the JSON and the subclass's FromString converter to
 * BasicOperations.ParseAsTreeToFunc. On failure it reports through the shared static callback,
 * then either rethrows or returns default, depending on ThrowExceptions.
 */
using System;
using System.Collections.Generic;
using BriveVik.Common.Logging;
using BriveVik.Geometry;
using Newtonsoft.Json;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON
{
    public abstract class ParseBase
    {
        /// <summary>
        /// Declared on the non-generic base, so a single callback serves every ParseBase&lt;T&gt;,
        /// whatever T is.
        /// </summary>
        public static Action<StyleParseException> DoOnExceptionInGetValue { protected get; set; }
    }

    public abstract class ParseBase<T> : ParseBase
    {
        private readonly object _json;

        /// <summary>
        /// Receives the evaluated value, which need not be a string.
        /// </summary>
        protected abstract T FromString(object @object);

        public bool ThrowExceptions { get; set; } = true;

        public T GetValue(ParsingTileParameters parameters)
        {
            try
            {
                var result = BasicOperations.ParseAsTreeToFunc(_json, FromString, parameters);
                return result;
            }
            catch (Exception e)
            {
                if (DoOnExceptionInGetValue != null)
                {
                    // The JSON is serialized only when a callback is set, so the report carries
                    // the raw expression.
                    string json = JsonConvert.SerializeObject(_json);
                    DoOnExceptionInGetValue.Invoke(new StyleParseException(e, json));
                }
                if (ThrowExceptions)
                    throw;
                TraceHelper.Assert("Parsing problem", true);
                return default;
            }
        }

        protected ParseBase(object json)
        {
            _json = json;
        }

        /// <summary>
        /// Builds a list with the zoom first, then key/value pairs for the non-null properties in
        /// dictionary order. Zoom 12 with {class:"road", name:null} gives ["12","class","road"].
        /// </summary>
        private static List<string> CalcKey(ParsingTileParameters parameters)
        {
            List<string> key = new List<string>();
            key.Add(parameters.ZoomLevel.ToString());
            if (parameters.TileParameters != null)
            {
                foreach (var entry in parameters.TileParameters)
                {
                    if (entry.Value != null)
                    {
                        key.Add(entry.Key);
                        key.Add(entry.Value.ToString());
                    }
                }
            }

            return key;
        }
    }
}
