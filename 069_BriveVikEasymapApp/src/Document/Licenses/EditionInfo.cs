/*
 * Holds an edition number and a license path as two plain settable properties.
 */
using BriveVik.Common.ComponentModel;


namespace BriveVik.Easymap.App.Document.Licenses
{
    public class EditionInfo
    {
        public int Edition
        {
            get;
            set;
        }

        public string LicensePath
        {
            get;
            set;
        }

        public EditionInfo()
        { 
        }
    }
}
