namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Decides which elements (by key) of a layer are taken, e.g. the elements inside a mask.
    /// </summary>
    public interface IFilter
    {
        bool Contains(object key);
    }

    /// <summary>
    /// Creates a filter (e.g. from keys collected before).
    /// </summary>
    public interface IFilterFactory
    {
        IFilter CreateFilter();
    }
}
