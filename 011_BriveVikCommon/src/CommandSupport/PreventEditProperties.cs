/*
 * Marker attribute that carries no data and no settings.
 */
using System;

namespace BriveVik.Common.CommandSupport
{
    public class PreventEditProperties : Attribute
    {
        public PreventEditProperties()
        {
        }
    }
}
