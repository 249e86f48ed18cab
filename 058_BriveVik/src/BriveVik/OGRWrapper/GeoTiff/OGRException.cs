/*
 * Exception raised by the GDAL wrapper, carrying a given message or the last recorded error text.
 */
using System;
using System.ComponentModel;

namespace BriveVik.OGRWrapper.GeoTiff
{
    class OGRException : Exception
    {
        public OGRException(string s)
            : base(s)
        {
        }

        [Description("Verwendet letzten Fehler als Text")]
        public OGRException()
          : base(Module1.GetLastErrorText())
        {
            // Only this parameterless constructor sets Source; the message constructor leaves it
            // unset.
            Source = "GDal wrapped by Fabrikam OGRWrapper";
        }
    }
}
