/*
 * Unwraps row wrappers and selections into the underlying objects, lazily. A DataSourceRow yields
 * the base object of its inner row, a JoinedDataRow yields those of its left and right rows, and
 * an object array or MergedObjects yields one per entry. Any other value, including a
 * DataSourceRow whose inner row is null or itself, is yielded unchanged. Nested wrappers are
 * unwrapped recursively through ExtractBaseObject, so each nested value contributes only its first
 * base object.
 */
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common;
using static BriveVik.Data.Common.Specialized.JoinedDataSource;

namespace BriveVik.Maps.Providers.Data
{
    public static class TypeDescriptorContextHelper
    {
        public static IEnumerable<object> ExtractBaseObjects(object instance)
        {
            var dsr = instance as DataSourceRow;
            var jdr = instance as JoinedDataRow;
            var mo = instance as MergedObjects;

            // Comparing the inner row with the row itself stops a self-referencing row from
            // recursing forever.
            if (dsr != null && dsr.InnerRow != null && dsr.InnerRow != dsr)
            {
                yield return ExtractBaseObject(dsr.InnerRow);
            }
            else if (jdr != null)
            {
                // A side that refers back to the joined row is skipped; if both sides do, nothing
                // is yielded.
                if (jdr.LeftInnerRow != jdr)
                {
                    yield return ExtractBaseObject(jdr.LeftInnerRow);
                }

                if (jdr.RightInnerRow != jdr)
                {
                    yield return ExtractBaseObject(jdr.RightInnerRow);
                }
            }
            else if (instance is object[])
            {
                var objects = (object[])instance;
                for (int i = 0; i < objects.Length; i++)
                {
                    yield return ExtractBaseObject(objects[i]);
                }
            }
            else if(mo != null)
            {
                // Takes a snapshot of the merged objects before yielding.
                var objects = mo.Objects.ToArray();
                for (int i = 0; i < objects.Length; i++)
                {
                    yield return ExtractBaseObject(objects[i]);
                }
            }
            else
            {
                yield return instance;
            }
        }

        public static bool IsMultiselection(object instance)
        {
            // Checks only the second base object: true when it exists and is not null.
            return ExtractBaseObjects(instance).Skip(1).FirstOrDefault() != null;
        }

        public static object ExtractBaseObject(object instance)
        {
            // Returns null when no base object exists.
            return ExtractBaseObjects(instance).FirstOrDefault();
        }

        /// <summary>
        /// Returns the first base object of type T, or null when none matches.
        /// </summary>
        public static T ExtractTypedBaseObject<T>(object instance) where T : class
        {
            foreach (var result in ExtractBaseObjects(instance))
            {
                var typedResult = result as T;
                if (typedResult != null)
                {
                    return typedResult;
                }
            }

            return null;
        }
    }

}
