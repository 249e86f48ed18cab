/*
 * Gives the base KlartextTypeConverter two index-aligned arrays built from Geolevels: the
 * coordinate-system IDs as boxed values, and display texts of the form "ID description", for
 * example 5 and "5 <description of 5>". Both arrays come from enumerating the same Keys
 * collection.
 */
using BriveVik.Common.TypeConverter;
using System;
using System.Linq;

namespace BriveVik.Maps.Providers
{
    public class GeolevelKoordinatensystemConverter : KlartextTypeConverter
    {
        private static string[] GetTexts()
        {
            return GetValues().Select(v =>
                string.Format("{0} {1}", v, Geolevels.Instance.GetKoordinatensystemDescription(Convert.ToUInt32(v)))
            ).ToArray();
        }

        private static object[] GetValues()
        {
            return Geolevels.Instance.GetKoordinatensystemIDs().Cast<object>().ToArray();
        }

        public GeolevelKoordinatensystemConverter()
            : base(GetValues(), GetTexts())
        { }
    }

}
