namespace BriveVik.Services.Licenses.Model
{
    /// <summary>
    /// Older single-rule quota renewal: how often the quota is renewed (see
    /// <see cref="LicenseQuotaRenewalEntry.RenewalPeriod"/> for the current form).
    /// </summary>
    public enum LicenseQuotaRenewalMode
    {
        None,
        Monthly,
        Yearly,
    }

    /// <summary>
    /// Older single-rule quota renewal: whether the amount replaces the remaining quota or is
    /// added to it.
    /// </summary>
    public enum LicenseQuotaRenewalAmountMode
    {
        Set,
        Add,
    }
}
