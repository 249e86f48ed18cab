using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace CYRINO.OgcApi.Models
{
    /// <summary>
    /// A text in several languages, keyed by language ("de", "en", "de-DE", or "" for the neutral
    /// text). Entries keep their insertion order; Set on an existing key replaces its text in place.
    /// ToString gives the text for the current UI culture, else the "" entry, else the first one.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(Serialization.LocalizableStringNewtonsoftJsonConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(Serialization.LocalizableStringSystemTextJsonConverter))]
    public class LocalizableString : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly List<KeyValuePair<string, string>> _values = new List<KeyValuePair<string, string>>();

        public LocalizableString()
        { }

        public LocalizableString(string text)
        {
            Set("", text);
        }

        public void Set(string key, string value)
        {
            key = key ?? "";
            int index = IndexOf(key);
            if (index >= 0)
                _values[index] = new KeyValuePair<string, string>(_values[index].Key, value);
            else
                _values.Add(new KeyValuePair<string, string>(key, value));
        }

        private int IndexOf(string key)
        {
            for (int i = 0; i < _values.Count; i++)
            {
                if (string.Equals(_values[i].Key, key, System.StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        public override string ToString()
        {
            if (_values.Count == 0)
                return string.Empty;

            CultureInfo culture = CultureInfo.CurrentUICulture;
            int index = IndexOf(culture.Name);
            if (index < 0)
                index = IndexOf(culture.TwoLetterISOLanguageName);
            if (index < 0)
                index = IndexOf("");
            if (index < 0)
                index = 0;
            return _values[index].Value;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return _values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public static implicit operator string(LocalizableString value)
        {
            return value?.ToString();
        }

        public static implicit operator LocalizableString(string value)
        {
            return value == null ? null : new LocalizableString(value);
        }
    }
}
