
/*
 * Internal calculation states New, Calculating, Finished and Error, and a generic handler whose
 * settings type must be a class.
 */
namespace BriveVik.Maps.Analysis.Common.Services;

internal enum CalculationState {
    New,
    Calculating,
    Finished,
    Error
}

internal delegate void WorkerCreatedHandler<SettingsClass>(object settings, WorkerCreatedArgs<SettingsClass> e)
    where SettingsClass : class;
