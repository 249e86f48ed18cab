/*
 * Evaluates a property into an array of enum values. It accepts a string array, a single string,
 * or an array that is already of type T.
 */
using System;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON
{
    public sealed class ParseEnumArray<T> : ParseBase<T[]>
        where T : struct
    {
        public ParseEnumArray(object json) : base(json)
        {
        }

        /// <summary>
        /// A string array has each entry lowercased and converted with EnumFromString, and any
        /// failure throws, naming the original text. A single string goes through Enum.TryParse,
        /// ignoring case, and falls through to the final throw if it fails. Null is reported as
        /// "null".
        /// </summary>
        protected override T[] FromString(object @object)
        {
            if (@object is string[] strings)
            {
                var enums = new T[strings.Length];
                for (int i = 0; i < strings.Length; i++)
                {
                    string str = strings[i].ToLower();
                    if (BasicOperations.EnumFromString<T>(str, out var value))
                    {
                        enums[i] = value;
                    }
                    else
                    {
                        throw new ArgumentException("Cannot parse enum value '" + strings[i] + "' to type " + typeof(T).Name);
                    }
                }

                return enums;
            }

            if (@object is string str2 && Enum.TryParse<T>(str2, ignoreCase: true, out var enumValue))
            {
                return new T[] { enumValue };
            }

            if (@object is T[] enumArray)
            {
                return enumArray;
            }

            throw new ArgumentException("Expected string array or " + typeof(T).Name + " array, but got " + (@object?.GetType().Name ?? "null"));
        }
    }
}
