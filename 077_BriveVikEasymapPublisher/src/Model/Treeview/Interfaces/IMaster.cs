/*
 * Exposes an untyped, settable Master object reference for models.
 */
namespace BriveVik.Easymap.Publisher.Model.Treeview.Interfaces
{
    public interface IMaster 
    {
        object Master
        {
            get;
            set;        
        }
    }
}
