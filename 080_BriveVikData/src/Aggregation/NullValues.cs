/*
 * Treats both null and DBNull.Value as missing and gives every aggregation a lazy filter that
 * drops them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Data.Aggregation
{
    public static class NullValues
    {
        public static bool IsNullValue(Object obj)
        {
            return (obj == null) || (obj == DBNull.Value);
        }

        public static bool IsNotNullValue(Object obj)
        {
            return !IsNullValue(obj);
        }

        public static IEnumerable GetNonNullValues(this IEnumerable e)
        {          
            IEnumerable<Object> objs = e.Cast<Object>();
            // Deferred: each enumeration of the returned sequence reads the source again and
            // filters it anew.
            return objs.Where(IsNotNullValue);
        }
    }
}
