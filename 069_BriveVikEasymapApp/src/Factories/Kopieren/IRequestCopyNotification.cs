/*
 * Lets an object be told, with arguments, that a copy was made.
 */
namespace BriveVik.Easymap.App.Factories.Kopieren {

    public interface IRequestCopyNotification {
        void OnMadeCopy(RequestCopyNotificationArgs a);
    }
}
