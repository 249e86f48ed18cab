/*
 * Publishing modes New, Replace and Copy, with explicit values one to three.
 */
namespace BriveVik.Easymap.Publisher.Model.ChoosePublishType
{
    public enum PublishMode
    {
        New = 1,
        Replace = 2,
        Copy = 3
    }
}
