/*
 * Turns separator-delimited key=value strings into lookup tables and writes them back. One family
 * works on Hashtables with one value per key, where "[null]" marks a null table and "null" a null
 * value, and decoding touches values only. The other builds an ArgumentDictionary that keeps every
 * value of a repeated key and percent-encodes keys and values through Uri escaping, so
 * ParseToDictionary and the dictionary ToString overloads round-trip when encode and decode agree.
 * The remaining extensions read and write the List<string> values of such dictionaries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace BriveVik.Common.Strings
{
    public static class ArgumentParser
    {
        /// <summary>
        /// A bare char argument binds to the params char[] overload, giving case-sensitive keys, no
        /// decoding and ';' as separator.
        /// </summary>
        public static Hashtable Parse( string s )
        {
            var drop = Parse( s, ';' );
            return drop;
        }

        public static Hashtable Parse( string s, bool invariantKeys = false, bool urlDecode = false )
        {
            var drop = Parse( s, invariantKeys, urlDecode, ';' );
            return drop;
        }

        public static Hashtable Parse( string s, params char[] separator )
        {
            var drop = Parse( s, false, false, separator );
            return drop;
        }

        /// <summary>
        /// Example: "a=1;b=null;a=2;c;d=x=y" gives a to "1", b to null and c to "". The second a is
        /// ignored because the first key wins, and d is skipped because its part holds two '='
        /// signs.
        /// </summary>
        public static Hashtable Parse( string s, bool invariantKeys, bool urlDecode = false, params char[] separator )
        {
            if ( s == NullHashtableString )
                return null;
            if ( s == null )
                return null;
            // Empty parts from doubled or trailing separators split to a single empty string and
            // are skipped below; "=x" still adds the empty key with value "x".
            string[] arr = s.Split( separator );
            var hashtable = new Hashtable( invariantKeys ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal );
            for ( int i = 0; i < arr.Length; i++ )
            {
                string k = arr[i];
                string[] ka = k.Split( '=' );
                if ( ka.Length == 0 )
                    continue;
                if ( ka.Length > 2 )
                    continue;
                if ( ka.Length == 1 )
                    if ( string.IsNullOrEmpty( ka[0] ) )
                        continue;
                string skey = ka[0];
                if ( hashtable.ContainsKey( skey ) )
                    continue;
                if ( ka.Length == 1 )
                    hashtable.Add( skey, string.Empty );
                else
                {
                    // Only the value is decoded, and only after the "null" check, so an encoded
                    // value that decodes to "null" stays the string "null".
                    string svalue = ka[1] == NullValueString ? null : ka[1];
                    if ( urlDecode )
                        svalue = UrlDecode( svalue );
                    hashtable.Add( skey, svalue );
                }
            }
            return hashtable;
        }

        /// <summary>
        /// Both markers are shared mutable statics; changing them affects parsing and writing
        /// alike, and a stored value that is literally "null" reads back as null.
        /// </summary>
        public static string NullHashtableString = "[null]";
        public static string NullValueString = "null";

        /// <summary>
        /// Pairs come out in the Hashtable's own enumeration order. With startemittrenner every
        /// pair, including the first, is preceded by trenner; otherwise trenner goes only between
        /// pairs.
        /// </summary>
        public static string ToString( Hashtable ht, string trenner, bool startemittrenner, bool urlEncode = true )
        {
            if ( ht == null )
                return NullHashtableString;
            Func<string, string> process = ( _s ) => ( urlEncode && _s != null ) ? UrlEncode( _s ) : _s;

            var result = new StringBuilder();
            foreach ( object key in ht.Keys )
            {
                if ( result.Length > 0 | startemittrenner )
                    result.Append( trenner );
                result.Append( process( key.ToString() ) );
                result.Append( "=" );
                // A null value passes through process unchanged and is written as the "null"
                // marker, unencoded, so Parse maps it back to null.
                object v = process( ht[key]?.ToString() );
                if ( v == null )
                {
                    result.Append( NullValueString );
                }
                else
                {
                    result.Append( v );
                }
            }
            // TrimStart strips only whitespace: a leading " " separator disappears, but a leading
            // ";" stays, so trenner ";" with startemittrenner yields ";a=1".
            return result.ToString().TrimStart();
        }

        /// <summary>
        /// Writes ';'-separated pairs with no leading separator and no encoding, the shape the
        /// default Parse reads.
        /// </summary>
        public static string StringRepresentation( Hashtable ht )
        {
            return StringRepresentation( ht, ";", false );
        }

        public static string StringRepresentation( Hashtable ht, string trenner, bool startemittrenner, bool urlEncode = false )
        {
            return ToString( ht, trenner, startemittrenner, urlEncode );
        }

        public static string StringRepresentation( Hashtable ht, bool urlEncode )
        {
            return StringRepresentation( ht, ";", false, urlEncode );
        }

        #region ProjectSpecific

        /// <summary>
        /// Versuchi Key mit TryGetValue, case InSensitive, zu holen
        /// </summary>
        public static bool TryGetArgument( this string arguments, string key, out string value )
        {
            // Forwards with case-insensitive keys, no decoding and ';' as separator; the whole
            // string is parsed anew on every call.
            var drop = TryGetArgument( arguments, key, true, false, ';', out value );
            return drop;
        }

        /// <summary>
        /// Versuchi Key mit TryGetValue, case InSensitive, zu holen
        /// </summary>
        public static bool TryGetArgument( this string arguments, string key, bool invariantKeys, bool urlDecode, char separator, out string value )
        {
            // A null key yields false before any parsing.
            if ( key == null )
            {
                value = string.Empty;
                return false;
            }

            // The lookup uses the key as given; the table's own comparer decides whether case
            // matters.
            // A null or "[null]" argument string gives a null table, which finds nothing.
            var ht = Parse( arguments, invariantKeys, urlDecode, separator );
            object drop;
            if ( ht != null && ht.TryGetValue( key, out drop ) )
            {
                // On a hit, a value stored as null comes back as null; on a miss, value is
                // string.Empty rather than null, so callers must check the return value.
                value = drop?.ToString();
                return true;
            }
            value = string.Empty;
            return false;
        }

        /// <param name="separator">Zeichen um Schlüssel/Wert Paare zu trennen.</param>
        /// <param name="decode">if true, Dekodieren der Schlüssel/Wert-Paare und Schlüssel.</param>
        public static ArgumentDictionary ParseToDictionary( string s, bool ignoreEmptyValues = true, bool keysIgnoreCase = true, char separator = ';', bool decode = true )
        {
            // Null or empty input gives an empty dictionary with the caller's options.
            if ( string.IsNullOrEmpty( s ) )
                return new ArgumentDictionary( ignoreEmptyValues, keysIgnoreCase, separator );

            // RemoveEmptyEntries drops empty parts, so ";;a=1;" yields only a.
            var parts = s.Split( new[] { separator }, StringSplitOptions.RemoveEmptyEntries );
            var dict = new ArgumentDictionary( ignoreEmptyValues, keysIgnoreCase, separator );
            for ( int i = 0; i < parts.Length; i++ )
            {
                string k = parts[i];
                // Only the first '=' splits, so unlike Parse, "a=b=c" keeps key a with value
                // "b=c".
                string[] ka = k.Split( new[] { '=' }, 2 );
                if ( ka.Length == 0 )
                    continue;
                if ( ka.Length > 2 )
                    continue;
                if ( ka.Length == 1 && string.IsNullOrWhiteSpace( ka[ 0 ] ) )
                    continue;
                // Keys are trimmed before decoding, so "%20a" decodes to " a" and keeps its space.
                string skey = decode ? UrlDecode( ka[0]?.Trim() ) : ka[ 0 ]?.Trim();
                string svalue = ka.Length > 1 ? ka[1]?.Trim() : null;
                // The emptiness check runs on the raw value. With ignoreEmptyValues both "a=" and
                // a bare "a" are dropped, but "a=%20" survives and decodes to a single space.
                bool ignore = ignoreEmptyValues && string.IsNullOrWhiteSpace( svalue );
                if ( ignore )
                    continue;
                List<string> list;
                // Repeated keys append in order: "a=1;a=2" gives a to [1, 2]. Whether "A" joins
                // that list depends on how ArgumentDictionary applies keysIgnoreCase.
                if ( !dict.TryGetValue( skey, out list ) )
                {
                    list = new List<string>();
                }
                // With empty values kept, a bare "a" leaves a with an empty list, and "a=" adds an
                // empty string to it.
                if ( svalue != null )
                {
                    list.Add( decode ? UrlDecode( svalue ) : svalue );
                }
                dict[skey] = list;
            }
            return dict;
        }

        /// <summary>
        /// A null or empty list is written as "key=" only when empty values are kept. Otherwise
        /// every value becomes its own key=value pair.
        /// </summary>
        public static ArgumentString ToString( Dictionary<string, List<string>> arguments, bool ignoreEmptyValues = true, char separator = ';', bool encode = true )
        {
            // A null dictionary gives null, not an empty ArgumentString.
            if ( arguments == null )
                return null;
            var resultSb = new StringBuilder();
            foreach ( var kvp in arguments )
            {
                // Example with empty values kept: a to null becomes "a="; with ignoreEmptyValues
                // the key vanishes from the output.
                if ( kvp.Value == null || kvp.Value.Count == 0 )
                {
                    if ( !ignoreEmptyValues )
                    {
                        if ( resultSb.Length > 0 )
                            resultSb.Append( separator );

                        string key = encode ? UrlEncode( kvp.Key?.Trim() ) : kvp.Key?.Trim();
                        resultSb.Append( key + '=' );
                    }
                    continue;
                }
                // Each value becomes its own pair, so a to [1, 2] becomes "a=1;a=2", the form
                // ParseToDictionary regroups.
                foreach ( var value in kvp.Value )
                {
                    bool ignore = ignoreEmptyValues && string.IsNullOrWhiteSpace( value );
                    if ( ignore )
                        continue;
                    if ( resultSb.Length > 0 )
                        resultSb.Append( separator );

                    string key = encode ? UrlEncode( kvp.Key?.Trim() ) : kvp.Key?.Trim();
                    // Values are trimmed before escaping. Uri escaping turns ';' into "%3B" and
                    // '=' into "%3D", so a value "x;y" cannot split the string. Without encode, a
                    // null value leaves just "a=".
                    string val = encode ? UrlEncode( value?.Trim() ) : value?.Trim();
                    resultSb.Append( key + '=' + val );
                }
            }
            return new ArgumentString( resultSb.ToString(), separator );
        }

        /// <summary>
        /// Single-value counterpart: a null or whitespace value is skipped when ignoreEmptyValues
        /// is set; otherwise a null value is written as "key=".
        /// </summary>
        public static ArgumentString ToString( Dictionary<string, string> arguments, bool ignoreEmptyValues = true, char separator = ';', bool encode = true )
        {
            if ( arguments == null )
                return null;
            var resultSb = new StringBuilder();
            foreach ( var kvp in arguments )
            {
                bool ignore = ignoreEmptyValues && string.IsNullOrWhiteSpace( kvp.Value );
                if ( ignore )
                    continue;
                if ( resultSb.Length > 0 )
                    resultSb.Append( separator );

                string key = encode ? UrlEncode( kvp.Key?.Trim() ) : kvp.Key?.Trim();
                string value = encode ? UrlEncode( kvp.Value?.Trim() ) : kvp.Value?.Trim();
                resultSb.Append( key + '=' + value );
            }
            return new ArgumentString( resultSb.ToString(), separator );
        }

        /// <summary>
        /// Null passes through; Uri unescaping decodes percent sequences but leaves '+' as a plus,
        /// not a space.
        /// </summary>
        internal static string UrlDecode( string input )
        {
            if ( input == null )
                return null;
            return Uri.UnescapeDataString( input );
        }

        /// <summary>
        /// Null passes through; characters outside the unreserved set, spaces included, become
        /// percent sequences, e.g. "a b" to "a%20b".
        /// </summary>
        internal static string UrlEncode( string input )
        {
            if ( input == null )
                return null;
            return Uri.EscapeDataString( input );
        }
        #endregion


        /// <summary>
        /// Runs lazily, so the null check happens on first enumeration. Keys with a null or empty
        /// list are skipped, and only the first value of each key is yielded.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, string>> GetFirstElements( this Dictionary<string, List<string>> values )
        {
            if ( values == null )
                yield break;
            foreach ( var kvp in values )
            {
                if ( kvp.Value == null )
                    continue;
                if ( kvp.Value.Count == 0 )
                    continue;
                yield return new KeyValuePair<string, string>( kvp.Key, kvp.Value.First() );
            }
        }

        /// <summary>
        /// Returns true whenever the key exists, even if its list is null or empty; value then
        /// stays null. With throwOnMultipleValues, Single throws for an empty list as well as for
        /// two or more values. The dictionary and key must be non-null for the lookup.
        /// </summary>
        public static bool TryGetFirstValue( this Dictionary<string, List<string>> values, string key, out string value, bool throwOnMultipleValues = false )
        {
            value = null;
            bool b;
            List<string> list;
            b = values.TryGetValue( key, out list );
            if ( b )
            {
                value = throwOnMultipleValues ? list?.Single() : list?.FirstOrDefault();
            }
            return b;
        }

        /// <summary>
        /// Cannot tell a missing key from a null, empty or null-valued list: all of them give null.
        /// </summary>
        public static string GetFirstValue( this Dictionary<string, List<string>> values, string key, bool throwOnMultipleValues = false )
        {
            string value = null;
            TryGetFirstValue( values, key, out value, throwOnMultipleValues );
            return value;
        }

        /// <summary>
        /// A present key returns the stored list itself, so changes to it alter the dictionary; a
        /// missing key returns a new list that is not stored.
        /// </summary>
        public static List<string> GetValues( this Dictionary<string, List<string>> values, string key )
        {
            List<string> list;
            if ( values.TryGetValue( key, out list ) )
                return list;
            return new List<string>();
        }

        /// <summary>
        /// An existing list is cleared and refilled in place, so callers holding that list see the
        /// single new value; a missing or null list is replaced by a new one.
        /// </summary>
        public static void Set( this Dictionary<string, List<string>> values, string key, string value )
        {
            List<string> list = null;
            if ( !values.TryGetValue( key, out list ) || list == null )
            {
                list = new List<string>();
                values[key] = list;
            }
            list.Clear();
            list.Add( value );
        }

        /// <summary>
        /// Stores the given list reference as is, null included.
        /// </summary>
        public static void Set( this Dictionary<string, List<string>> arguments, string key, List<string> values )
        {
            arguments[key] = values;
        }

        public static void Set( this Dictionary<string, List<string>> values, string key, IConvertible value )
        {
            // Formats with the invariant culture, so 1.5 is stored as "1.5" whatever the current
            // culture; null stores a null element.
            Set( values, key, value != null ? value.ToString( CultureInfo.InvariantCulture ) : null );
        }

        /// <summary>
        /// Appends to the key's list and creates the list when it is missing or null; duplicate
        /// values are kept.
        /// </summary>
        public static void Add( this Dictionary<string, List<string>> values, string key, string value )
        {
            List<string> list = null;
            if ( !values.TryGetValue( key, out list ) || list == null )
            {
                list = new List<string>();
                values[key] = list;
            }
            list.Add( value );
        }
    }
}
