/*
 * Chooses which columns of a table hold street, house number, postal code, town and country for
 * address geocoding. It scores each column by its type and by regex fragments matched against the
 * lowercased display name; for country it can instead sample row values against a server-supplied
 * name list. Init writes the chosen column names into an AdressGeocodeSettings, plus a default
 * country from the registry or the current culture. The async members ask a geocoder client for
 * the country at a map coordinate, caching answers per rounded coordinate, and for the full
 * supported-country list, which GetCountryColumn uses only once FillSupportedCountryNames has
 * stored it. Rate turns the chosen columns into a 0 to 100 quality figure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using BriveVik.Common.Strings;
using BriveVik.Data.Common;
using BriveVik.GeocoderService.Clients.Geocoder;
using BriveVik.GeocoderService.Models.Geocoder;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Services.Geocoding.AdressGeocoding;
using BriveVik.WindowlessComponents.Special.Predefined;
using Math = System.Math;

namespace BriveVik.Easymap.App.CalculatedData.GeocodeExpression.EditHelper {
	public static class GeocodeSettingsHelper {

		/// <summary>
		/// An empty column list asserts and returns, leaving settings unchanged; a null table makes
		/// the country column be chosen by caption instead of by sampled values.
		/// </summary>
		public static void Init(AdressGeocodeSettings settings, IBindingList table, IEnumerable<PropertyDescriptor> columns) {
			if (settings == null) {
				throw new ArgumentNullException("settings");
			}
			if (columns == null) {
				throw new ArgumentNullException("columns");
			}
			if (columns.IsEmpty()) {
				TraceHelper.Assert(false);
				return;
			}
			settings.StreetCol = GetStreetColumn(columns);
			settings.HNrCol = GetHNrColumn(columns, true);
			settings.PlzCol = GetPLZColumn(columns);
			settings.OrtCol = GetOrtColumn(columns);
			settings.CountryCol = GetCountryColumn(table, columns);
			settings.DefaultCountry = DefaultCountry;
		}

		public static void Init(AdressGeocodeSettings settings, IEnumerable<PropertyDescriptor> columns) {
			Init(settings, null, columns);
		}

		/// <summary>
		/// Falls back in order: the registry value, then the display name of the current culture's
		/// region, then the first standard value of CountryConverter. Any other exception yields an
		/// empty string. The setter writes the same key, so a stored value wins on the next read.
		/// </summary>
		static string DefaultCountry {
			get {
				try {
					string res = Registry.Default.ReadValue("Settings\\Geocode", "AddressCountry", null);
					if (res!=null) {
						return res;
					}
					// Reached only when the registry held no value.
					if (res==null) {
						try {
							// If RegionInfo cannot be built for this culture, the error is
							// reported and res stays null, so the converter fallback runs.
							var ri =  new System.Globalization.RegionInfo(System.Globalization.CultureInfo.CurrentCulture.LCID);
							res=ri.DisplayName;
						} catch (Exception ex) {
							TraceHelper.TraceAndReportError(ex, true, true);
						}
					}
					if (res==null) {
						res =new CountryConverter().GetStandardValues().Cast<string>().FirstOrDefault();
					}
					return res;
				} catch (Exception ex) {
					TraceHelper.TraceAndReportError(ex, true, true);
					return string.Empty;
				}
			}
			set {Registry.Default.WriteValue("Settings\\Geocode", "AddressCountry", value);}
		}

		/// <summary>
		/// Maps a "lat_lon" key formatted to four decimals to the country found there; null values
		/// are stored too, so a failed or cancelled lookup is not retried for that key.
		/// </summary>
		static Lazy<Dictionary<string, string>> _countryForCoordinate=new Lazy<Dictionary<string, string>>(()=>new Dictionary<string, string>());

		/// <summary>
		/// Makes only the first server error get traced; later ones are swallowed silently.
		/// </summary>
		static bool reportedServerCountryAtException= false;

		public static async Task<string> GetDefaultCountryAsync(IGeoCoordinate coordinate)  {
			if (coordinate==null) {
				return null;
			}

			var c=coordinate.ToPoint(Projection.SpatialReference.LatLonWGS84);
			// Example: latitude 52.520008 and longitude 13.404954 give the key "52.5200_13.4050".
			var key=string.Format("{0:0.0000}_{1:0.0000}", c.Y, c.X);
			string res;
			if (_countryForCoordinate.Value.TryGetValue(key, out res)) {
				return res;
			}

			// The static user agent name is set before the client is created so the request
			// carries it.
			GeocoderClient.UserAgentProductName="<geocoder-product-id>";
			var client = GeocoderClient.Create();
			string for_user_according_to_licence = EMApplication.Current.License?.LicenseInfo?.ID ?? "<geocoder-default-license-id>";
			var languageIsoCode = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			var providername = GlobalSettings.Current.GeocoderProvider;
			string country = null;
			try {
				// The request uses coordinates rounded to three decimals, coarser than the cache
				// key; the first supported country is taken, or null if the list is empty.
				var r= await client.GetSupportedCountriesAtAsync(for_user_according_to_licence, Math.Round(c.Y, 3), Math.Round(c.X, 3), languageIsoCode, providername);
				country=r.SupportedCountries.FirstOrDefault();
			} catch (OperationCanceledException) {
			} catch (Exception ex) {
				if (!reportedServerCountryAtException) {
					TraceHelper.TraceError(ex);
				}

				reportedServerCountryAtException=true;
			}

			// Overwrites instead of adding when another call stored the key while this one was
			// awaiting the server.
			if (!_countryForCoordinate.Value.ContainsKey(key)) {
				_countryForCoordinate.Value.Add(key, country);
			} else {
				_countryForCoordinate.Value[key]=country;
			}

			return country;
		}

		/// <summary>
		/// Without forceUpdate a null result leaves the existing DefaultCountry in place; with it,
		/// null clears the value.
		/// </summary>
		public static async Task InitDefaultCountryAsync(AdressGeocodeSettings settings, IGeoCoordinate coordinate, bool forceUpdate)  {
			if (settings==null || coordinate==null) {
				return;
			}
			var result=await GetDefaultCountryAsync(coordinate);
			if (forceUpdate || result!=null) {
				settings.DefaultCountry=result;
			}
		}
		/// <summary>
		/// Uses the centre of the viewport bounds in the area's projection; null when the area or
		/// its projection settings are missing, which makes the callers do nothing or return null.
		/// </summary>
		static IGeoCoordinate GetCoordinate(GeographicArea karte) {
			if (karte?.ProjectionSettings == null) {
				return null;
			}
			var result= new GeoCoordinate(karte.Viewport.Bounds.GetCenter(), karte.ProjectionSettings);
			return result;
		}

		public static async Task InitDefaultCountryAsync(AdressGeocodeSettings settings, GeographicArea karte, bool forceUpdate) {
			await InitDefaultCountryAsync(settings, GetCoordinate(karte), forceUpdate);
		}

		public static async Task<string> GetDefaultCountryAsync(GeographicArea karte)  {
			var result=await GetDefaultCountryAsync(GetCoordinate(karte));
			return result;
		}

		/// <summary>
		/// The matching preference adds 100 to a column's score when its type is numeric or
		/// non-numeric as asked.
		/// </summary>
		enum NumericPreference {
			NoMatter,
			PreferNumeric,
			PreferNonNumeric
		}
		/// <summary>
		/// Each part is a regex matched anywhere in the lowercased display name unless anchored, so
		/// "post" also matches "postleitzahl" and "^str.?$" matches "str" or "str.".
		/// </summary>
		static string StreetCaptionParts="straße;strasse;street;adresse;address;^str.?$";
		static string HNrCaptionParts="hausnummer;house number;^hnr?.?$";
		static string PLZCaptionParts="plz;post;zip";
		static string OrtCaptionParts="ort;stadt;city;town";
		static string CountryCaptionParts="land;staat;country";
		static string CountryCaptionBadParts="bundes";
		/// <summary>
		/// 100 for the type preference plus 150 for a caption match.
		/// </summary>
		const int MaxPossibleScore=250;
		/// <summary>
		/// Columns that are neither numeric nor string score 0. A bad part resets only the caption
		/// bonus: "Bundesland" as a string matches "land" and then "bundes", ending at 100, below
		/// the 200 that country selection needs.
		/// </summary>
		static int GetScore(PropertyDescriptor col, NumericPreference numericPreference, IEnumerable<string> preferredCaptionParts, IEnumerable<string> badCaptionParts) {
			int score=0;
			bool isNumeric=col.PropertyType.IsNumeric();
			if (!isNumeric && col.PropertyType!=typeof(string)) {
				return 0;
			}
			if (numericPreference==NumericPreference.PreferNumeric & isNumeric) {
				score=100;
			}
			if (numericPreference==NumericPreference.PreferNonNumeric && !isNumeric) {
				score=100;
			}

			var name=col.DisplayName?.ToLower();
			if (name!=null) {
				int cScore=0;
				if (preferredCaptionParts!=null) {
					foreach (string item in preferredCaptionParts) {
						Regex regex= new Regex(item);
						if (regex.IsMatch(name)) {
							cScore=150;
						}
					}
				}
				if (badCaptionParts!=null) {
					foreach (string item in badCaptionParts) {
						Regex regex= new Regex(item);
						if (regex.IsMatch(name)) {
							cScore=0;
						}
					}
				}
				score+=cScore;
			}
			return score;
		}

		private static float GetNormalizedScoreForColumn(PropertyDescriptor column, NumericPreference numericPreference, string preferredCaptionPartsSemikolonSeparated, string badCaptionPartsSemikolonSeparated) {
			if (column==null) {
				return 0;
			}
			TraceHelper.Assert(preferredCaptionPartsSemikolonSeparated==null || preferredCaptionPartsSemikolonSeparated.ToLower()==preferredCaptionPartsSemikolonSeparated, "preferredCaptionPartsSemikolonSeparated sollte nur Kleinbuchstaben enthalten.");
			string[] preferredCaptionParts=preferredCaptionPartsSemikolonSeparated?.Split(';');
			string[] badCaptionParts=badCaptionPartsSemikolonSeparated?.Split(';');

			var res= GetScore(column, numericPreference, preferredCaptionParts, badCaptionParts)/(float)MaxPossibleScore;
			return res;
		}

		/// <summary>
		/// maxScore starts one below minScore, so a winner needs at least minScore; the strict
		/// comparison keeps the first column on ties. With minScore 200, a numeric "Hausnummer"
		/// column scores only 150 under PreferNonNumeric and is rejected.
		/// </summary>
		private static string GetHighScoreColumn(IEnumerable<PropertyDescriptor> columns, NumericPreference numericPreference, string preferredCaptionPartsSemikolonSeparated, string badCaptionPartsSemikolonSeparated, int minScore=0) {
			TraceHelper.Assert(preferredCaptionPartsSemikolonSeparated==null || preferredCaptionPartsSemikolonSeparated.ToLower()==preferredCaptionPartsSemikolonSeparated, "preferredCaptionPartsSemikolonSeparated sollte nur Kleinbuchstaben enthalten.");
			string[] preferredCaptionParts=preferredCaptionPartsSemikolonSeparated?.Split(';');
			string[] badCaptionParts=badCaptionPartsSemikolonSeparated?.Split(';');

			string result=null;
			int maxScore= minScore-1;
			foreach (var col in columns) {
				int score=GetScore(col, numericPreference, preferredCaptionParts, badCaptionParts );
				if (score>maxScore) {
					result=col.Name;
					maxScore=score;
				}
			}
			return result;
		}
		/// <summary>
		/// Samples every n-th row, where n is Count/20 but at least 1, giving about 20 samples.
		/// With 100 rows, rows 0, 5, …, 95 are checked. The result is 250 times the matching
		/// fraction in integer math: 15 of 20 gives 187, and 16 of 20 gives 200.
		/// </summary>
		private static int GetScore(IBindingList table, PropertyDescriptor col, IEnumerable<string> allowedValues) {
			int goodScore=0, badScore=0;
			int skippingDenominator=Math.Max(1, table.Count/20);
			// Two allowed names that are equal ignoring case would make ToDictionary throw.
			var anValuesSet=allowedValues.ToDictionary(_v => _v, _v => _v,  CaseInsensitiveEqualityComparer.Instance);
			int i=0;
			foreach (var item in table) {
				if (i++ % skippingDenominator!=0) {
					continue;
				}
				var valueObj=col.GetValue(item);
				string value = valueObj?.ToString();
				if (value!=null && anValuesSet.ContainsKey(value)) {
					goodScore++;
				} else {
					badScore++;
				}
			}
			var totalScore = goodScore+badScore;
			if (totalScore==0) {
				return 0;
			}
			var normalizedScore=MaxPossibleScore*goodScore/totalScore;
			return normalizedScore;
		}
		private static string GetHighScoreColumn(IBindingList table, IEnumerable<PropertyDescriptor> columns, IEnumerable<string> allowedValues, int minScore=0) {
			// Returns null when WhereMax finds no column for the given minimum score.
			var best = columns.WhereMax(_col => GetScore(table, _col, allowedValues),minScore );
			if (best==null) {
				return null;
			}
			return best.Name;
		}

		private static string GetStreetColumn(IEnumerable<PropertyDescriptor> columns) {
			return GetHighScoreColumn(columns, NumericPreference.PreferNonNumeric, StreetCaptionParts, null, 200);
		}
		private static string GetHNrColumn(IEnumerable<PropertyDescriptor> columns, bool onlyIfGoodQuality) {
			return GetHighScoreColumn(columns, NumericPreference.PreferNonNumeric, HNrCaptionParts, null, onlyIfGoodQuality ? 200 : 0);
		}
		private static string GetPLZColumn(IEnumerable<PropertyDescriptor> columns) {
			// The threshold of 100 lets a numeric column with no matching caption still be chosen
			// as the postal code.
			return GetHighScoreColumn(columns, NumericPreference.PreferNumeric,  PLZCaptionParts, null, 100);
		}
		private static string GetOrtColumn(IEnumerable<PropertyDescriptor> columns) {
			return GetHighScoreColumn(columns, NumericPreference.PreferNonNumeric, OrtCaptionParts, null, 200);
		}

		static bool reportedSupportedCountryNamesServerException= false;
		public static IEnumerable<string> SupportedCountryNames { get; private set; }
		/// <summary>
		/// Returns false without contacting the server once the list is loaded; otherwise returns
		/// true even after a failed or cancelled request, leaving the list null so the next call
		/// tries again.
		/// </summary>
		public static async Task<bool> FillSupportedCountryNames() {
			if (SupportedCountryNames != null) {
				return false;
			}
			GeocoderClient.UserAgentProductName="<geocoder-product-id>";
			var client = GeocoderClient.Create();
			string for_user_according_to_licence = EMApplication.Current.License?.LicenseInfo?.ID ?? "<geocoder-default-license-id>";
			var languageIsoCode =System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			var providername =GlobalSettings.Current.GeocoderProvider;
			try {
				var response = await client.GetAllSupportedCountriesAsync (for_user_according_to_licence, providername);
				if (response!=null) {
					SupportedCountryNames=response.SupportedCountries;
				}
			} catch (OperationCanceledException) {
			} catch (Exception ex) {
				if (!reportedSupportedCountryNamesServerException) {
					TraceHelper.TraceError(ex);
				}
				reportedSupportedCountryNamesServerException=true;
			}
			return true;
		}
		private static string GetCountryColumn(IEnumerable<PropertyDescriptor> columns) {
			return GetHighScoreColumn(columns, NumericPreference.PreferNonNumeric, CountryCaptionParts, CountryCaptionBadParts, 200);
		}

		/// <summary>
		/// Value sampling needs both the loaded country list and a table; otherwise only captions
		/// decide.
		/// </summary>
		public static string GetCountryColumn(IBindingList table, IEnumerable<PropertyDescriptor> columns) {
			if (SupportedCountryNames!= null && table!=null) {
				return GetHighScoreColumn(table, columns, SupportedCountryNames,200 );
			}
			return GetCountryColumn(columns);
		}

		/// <summary>
		/// Reads the geocode column for every row in order and discards each value.
		/// </summary>
		public static void PerformGeocoding(IDataSource ds, PropertyDescriptor geocodeColumn) {
			var rel=(IBindingList)ds;
			for (int i = 0; i < rel.Count; i++) {
				var row=rel[i];
				var result=geocodeColumn.GetValue(row);
			}
		}

		/// <summary>
		/// Each factor is a caption score from 0 to 1. Street is multiplied by house number only
		/// when a house number column is set, and town takes the better of postal code and town
		/// name. Example: a numeric "Hausnummer" column gives 0.6, so with every other factor at 1
		/// the result is 60.
		/// </summary>
		public static int Rate(IDataSource ds, AdressGeocodeSettings settings) {
			if (ds==null) {
				throw new ArgumentNullException("ds");
			}
			if (settings==null) {
				throw new ArgumentNullException("settings");
			}
			float streetQuality=GetNormalizedScoreForColumn(ds.Columns[settings.StreetCol], NumericPreference.PreferNonNumeric, StreetCaptionParts, null);
			float hnrquality=GetNormalizedScoreForColumn(ds.Columns[settings.HNrCol], NumericPreference.PreferNonNumeric, HNrCaptionParts, null);
			if (!string.IsNullOrEmpty(settings.HNrCol)) {
				streetQuality*=hnrquality;
			}
			float plzQuality=GetNormalizedScoreForColumn(ds.Columns[settings.PlzCol], NumericPreference.PreferNumeric, PLZCaptionParts, null);
			float ortQuality=GetNormalizedScoreForColumn(ds.Columns[settings.OrtCol], NumericPreference.PreferNonNumeric, OrtCaptionParts, null);
			float townQuality=Math.Max(plzQuality, ortQuality);
			float countryQuality = 0;
			if (!string.IsNullOrWhiteSpace(settings.DefaultCountry)) {
				//there is a default country, no other country info necessary
				countryQuality=1;
			} else {
				// The country column is judged by its caption here even when it was chosen by
				// sampled values.
				countryQuality=GetNormalizedScoreForColumn(ds.Columns[settings.CountryCol], NumericPreference.PreferNonNumeric, CountryCaptionParts, CountryCaptionBadParts);				
			}

			var score=(int)Math.Round(streetQuality*townQuality*countryQuality*100);
			return score;
		}

	}
}
