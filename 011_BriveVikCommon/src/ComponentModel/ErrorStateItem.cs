/*
 * Immutable record of one problem found on a component: the object concerned, how severe the
 * problem is, a short caption and an optional description, all set once by the constructor.
 */
using System.ComponentModel;

namespace BriveVik.Common.ComponentModel
{
    public class ErrorStateItem
    {
        #region Constructors

        /// <summary>
        /// Nothing is validated, and the description stays null when it is omitted.
        /// </summary>
        public ErrorStateItem(object component, ErrorSeverity severity, string caption, string description = null)
        {
            Component = component;
            Severity = severity;
            Caption = caption;
            Description = description;
        }
        #endregion

        #region Properties

        public object Component { get; private set; }

        public ErrorSeverity Severity { get; private set; }

        public string Caption { get; private set; }

        public string Description { get; private set; }
        #endregion
    }
}
