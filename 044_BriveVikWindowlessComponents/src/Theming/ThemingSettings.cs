/*
 * A string-keyed bag of theme values that checks each stored value against the type its key
 * expects. Reading a missing key returns null instead of throwing. Setting or adding a value runs
 * the type check first, and Add also throws on a duplicate key. A null key throws in the indexer
 * and in Add.
 */
using System;
using System.Collections.Generic;



using lt = BriveVik.Drawing;

namespace BriveVik.WindowlessComponents.Theming {
	/// <summary>
	/// Settings that are set prior to applying the appearance.
	/// </summary>
	public class ThemingSettings {
		public Object this[ String key ] {
			get {
				if ( key == null ) {
					throw new ArgumentNullException( "key" );
				}
				Object value= null;
				_content.TryGetValue( key, out value );
				return value;
			}
			set {
				if (key == null) {
					throw new ArgumentNullException("key");
				}
				// Null values pass the check and are stored, and reading them back gives null, the
				// same as for a missing key.
				CheckValidType( key, value );
				_content[key]= value;
			}
		}

		private static void CheckValidType(string key, object value) {
			Type valueType= ThemingPartKeysExtensions.GetExpectedValueType(key);
			// An unknown key only raises an assertion and is then stored with no type check.
			BriveVik.Common.Logging.TraceHelper.Assert( valueType != null, "Unbekannter Themingaspekt, vermutlich problematisch.", false );
			if (valueType != null) { 
				if ( value != null ) {
					// IsAssignableFrom accepts subclasses of the expected type; a boxed double for
					// a float key is rejected and throws.
					if ( !valueType.IsAssignableFrom(value.GetType()) ) {
						throw new ArgumentException( "Ungültiger Wert für Theming-Eintrag \"" + key + "\": Erwartet wird " + valueType.Name + ", übergeben wurde " + value.GetType().Name );
					}
				}
			}
		}

		public ICollection<String> Keys => _content.Keys;

		public void Add( String key, Object value ) {
			if ( key == null ) {
				throw new ArgumentNullException( "key" );
			}
			CheckValidType( key, value );
			_content.Add( key, value );
		}

		public Boolean ContainsKey( String key ) {
			return _content.ContainsKey( key );
		}

		public Boolean Remove( String key ) {
			return _content.Remove( key );
		}

		public void Clear() {
			_content.Clear();
		}

		private Dictionary<String, Object> _content= new Dictionary<String, Object>();

	}

	


}
