/*
 * Extension helpers for ErrorSeverity. Max picks the more severe of two values by comparing their
 * underlying integers. ToXmlStatusInfoType folds every severity into one of three XML status
 * kinds.
 */
using System;
using System.Linq;
using BriveVik.Common.Xml;

namespace BriveVik.Common.ComponentModel
{
    public static class ErrorSeverityExtensions
    {
        #region Methods

        public static ErrorSeverity Max(this ErrorSeverity s, ErrorSeverity other)
        {
            // Relies on the enum's integer order being its severity order, so the larger number
            // wins and the result is one of the two inputs.
            return (ErrorSeverity)Math.Max((int)s, (int)other);
        }

        public static XmlStatusInfoType ToXmlStatusInfoType(this ErrorSeverity severity)
        {
            switch (severity)
            {
                case ErrorSeverity.Information:
                case ErrorSeverity.Success:
                    return XmlStatusInfoType.Information;
                case ErrorSeverity.Warning:
                    return XmlStatusInfoType.Warning;
                // Error and any other value, including an unnamed value produced by a cast, map to
                // Error.
                default:
                    return XmlStatusInfoType.Error;
            }
        }
        #endregion
    }
}
