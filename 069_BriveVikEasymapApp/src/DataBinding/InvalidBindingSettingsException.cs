/*
 * Exception type that carries only a message about invalid binding settings.
 */
using System;

namespace BriveVik.Easymap.App.DataBinding
{
    public class InvalidBindingSettingsException : Exception
    {
        public InvalidBindingSettingsException(string message)
            : base(message)
        {
        }
    }
}
