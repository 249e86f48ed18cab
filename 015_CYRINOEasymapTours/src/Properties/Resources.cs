/*
 * Gives typed access to the strings embedded in this assembly's resources. The first property read
 * creates one ResourceManager and keeps it in a static field. Every string property then asks that
 * manager for the entry whose key equals the property's name, using the culture held in Culture.
 * Setting Culture before reading changes which localized entry the later lookups return for the
 * whole process.
 */
namespace CYRINO.Easymap.Tours.Properties;

/// <summary>
/// Strongly typed access to the texts of the tour planning (CYRINO.Easymap.Tours.Properties.Resources.resources).
/// Tours and Tabelle_Tours hold XAML image definitions.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal class Resources
{
    /// <summary>
    /// Cached manager shared by every property; it stays null until ResourceManager is first read
    /// and then keeps the same instance.
    /// </summary>
    static global::System.Resources.ResourceManager? resourceMan;

    /// <summary>
    /// Null by default, and a null culture makes ResourceManager.GetString resolve against the
    /// current thread's UI culture, so texts follow the user interface language until Culture is
    /// set.
    /// </summary>
    static global::System.Globalization.CultureInfo? resourceCulture;

    /// <summary>
    /// Only code in this assembly can create an instance, and nothing here uses one, since all
    /// members are static.
    /// </summary>
    internal Resources()
    {
    }

    /// <summary>
    /// Advanced browsability hides the member from ordinary IntelliSense listings but still lets it
    /// be called.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager
    {
        get
        {
            // There is no lock, so two threads reading at the same moment may each build a
            // manager; the field ends up holding whichever one was assigned last, and both look up
            // the same resources.
            if (resourceMan == null)
            {
                // The base name must match the embedded resource's manifest name, which is the
                // namespace plus the file name without the .resources extension. Renaming the
                // namespace or the resource file without changing this string makes every lookup
                // below fail to find its resource set.
                var temp = new global::System.Resources.ResourceManager("CYRINO.Easymap.Tours.Properties.Resources", typeof(Resources).Assembly);
                // The manager is fully built in a local variable before it is stored, so no reader
                // can see a half-constructed instance through the field.
                resourceMan = temp;
            }
            return resourceMan;
        }
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo? Culture
    {
        get => resourceCulture;
        // Because this is a static field, a new value applies to all callers in the process, not
        // just the code that set it.
        set => resourceCulture = value;
    }

    /// <summary>
    /// The lookup runs again on every read and is not cached per property. The null-forgiving
    /// operator only silences the nullable warning: if the key is absent from both the requested
    /// culture and the neutral resources, GetString returns null and so does the property.
    /// </summary>
    internal static string CatTours => ResourceManager.GetString("CatTours", resourceCulture)!;

    internal static string Di => ResourceManager.GetString("Di", resourceCulture)!;

    internal static string Do => ResourceManager.GetString("Do", resourceCulture)!;

    internal static string ErrCustomerLocationInvalid => ResourceManager.GetString("ErrCustomerLocationInvalid", resourceCulture)!;

    internal static string ErrCustomerRhytmInvalid => ResourceManager.GetString("ErrCustomerRhytmInvalid", resourceCulture)!;

    internal static string ErrCustomerServicetimeInvalid => ResourceManager.GetString("ErrCustomerServicetimeInvalid", resourceCulture)!;

    internal static string ErrCustomerVisitsperWeekInvalid => ResourceManager.GetString("ErrCustomerVisitsperWeekInvalid", resourceCulture)!;

    /// <summary>
    /// The keys starting with Err hold the texts for validation and planning errors. Each key
    /// string must match a name in the resource file exactly, including case, or the lookup finds
    /// nothing.
    /// </summary>
    internal static string ErrDailyImbalance => ResourceManager.GetString("ErrDailyImbalance", resourceCulture)!;

    internal static string ErrDayUnplanned => ResourceManager.GetString("ErrDayUnplanned", resourceCulture)!;

    internal static string ErrEmployeeLocationInvalid => ResourceManager.GetString("ErrEmployeeLocationInvalid", resourceCulture)!;

    internal static string ErrInvalidSettings => ResourceManager.GetString("ErrInvalidSettings", resourceCulture)!;

    internal static string ErrNoCustomerLocations => ResourceManager.GetString("ErrNoCustomerLocations", resourceCulture)!;

    internal static string ErrNoPlannedDays => ResourceManager.GetString("ErrNoPlannedDays", resourceCulture)!;

    internal static string ErrNumberOfWeeksInvalid => ResourceManager.GetString("ErrNumberOfWeeksInvalid", resourceCulture)!;

    internal static string ErrQueryEmpty => ResourceManager.GetString("ErrQueryEmpty", resourceCulture)!;

    internal static string ErrUnknown => ResourceManager.GetString("ErrUnknown", resourceCulture)!;

    internal static string ErrWeeklyImbalance => ResourceManager.GetString("ErrWeeklyImbalance", resourceCulture)!;

    internal static string ErrWeeklyWorkloadInvalid => ResourceManager.GetString("ErrWeeklyWorkloadInvalid", resourceCulture)!;

    internal static string ErrWeeklyWorkloadLessThanDailyWorkload => ResourceManager.GetString("ErrWeeklyWorkloadLessThanDailyWorkload", resourceCulture)!;

    internal static string ErrWorker => ResourceManager.GetString("ErrWorker", resourceCulture)!;

    /// <summary>
    /// Loaded the same way as the other keys, so any placeholders in the text are filled in only by
    /// whoever formats it afterwards.
    /// </summary>
    internal static string FmtError => ResourceManager.GetString("FmtError", resourceCulture)!;

    internal static string Fr => ResourceManager.GetString("Fr", resourceCulture)!;

    internal static string Mi => ResourceManager.GetString("Mi", resourceCulture)!;

    internal static string Mo => ResourceManager.GetString("Mo", resourceCulture)!;

    internal static string ModeBalance => ResourceManager.GetString("ModeBalance", resourceCulture)!;

    internal static string ModeWorkload => ResourceManager.GetString("ModeWorkload", resourceCulture)!;

    internal static string NumTypeZahl => ResourceManager.GetString("NumTypeZahl", resourceCulture)!;

    internal static string Sa => ResourceManager.GetString("Sa", resourceCulture)!;

    internal static string So => ResourceManager.GetString("So", resourceCulture)!;

    /// <summary>
    /// The property and key names are identical, which keeps the generated accessor and the
    /// resource entry in step when the resource file is regenerated.
    /// </summary>
    internal static string Tabelle_Tours => ResourceManager.GetString("Tabelle_Tours", resourceCulture)!;

    internal static string Tours => ResourceManager.GetString("Tours", resourceCulture)!;

    internal static string WrnRouteCalculationFailed => ResourceManager.GetString("WrnRouteCalculationFailed", resourceCulture)!;

    /// <summary>
    /// Names from here on start in lower case because each property simply copies its resource key
    /// as written in the resource file.
    /// </summary>
    internal static string cmdCreateTourPlanText => ResourceManager.GetString("cmdCreateTourPlanText", resourceCulture)!;

    internal static string cmdCreateToursText => ResourceManager.GetString("cmdCreateToursText", resourceCulture)!;

    internal static string cmdCreateUtilizationText => ResourceManager.GetString("cmdCreateUtilizationText", resourceCulture)!;

    internal static string cmdEditTour => ResourceManager.GetString("cmdEditTour", resourceCulture)!;

    internal static string colCustomerId => ResourceManager.GetString("colCustomerId", resourceCulture)!;

    internal static string colEmployeeId => ResourceManager.GetString("colEmployeeId", resourceCulture)!;

    internal static string colEnd => ResourceManager.GetString("colEnd", resourceCulture)!;

    internal static string colEndTime => ResourceManager.GetString("colEndTime", resourceCulture)!;

    internal static string colId => ResourceManager.GetString("colId", resourceCulture)!;

    internal static string colName => ResourceManager.GetString("colName", resourceCulture)!;

    internal static string colOrder => ResourceManager.GetString("colOrder", resourceCulture)!;

    internal static string colOvernightStay => ResourceManager.GetString("colOvernightStay", resourceCulture)!;

    internal static string colPlannedCustomers => ResourceManager.GetString("colPlannedCustomers", resourceCulture)!;

    internal static string colServiceTime => ResourceManager.GetString("colServiceTime", resourceCulture)!;

    internal static string colStart => ResourceManager.GetString("colStart", resourceCulture)!;

    internal static string colStartTime => ResourceManager.GetString("colStartTime", resourceCulture)!;

    internal static string colSumTravelDistance => ResourceManager.GetString("colSumTravelDistance", resourceCulture)!;

    internal static string colTours => ResourceManager.GetString("colTours", resourceCulture)!;

    internal static string colTravelDistance => ResourceManager.GetString("colTravelDistance", resourceCulture)!;

    internal static string colTravelTime => ResourceManager.GetString("colTravelTime", resourceCulture)!;

    internal static string colUnplannedCustomers => ResourceManager.GetString("colUnplannedCustomers", resourceCulture)!;

    internal static string colUnplannedVisits => ResourceManager.GetString("colUnplannedVisits", resourceCulture)!;

    internal static string colUtilization => ResourceManager.GetString("colUtilization", resourceCulture)!;

    internal static string colVisit => ResourceManager.GetString("colVisit", resourceCulture)!;

    internal static string colVisitDate => ResourceManager.GetString("colVisitDate", resourceCulture)!;

    internal static string colVisits => ResourceManager.GetString("colVisits", resourceCulture)!;

    internal static string colWeek => ResourceManager.GetString("colWeek", resourceCulture)!;

    internal static string colWorkingTime => ResourceManager.GetString("colWorkingTime", resourceCulture)!;

    internal static string lblWeeklyWorkload_Balance => ResourceManager.GetString("lblWeeklyWorkload_Balance", resourceCulture)!;

    internal static string lblWeeklyWorkload_Workload => ResourceManager.GetString("lblWeeklyWorkload_Workload", resourceCulture)!;

    /// <summary>
    /// A reader gets whatever the resource file holds for this key; nothing here adds to the text
    /// or checks it.
    /// </summary>
    internal static string prg => ResourceManager.GetString("prg", resourceCulture)!;

    internal static string prgCalculatingDistance => ResourceManager.GetString("prgCalculatingDistance", resourceCulture)!;

    internal static string prgDistanceMatrix => ResourceManager.GetString("prgDistanceMatrix", resourceCulture)!;

    internal static string prgInitalize => ResourceManager.GetString("prgInitalize", resourceCulture)!;

    internal static string prgLocation => ResourceManager.GetString("prgLocation", resourceCulture)!;

    internal static string prgOptimizeTour => ResourceManager.GetString("prgOptimizeTour", resourceCulture)!;

    internal static string prgPlanVisits => ResourceManager.GetString("prgPlanVisits", resourceCulture)!;

    internal static string prgTitle => ResourceManager.GetString("prgTitle", resourceCulture)!;

    /// <summary>
    /// The profile keys are looked up one by one; choosing which of them applies to a given plan is
    /// left to the caller.
    /// </summary>
    internal static string profileBicycle => ResourceManager.GetString("profileBicycle", resourceCulture)!;

    internal static string profileCar => ResourceManager.GetString("profileCar", resourceCulture)!;

    internal static string profileElectricCar => ResourceManager.GetString("profileElectricCar", resourceCulture)!;

    internal static string profileLuftlinie => ResourceManager.GetString("profileLuftlinie", resourceCulture)!;

    internal static string profilePedestrian => ResourceManager.GetString("profilePedestrian", resourceCulture)!;

    internal static string profileTruck40t => ResourceManager.GetString("profileTruck40t", resourceCulture)!;

    internal static string profileVan => ResourceManager.GetString("profileVan", resourceCulture)!;

    internal static string tblTitleTours => ResourceManager.GetString("tblTitleTours", resourceCulture)!;

    internal static string tblTitleUnplannedVisits => ResourceManager.GetString("tblTitleUnplannedVisits", resourceCulture)!;

    internal static string tblTitleVisits => ResourceManager.GetString("tblTitleVisits", resourceCulture)!;

    internal static string pageUtilization => ResourceManager.GetString("pageUtilization", resourceCulture)!;

    /// <summary>
    /// The last accessor follows the same pattern: one GetString call per read, with the current
    /// value of resourceCulture.
    /// </summary>
    internal static string pageWorkload => ResourceManager.GetString("pageWorkload", resourceCulture)!;
}
