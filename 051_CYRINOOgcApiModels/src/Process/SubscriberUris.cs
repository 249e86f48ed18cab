/*
 * Holds callback addresses for success, progress and failure notifications.
 */
namespace CYRINO.OgcApi.Models.Process
{
    public class SubscriberUris
    {
        public string SuccessUri { get; set; }
        public string inProgressUri { get; set; }
        public string FailedUri { get; set; }
    }
}
