/*
 * Reads, sets and removes values inside a Json.NET JObject addressed by a path. A path element is
 * either a property name string or a (string, string) tuple. The tuple picks the first array
 * element whose named property has the given string value. SetOrDeleteIfIsNullValue is the public
 * entry: null removes the addressed token, and any other value is converted and written, creating
 * missing parent objects first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using static Newtonsoft.Json.JsonConvert;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Editing
{
    public static class NewtonsoftJSON
    {
        #region Messy, non testet code

        public static JObject ParseNewtonsoft(this string json)
        {
            return JObject.Parse(json);
        }

        public static string SaveAsStringNewtonsoft(this object data)
        {
            return JsonConvert.SerializeObject(data, Formatting.Indented);
        }


        #region Json operations

        /// <summary>
        /// Walks the path step by step; for the path {"layers", ("id", "water"), "paint"} it takes
        /// root["layers"], then the element whose id is "water", then its "paint" property.
        /// </summary>
        public static JToken GetValue(this JObject root, object[] path, bool createIfMissing = false)
        {
            JToken current = root;
            foreach (object arg in path)
            {
                // A missing token at any step ends the walk with null.
                if (current == null)
                    return null;
                switch (arg)
                {
                    // The guarded case must come before the plain string case; with
                    // createIfMissing a missing property gets a new empty JObject, while tuple
                    // steps never create anything.
                    case string propertyName when createIfMissing:
                        JToken parentToken = current;
                        current = current[propertyName];
                        if (current == null)
                        {
                            current = new JObject();
                            parentToken[propertyName] = current;
                            continue;
                        }
                        continue;
                    case string propertyName:
                        current = current[propertyName];
                        continue;
                    case ValueTuple<string, string> tuple:
                        // An element without the tuple's property gives a null token, so ToString
                        // throws for it.
                        current = current.FirstOrDefault(x => x[tuple.Item1].ToString() == tuple.Item2);
                        continue;
                    default:
                        throw new NotSupportedException();
                }
            }
            return current;
        }


        /// <summary>
        /// The parent is resolved with creation turned on, and the last path element names the slot
        /// to write.
        /// </summary>
        private static void SetValue(this JObject root, object newValue, object[] path)
        {
            object[] parentPath = path.Take(path.Length - 1).ToArray();
            var parentToken = GetValue(root, parentPath,true);
            object key = path.Last();
            if (key is ValueTuple<string, string> tuple)
            {
                // Finds the position of the first element matching the tuple; with no match the
                // new value is appended to the parent, which must then be a JArray.
                int? index = parentToken.Select((value, i) => new { value, i }).Where(pair => pair.value[tuple.Item1].ToString() == tuple.Item2).Select(pair => (int?)pair.i).FirstOrDefault();
                if (index == null)
                {
                    ((JArray)parentToken).Add(JToken.FromObject(newValue));
                    return;
                }
                key = index.Value;
            }
            // Replaces the element at the found index or the named property; an existing value is
            // overwritten.
            parentToken[key] = JToken.FromObject(newValue);
        }

        private static void RemoveIfExits(this JObject root, params object[] path)
        {
            // Resolved without creation, so a missing path changes nothing.
            var jtoken = root.GetValue(path);
            // Parent of a property value is its JProperty, so the whole name/value pair is
            // removed, not just the value. An array element is removed on its own.
            if (jtoken?.Parent is JArray)
                jtoken.Remove();
            else
                jtoken?.Parent.Remove();
        }

        public static void SetOrDeleteIfIsNullValue(this JObject root, object newValue, object[] path)
        {
            if (newValue == null)
                root.RemoveIfExits(path);
            else
                root.SetValue(newValue, path);
        }
        #endregion

        #endregion
    }
}
