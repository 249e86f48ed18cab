/*
 * Available always returns null, so callers must check for null before use.
 */
using System.Collections;
using System.Collections.Generic;

namespace BriveVik.OGRWrapper
{
    public class Projections
    {
        public static List<Hashtable> Available
        {
            get
            {
                return null;
            }
        }

    }

}
