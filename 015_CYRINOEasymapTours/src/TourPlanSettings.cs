/*
 * Holds the settings for one tour-planning run: source and output table and column names,
 * geocoders, route profile, mode, and many planning parameters held as scripting expressions with
 * default expressions. The class persists itself as XML through IXmlSerializable. ReadXml takes
 * scalar values from attributes, binds element names to the existing expression and list
 * instances, and then reads the elements. WriteXml emits the same names. GetRouteProfilesAsync
 * builds and caches a profile-name-to-caption map. Copy clones through serialization and then
 * carries over the data sources and key columns, which WriteXml does not write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.Logging;
using CYRINO.Easymap.Tours.Data;
using BriveVik.Data.Common.Scripting;
using System.Xml.Serialization;
using System.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Common.Xml;
using BriveVik.Common.Serialization;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.Doc;
using System.Windows.Forms;
using System.Threading.Tasks;
using CYRINO.XServer.Client;
using BriveVik.Common;

namespace CYRINO.Easymap.Tours {
	public class TourPlanSettings : IXmlSerializable {

		public string Caption { get; set; } = "Plan";
		public DateTime StartDate { get; set; } = DateTime.Today;
		/// <summary>
		/// The expression properties are get-only, so ReadXml fills these same instances through
		/// its custom handlers instead of replacing them. Each starts from a DefaultExpression
		/// string rather than a set Expression.
		/// </summary>
		public ScriptingExpression<int?> NumberOfWeeks { get; } = new ScriptingExpression<int?>() { PreferInterpretation = true, DefaultExpression = "1" };
		/// <summary>
		/// Each tolerance value is paired with a Use flag expression; both default to enabled with
		/// a tolerance of "0.80".
		/// </summary>
		public ScriptingExpression<bool?> UseWeeklyImbalanceTolerance { get; } = new ScriptingExpression<bool?>() { PreferInterpretation = true, DefaultExpression = "true"};
		public ScriptingExpression<double?> WeeklyImbalanceTolerance { get; } = new ScriptingExpression<double?>() { PreferInterpretation = true, DefaultExpression = "0.80" };
		public ScriptingExpression<bool?> UseDailyImbalanceTolerance { get; } = new ScriptingExpression<bool?>() { PreferInterpretation = true, DefaultExpression = "true" };
		public ScriptingExpression<double?> DailyImbalanceTolerance { get; } = new ScriptingExpression<double?>() { PreferInterpretation = true, DefaultExpression = "0.80" };

		public StrongTypedSerializableList<TourPlanEmployeeWorkDay> EmployeeWorkDays { get; } = new StrongTypedSerializableList<TourPlanEmployeeWorkDay>();
		/// <summary>
		/// The default expression here is overwritten by SetMode, which picks "144000" or "180000"
		/// depending on the mode.
		/// </summary>
		public ScriptingExpression<double?> WeeklyWorkload { get; } = new ScriptingExpression<double?>() { PreferInterpretation = true, DefaultExpression = "144000" };
		/// <summary>
		/// Unlike most parameters, these three set Expression directly along with a DefaultValue.
		/// The first two are written only when Debug is true, so a file saved without Debug carries
		/// no element for them.
		/// </summary>
		public ScriptingExpression<bool?> DetermineShortestVisitSequencePerDay { get; } = new ScriptingExpression<bool?>() { PreferInterpretation = true, Expression = "true" , DefaultValue = true};
		public ScriptingExpression<bool?> ImproveDailyWorkloadBalance { get; } = new ScriptingExpression<bool?>() { PreferInterpretation = true, Expression = "true", DefaultValue = true };
		public ScriptingExpression<bool?> CompactVisitDistribution { get; } = new ScriptingExpression<bool?>() { PreferInterpretation = true, Expression = "false" , DefaultValue = true};
		public ScriptingExpression<int?> MaximumOvernightStaysPerWeek { get; } = new ScriptingExpression<int?>() { PreferInterpretation = true, DefaultExpression = "0" , DefaultValue = 0};
		public ScriptingExpression<double?> OvernightMinimumTravelTimeToEmployeeLocation { get; } = new ScriptingExpression<double?>() { PreferInterpretation = true, DefaultExpression = "0" };
		public ScriptingExpression<double?> OvernightMinimumTimeSavingPerOvernightStay { get; } = new ScriptingExpression<double?>() { PreferInterpretation = true, DefaultExpression = "1800" };
		public ScriptingExpression<double?> OvernightMaximumTravelTimeBetweenDays { get; } = new ScriptingExpression<double?>() { PreferInterpretation = true, DefaultExpression = "86400" };

		public ScriptingExpression<int?> NumberOfVisitsPerWeek { get; } = new ScriptingExpression<int?>() { PreferInterpretation = true, DefaultExpression = "1" };
		public ScriptingExpression<int?> VisitRhythmInWeeks { get; } = new ScriptingExpression<int?>() { PreferInterpretation = true, DefaultExpression = "1" };
		public ScriptingExpression<double?> ServiceTime { get; } = new ScriptingExpression<double?>() { PreferInterpretation = true, DefaultExpression = "3600" };
		public ScriptingExpression<int?> Score { get; } = new ScriptingExpression<int?>() { PreferInterpretation = true, DefaultExpression = "1" };

		/// <summary>
		/// These two are public fields, not properties. NoFlexibleChoiceOfVisitPatterns is stored
		/// under the element name "FlexibleChoiceOfVisitPatterns" in both ReadXml and WriteXml, so
		/// any rename must change both places.
		/// </summary>
		public ScriptingExpression<bool?> NoFlexibleChoiceOfVisitPatterns = new ScriptingExpression<bool?>() { PreferInterpretation = true, DefaultExpression = "false"};
		public ScriptingExpression<int?> MaximumNumberOfVisitPatternDeviations = new ScriptingExpression<int?>() { PreferInterpretation = true, DefaultExpression = "0" };

		public ScriptingExpression<DateTime?> LastVisit { get; } = new ScriptingExpression<DateTime?>() { PreferInterpretation = true, DefaultExpression = null};

		public StrongTypedSerializableList<TourPlanCustomerOpeningHours> CustomerOpeningHours { get; } = new StrongTypedSerializableList<TourPlanCustomerOpeningHours>();

		/// <summary>
		/// Settable, but ReadXml registers whatever instance is current at that moment, so an
		/// instance assigned before reading is the one that gets filled.
		/// </summary>
		public TourPlanEmployeeVacation EmployeeVacation { get; set; } = new TourPlanEmployeeVacation();

		/// <summary>
		/// Seeds seven entries in each list. Index 0 and index 6 are built with false, and the five
		/// in between use the parameterless constructor. ReadXml later works on these same list
		/// instances.
		/// </summary>
		public TourPlanSettings() {
			EmployeeWorkDays.Add(new TourPlanEmployeeWorkDay(false));
			EmployeeWorkDays.Add(new TourPlanEmployeeWorkDay());
			EmployeeWorkDays.Add(new TourPlanEmployeeWorkDay());
			EmployeeWorkDays.Add(new TourPlanEmployeeWorkDay());
			EmployeeWorkDays.Add(new TourPlanEmployeeWorkDay());
			EmployeeWorkDays.Add(new TourPlanEmployeeWorkDay());
			EmployeeWorkDays.Add(new TourPlanEmployeeWorkDay(false));

			CustomerOpeningHours.Add(new TourPlanCustomerOpeningHours(false));
			CustomerOpeningHours.Add(new TourPlanCustomerOpeningHours());
			CustomerOpeningHours.Add(new TourPlanCustomerOpeningHours());
			CustomerOpeningHours.Add(new TourPlanCustomerOpeningHours());
			CustomerOpeningHours.Add(new TourPlanCustomerOpeningHours());
			CustomerOpeningHours.Add(new TourPlanCustomerOpeningHours());
			CustomerOpeningHours.Add(new TourPlanCustomerOpeningHours(false));
		}

		public string EmployeeTableName { get; set; }
		public string EmployeeKeyColumnName { get; set; }
		public string EmployeeNameColumnName { get; set; }
		public string RouteProfile { get; set; } = "car";
		/// <summary>
		/// The default caption is taken from the resource that matches the default "car" profile,
		/// so the pair stays consistent until either value is changed.
		/// </summary>
		public string RouteProfileCaption { get; set; } = Properties.Resources.profileCar;
		/// <summary>
		/// The data sources, geocoders and columns are runtime objects. Only the two geocoders are
		/// written to XML. Copy hands over the data sources and key columns by reference.
		/// </summary>
		public ILTComponent EmployeeDataSource { get; set; }
		public IGeocoderComponent EmployeeGeocoder { get; set; }
		public Column EmployeeKeyColumn { get; set; }
		public Column EmployeeNameColumn { get; set; }

		public string CustomerTableName { get; set; }
		public string CustomerKeyColumnName { get; set; }
		public string CustomerNameColumnName { get; set; }
		public string CustomerReferenceColumnName { get; set; }
		public string OutputToursTableName { get; set; }
		public string OutputVisitsTableName { get; set; }
		public string OutputUnplannedVisitsTableName { get; set; }
		public ILTComponent CustomerDataSource { get; set; }
		public IGeocoderComponent CustomerGeocoder { get; set; }
		public Column CustomerKeyColumn { get; set; }
		public Column CustomerNameColumn { get; set; }
		public bool Debug { get; set; }
		public bool UseDailyWorkload { get; set; }
		/// <summary>
		/// The setter is private, so SetMode is the way to change the mode from outside. ReadXml
		/// assigns the property directly.
		/// </summary>
		public TourPlanMode Mode { get; private set; }
		public void SetMode(TourPlanMode mode) {
			Mode = mode;
			// Workload mode selects "144000" and any other mode selects "180000". Only the default
			// expression changes, so an explicit Expression on WeeklyWorkload keeps its value.
			WeeklyWorkload.DefaultExpression = (mode == TourPlanMode.Workload) ? "144000" : "180000";
		}

		public bool UseOpeningHours { get; set; }
		public DateTime? LastRun { get; set; }
        /// <summary>
        /// Returns a new dictionary on each call, with one entry under the empty key and one under
        /// "car". GetRouteProfilesAsync uses this as the base its server results are merged into.
        /// </summary>
        public Dictionary<string, string> GetDefaultRouteProfiles() {
            return new Dictionary<string, string>() {
			{ "", Properties.Resources.profileLuftlinie },
			{ "car", Properties.Resources.profileCar }
		};
        }

        /// <summary>
        /// Null until the first call to GetRouteProfilesAsync. After that it is never reset, so
        /// later calls return the same dictionary, even when the server request failed and only the
        /// defaults were stored.
        /// </summary>
        Dictionary<string, string> _RouteProfiles;
		/// <summary>
		/// The cache is assigned before the await, so a call made while the first one is still
		/// fetching returns the default-only dictionary. The parent window stays disabled until the
		/// using block ends, including when the call throws. Errors are traced and reported, not
		/// rethrown.
		/// </summary>
		public async Task<Dictionary<string, string>> GetRouteProfilesAsync(EMDocument doc, Control parent) {
			if (_RouteProfiles == null) {
				_RouteProfiles = GetDefaultRouteProfiles();

				using (parent.DisableWindow()) {
					try {
						var profilesResponse = await TourPlanWorker.GetRouteProfilesAsync(doc);
                        foreach (ProfileDescription profile in profilesResponse.Profiles) {
                            if (!String.IsNullOrEmpty(profile.DisplayName)) {
                                // A profile is kept only when it has a display name, lists
                                // "routing" among its use cases, and is not named "default". A
                                // null UseCases yields null, which fails the == true test. The
                                // indexer replaces an existing key, so a server "car" profile
                                // overwrites the resource caption.
                                if (profile.UseCases?.Contains("routing") == true && profile.Name != "default") {
                                    _RouteProfiles[profile.Name] = profile.TranslateProfileDisplayName();
                                }
                            }
                        }
                    } catch (Exception e1) {
						e1.TraceAndReportError();
					}
				}
			}

			return _RouteProfiles;
		}

		#region IXmlSerializable members	

		public System.Xml.Schema.XmlSchema GetSchema() {
			return null;
		}

		/// <summary>
		/// Attributes are read first, while the reader is still on the start element. The element
		/// handlers are then registered and ReadElements reads the child content. The geocoders are
		/// read after the other elements.
		/// </summary>
		public void ReadXml(XmlReader reader) {
			var rh = new LTXmlReaderHelper(reader);

			//Parameter für Mitarbeiterdaten
			EmployeeTableName = rh.GetAttribute("EmployeeTableName", null);
			EmployeeKeyColumnName = rh.GetAttribute("EmployeeKeyColumnName", null);
			EmployeeNameColumnName = rh.GetAttribute("EmployeeNameColumnName", null);

			//Parameter für Kundendaten	
			CustomerTableName = rh.GetAttribute("CustomerTableName", null);
			CustomerKeyColumnName = rh.GetAttribute("CustomerKeyColumnName", null);
			CustomerNameColumnName = rh.GetAttribute("CustomerNameColumnName", null);
			CustomerReferenceColumnName = rh.GetAttribute("CustomerReferenceColumnName", null);
            OutputToursTableName = rh.GetAttribute("ToursTableName", null);
			OutputVisitsTableName = rh.GetAttribute("VisitsTableName", null);
			OutputUnplannedVisitsTableName = rh.GetAttribute("UnplannedVisitsTableName", null);

			UseDailyWorkload = rh.GetAttribute("UseDailyWorkload", UseDailyWorkload);

			//Parameter Öffnungszeiten
			UseOpeningHours = rh.GetAttribute("UseOpeningHours", UseOpeningHours);

            RouteProfile = rh.GetAttribute("RouteProfile", RouteProfile);
            RouteProfileCaption = rh.GetAttribute("RouteProfileCaption", RouteProfileCaption);

			Mode = (TourPlanMode)rh.GetAttribute("Mode", Mode);
			StartDate = rh.GetAttribute("StartDate", StartDate);
			// DateTime.MinValue marks a missing attribute and maps back to null. WriteXml skips
			// the attribute when LastRun is null, so a null survives a round trip as absent, then
			// MinValue, then null.
			var lastRun = rh.GetAttribute("LastRun", DateTime.MinValue);
			if (lastRun!= DateTime.MinValue) {
				LastRun = lastRun;
			} else {
				LastRun = null;
			}
			// WriteXml writes Debug only when it is true, so reading a file without it leaves the
			// current Debug value unchanged.
			Debug = rh.GetAttribute("Debug", Debug);

			// Each handler binds an element name to an existing instance. These names must match
			// the ones passed to wh.Write in WriteXml, or the element is not read back into its
			// member.
			rh.AddCustomHandler("NumberOfWeeks", NumberOfWeeks);
			rh.AddCustomHandler("WeeklyWorkload", WeeklyWorkload);
			rh.AddCustomHandler("MaximumOvernightStaysPerWeek", MaximumOvernightStaysPerWeek);
			rh.AddCustomHandler("OvernightMinimumTravelTimeToEmployeeLocation", OvernightMinimumTravelTimeToEmployeeLocation);
			rh.AddCustomHandler("OvernightMinimumTimeSavingPerOvernightStay", OvernightMinimumTimeSavingPerOvernightStay);
			rh.AddCustomHandler("DetermineShortestVisitSequencePerDay", DetermineShortestVisitSequencePerDay);
			rh.AddCustomHandler("ImproveDailyWorkloadBalance", ImproveDailyWorkloadBalance);
			rh.AddCustomHandler("UseDailyImbalanceTolerance", UseDailyImbalanceTolerance);
			rh.AddCustomHandler("DailyImbalanceTolerance", DailyImbalanceTolerance);
			rh.AddCustomHandler("UseWeeklyImbalanceTolerance", UseWeeklyImbalanceTolerance);
			rh.AddCustomHandler("WeeklyImbalanceTolerance", WeeklyImbalanceTolerance);
			rh.AddCustomHandler("CompactVisitDistribution", CompactVisitDistribution);
			rh.AddCustomHandler("EmployeeWorkDays", EmployeeWorkDays);
			rh.AddCustomHandler("NumberOfVisitsPerWeek", NumberOfVisitsPerWeek);
			rh.AddCustomHandler("VisitRhythmInWeeks", VisitRhythmInWeeks);
			rh.AddCustomHandler("ServiceTime", ServiceTime);
			rh.AddCustomHandler("Score", Score);
			rh.AddCustomHandler("FlexibleChoiceOfVisitPatterns", NoFlexibleChoiceOfVisitPatterns);
			rh.AddCustomHandler("MaximumNumberOfVisitPatternDeviations", MaximumNumberOfVisitPatternDeviations);
			rh.AddCustomHandler("LastVisit", LastVisit);
			rh.AddCustomHandler("CustomerOpeningHours", CustomerOpeningHours);
			rh.AddCustomHandler("EmployeeVacation", EmployeeVacation);

			rh.ReadElements();

			EmployeeGeocoder = (IGeocoderComponent)rh.Read("EmployeeGeocoder", EmployeeGeocoder);
			CustomerGeocoder = (IGeocoderComponent)rh.Read("CustomerGeocoder", CustomerGeocoder);
		}

		/// <summary>
		/// Writes every attribute before any element, as XML requires, and mirrors the names that
		/// ReadXml expects.
		/// </summary>
		public void WriteXml(XmlWriter writer) {
			var wh = new LTXmlWriterHelper(writer);

			//Parameter für Mitarbeiterdaten
			wh.WriteAttributeString("EmployeeTableName", EmployeeTableName);
			wh.WriteAttributeString("EmployeeKeyColumnName", EmployeeKeyColumnName);
			wh.WriteAttributeString("EmployeeNameColumnName", EmployeeNameColumnName);

			//Parameter für Kundendaten
			wh.WriteAttributeString("CustomerTableName", CustomerTableName);
			wh.WriteAttributeString("CustomerKeyColumnName", CustomerKeyColumnName);
			wh.WriteAttributeString("CustomerNameColumnName", CustomerNameColumnName);
			wh.WriteAttributeString("CustomerReferenceColumnName", CustomerReferenceColumnName);
			wh.WriteAttributeString("ToursTableName", OutputToursTableName);
			wh.WriteAttributeString("VisitsTableName", OutputVisitsTableName);
			wh.WriteAttributeString("UnplannedVisitsTableName", OutputUnplannedVisitsTableName);
			wh.WriteAttributeString("UseDailyWorkload", UseDailyWorkload);

			//Parameter Öffnungszeiten
			wh.WriteAttributeString("UseOpeningHours", UseOpeningHours);

            wh.WriteAttributeString("RouteProfile", RouteProfile);
            wh.WriteAttributeString("RouteProfileCaption", RouteProfileCaption);
			//Modus
			wh.WriteAttributeString("Mode", Mode);
			wh.WriteAttributeString("StartDate", StartDate);
			// Writing of LastRun and Debug depends on their values. The defaults in ReadXml
			// rebuild the unwritten values: null for LastRun, and the current value for Debug.
			if (LastRun != null) {
				wh.WriteAttributeString("LastRun", LastRun.Value);
			}
			if (Debug) {
				wh.WriteAttributeString("Debug", Debug);
			}

			// The expressions, lists and vacation settings are written without a type attribute.
			// The two geocoders are written without these options.
			LTXmlWriterHelper.WriteOptions expressionOptions = new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true };
			wh.Write("EmployeeGeocoder", EmployeeGeocoder);
			wh.Write("CustomerGeocoder", CustomerGeocoder);
			wh.Write("NumberOfWeeks", NumberOfWeeks, expressionOptions);
			wh.Write("WeeklyWorkload", WeeklyWorkload, expressionOptions);
			wh.Write("MaximumOvernightStaysPerWeek", MaximumOvernightStaysPerWeek, expressionOptions);
			wh.Write("OvernightMinimumTravelTimeToEmployeeLocation", OvernightMinimumTravelTimeToEmployeeLocation, expressionOptions);
			wh.Write("OvernightMinimumTimeSavingPerOvernightStay", OvernightMinimumTimeSavingPerOvernightStay, expressionOptions);
			wh.Write("UseDailyImbalanceTolerance", UseDailyImbalanceTolerance, expressionOptions);
			wh.Write("DailyImbalanceTolerance", DailyImbalanceTolerance, expressionOptions);
			wh.Write("UseWeeklyImbalanceTolerance", UseWeeklyImbalanceTolerance, expressionOptions);
			wh.Write("WeeklyImbalanceTolerance", WeeklyImbalanceTolerance, expressionOptions);
			wh.Write("CompactVisitDistribution", CompactVisitDistribution, expressionOptions);
			// Without Debug these two expressions are not saved, so a reload keeps whatever the
			// fresh instance's constructor set.
			if (Debug) {
				wh.Write("DetermineShortestVisitSequencePerDay", DetermineShortestVisitSequencePerDay, expressionOptions);
				wh.Write("ImproveDailyWorkloadBalance", ImproveDailyWorkloadBalance, expressionOptions);
			}
			wh.Write("NumberOfVisitsPerWeek", NumberOfVisitsPerWeek, expressionOptions);
			wh.Write("VisitRhythmInWeeks", VisitRhythmInWeeks, expressionOptions);
			wh.Write("ServiceTime", ServiceTime, expressionOptions);
			wh.Write("Score", Score, expressionOptions);
			wh.Write("FlexibleChoiceOfVisitPatterns", NoFlexibleChoiceOfVisitPatterns, expressionOptions);
			wh.Write("MaximumNumberOfVisitPatternDeviations", MaximumNumberOfVisitPatternDeviations, expressionOptions);
			wh.Write("LastVisit", LastVisit, expressionOptions);
			wh.Write("EmployeeWorkDays", EmployeeWorkDays, expressionOptions);
			wh.Write("CustomerOpeningHours", CustomerOpeningHours, expressionOptions);
			wh.Write("EmployeeVacation", EmployeeVacation, expressionOptions);
		}
		#endregion

		/// <summary>
		/// CloneBySerialization rebuilds the instance from its XML form, so only what WriteXml
		/// emits carries over. The runtime references are then copied by hand, and the clone shares
		/// the same data source and column objects as the original.
		/// </summary>
		public TourPlanSettings Copy() {
			TourPlanSettings result = SerializationBasedClone.CloneBySerialization(this);
			result.EmployeeDataSource = EmployeeDataSource;
			result.EmployeeKeyColumn = EmployeeKeyColumn;
			result.CustomerDataSource = CustomerDataSource;
			result.CustomerKeyColumn = CustomerKeyColumn;
			return result;
		}

	}
}
