namespace BriveVik.Common.ComponentModel
{
    /// <summary>
    /// Handled must be set to true, or the delete counts as not handled.
    /// </summary>
    public class CustomizedDeleteArgs
    {
        #region "Properties"

        /// <summary>
        /// Diese Eigenschaft wird überprüft. Falls Sie False ist, wird angenommen, daß der Event unbehandelt ist.
        /// </summary>
        /// <value><c>true</c> if handled; otherwise, <c>false</c>.</value>
        public bool Handled { get; set; }

        #endregion
    }
}
