/*
 * Checks an IsolineRequest's Range against the static limit for its RangeType, and reports any
 * violation against the Range member.
 */
using System.ComponentModel.DataAnnotations;
using BriveVik.GeocoderService.Models.Common.Transportation;

namespace BriveVik.GeocoderService.Models.Isoline
{
    public class IsolineRangeValidatorAttribute : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // Values that aren't an IsolineRequest, including null, pass without checks.
            if (value is IsolineRequest request)
            {
                // Limits are inclusive and read at validation time: with MaxDistanceInMeters 5000,
                // Range 5000 passes and 5001 fails.
                if (request.RangeType == RangeTypes.Distance && request.Range > IsolineSettings.MaxDistanceInMeters)
                {
                    return new ValidationResult(
                        $"For RangeType.Distance, Range must be less than or equal to {IsolineSettings.MaxDistanceInMeters}.",
                        new[] { nameof(request.Range) });
                }

                if (request.RangeType == RangeTypes.Time && request.Range > IsolineSettings.MaxTimeInSeconds)
                {
                    return new ValidationResult(
                        $"For RangeType.Time, Range must be less than or equal to {IsolineSettings.MaxTimeInSeconds}.",
                        new[] { nameof(request.Range) });
                }
            }

            // Range types other than Distance and Time reach here unchecked.
            return ValidationResult.Success;
        }
    }
}
