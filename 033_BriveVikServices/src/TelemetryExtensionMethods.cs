/*
 * Fluent helper that marks an operation as skipped on success and returns it, passing null through
 * unchanged.
 */
namespace BriveVik.Services
{
    public static class TelemetryExtensionMethods
    {
        public static ITelemetryOperation SkipOnSuccess(this ITelemetryOperation operation)
        {
            if (operation != null)
            {
                operation.SkipOnSuccess = true;
            }

            return operation;
        }
    }
}
