namespace BriveVik.Common.ComponentModel.Attributes
{
    /// <summary>
    /// Defines a trace interface to make trace optional.
    /// </summary>
    public interface ICreationTrace
    {
        /// <summary>
        /// Returns whether creation of this object should be traced; false skips it.
        /// </summary>
        bool DoCreationTrace();
    }
}
