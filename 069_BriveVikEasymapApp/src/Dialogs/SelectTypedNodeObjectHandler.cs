/*
 * Declares a delegate type that takes any object and returns a bool.
 */
namespace BriveVik.Easymap.App.Dialogs
{
    public delegate bool SelectTypedNodeObjectHandler(object obj);
}
