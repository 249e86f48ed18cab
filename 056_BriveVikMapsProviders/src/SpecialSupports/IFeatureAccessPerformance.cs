/*
 * Reports random-access and key availability, and brackets a match calculation with Begin and End
 * calls.
 */
namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IFeatureAccessPerformance
    {
        #region Interface IFeatureAccessPerformance

        bool RandomDataAccessAvailable();

        bool KeysAvaialble();

        void BeginMatchCalculation();

        void EndMatchCalculation();
        #endregion
    }
}
