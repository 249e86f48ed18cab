/*
 * Extension methods for reports and their iteration controllers. They check whether any table that
 * is not deleted is exported, read or set the data source for the two controller types that hold
 * exactly one, and map page tags to page indexes. The IReport overloads accept a null report and
 * pass the work to the controller overloads. Those overloads walk pages 0 to Count - 1 through
 * GetPageTag.
 */
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;

namespace System
{
    /// <summary>
    /// Static class
    /// </summary>
    public static class ReportExtensionMethods
    {
        public static bool ExportsTable(this IReport r)
        {
            // Returns false when the controller does not implement IExportsTables, or when
            // IsNullOrDeleted holds for every exported table.
            return r.IterationController is IExportsTables ic && ic.GetExportedTables().Where(_ds => !_ds.IsNullOrDeleted()).FirstOrDefault() != null;
        }

        public static ILTComponent? GetUniqueDataSource(this IIterationController ic)
        {
            if (ic is DataFilterIterationController dfic)
                return dfic.DataSource;
            else if (ic is ColumnIterationController cic)
                return cic.DataSource;
            else
                return null;
        }

        public static void SetUniqueDataSource(this IIterationController ic, ILTComponent ds)
        {
            if (ic is DataFilterIterationController dfic)
                dfic.DataSource = ds;
            // The two type checks run separately. A controller of neither type is left unchanged
            // and raises no error.
            if (ic is ColumnIterationController cic)
                cic.DataSource = ds;
        }

        public static int GetPageIndexFromTag(this IIterationController ic, string tag)
        {
            // A linear scan that returns the first match. With tags A, B, B and tag B the result
            // is 1. If nothing matches or Count is 0, the result is -1.
            for (int i = 0; i < ic.Count; i++)
            {
                if (ic.GetPageTag(i) == tag)
                    return i;
            }
            return -1;
        }

        public static IEnumerable<string?> GetPageTags(this IIterationController ic)
        {
            // The sequence is lazy, so GetPageTag runs only when the result is enumerated, against
            // the controller's Count at that moment.
            return Enumerable.Range(0, ic.Count).Select(i => ic.GetPageTag(i));
        }

        public static int GetPageIndexFromTag(this IReport? r, string tag)
        {
            // A null report is treated like a missing tag and gives -1.
            if (r is null) return -1;
            return r.IterationController.GetPageIndexFromTag(tag);
        }

        public static IEnumerable<string?>? GetPageTags(this IReport? r)
        {
            // Unlike the index lookup, a null report gives null here rather than an empty
            // sequence.
            if (r == null) return null;

            return r.IterationController.GetPageTags();
        }
    }
}
