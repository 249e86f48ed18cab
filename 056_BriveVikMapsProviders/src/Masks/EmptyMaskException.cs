/*
 * Exception whose message comes from a localized resource string; it takes no arguments.
 */
using System;
using P = BriveVik.Maps.Providers.Properties;

namespace BriveVik.Maps.Providers.Masks
{
    public class EmptyMaskException : Exception
    {
        public EmptyMaskException()
            :
            base(P.Resources.DieAngegebeneInseldarstellungWaereLeer)
        {

        }
    }
}
