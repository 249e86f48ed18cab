namespace BriveVik.WindowlessComponents.Special.Mouse
{
    using BriveVik.WindowlessComponents.Special.Predefined;
    using BriveVik.Drawing;

    /// <summary>
    /// Callback interface for domain/module specific message status information
    /// </summary>
    public interface IStatusReportCallback
    {
        /// <summary>
        /// Position is passed as preformatted text.
        /// </summary>
        void SetStatus(string text, string position);
    }


    /// <summary>
    /// Optional information provider interface for windowless components
    /// </summary>
    public interface IStatusReporter
    {
        /// <summary>
        /// Set by the host. Implementations report status through it when it is set.
        /// </summary>
        IStatusReportCallback StatusReportCallback
        {
            get;
            set;
        }
    }
}
