namespace EasyView.Api.V1 // %VERSION%
{
    /// <summary>
    /// State the server reports in <see cref="ServerVersionModel.Status"/>. Only Online lets an
    /// upload continue; Reporting means the server runs an older EasyMap version.
    /// </summary>
    public enum ServerStatus
    {
        Online,
        Reporting,
    }
}
