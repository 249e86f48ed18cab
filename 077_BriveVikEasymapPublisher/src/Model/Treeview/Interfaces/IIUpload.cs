/*
 * Declares UploadEnum, where zero marks an upload option that is not visible, and IUpload, whose
 * Upload and Visible flags each come with a Show integer, a ShouldSerialize check and a Reset
 * method.
 */
namespace BriveVik.Easymap.Publisher.Model.Treeview.Interfaces
{

    public enum UploadEnum
    {
        UploadNotVisible = 0,
        Upload = 1,
        DontUpload = 2,
    }

    public interface IUpload
    {
        bool Upload
        {
            get;
            set;
        }

        

        bool Visible
        {
            get;
            set;
        }

        int ShowUpload { get; }
        int ShowVisible { get; }



        bool ShouldSerializeUpload();
        bool ShouldSerializeVisible();



        void ResetUpload();
        void ResetVisible();


    }
}
