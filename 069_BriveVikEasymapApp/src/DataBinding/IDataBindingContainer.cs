namespace BriveVik.Easymap.App.DataBinding
{
    /// <summary>
    /// An object that holds data bindings.
    /// </summary>
    public interface IDataBindingContainer
    {
    }
}
