using System.Runtime.Serialization;

namespace EasyView.Api.V1.Reporting
{
    /// <summary>
    /// One report permission set of the customer, as the server lists them
    /// (api/Report/ReportPermissionSets). The publisher only keeps the list.
    /// </summary>
    [DataContract]
    public class ReportPermissionSetModel
    {
    }
}
