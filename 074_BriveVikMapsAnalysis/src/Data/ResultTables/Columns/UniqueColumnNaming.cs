using System;
using BriveVik.Data.Common;

namespace BriveVik.Maps.Analysis.Data.ResultTables.Columns
{
    public static class UniqueColumnNaming
    {
        /// <summary>
        /// Die Spalte c bekommt einen eindeutigen Namen
        /// </summary>
        /// <param name="c"></param>
        /// <param name="name">Gewünschter Spaltenname</param>
        /// <param name="existingCols">Bereits vorhandene Spalten</param>
        /// <remarks>Wird name in existingCols gefunden, dann wird ein fortlaufender Index gesucht bei dem ein eindeutiger Name generiert wird.</remarks>
        public static void SelectUniqueName(this Column c, string name, ColumnCollection existingCols)
        {
            // Naming is limited to columns with identity; callers set HasIdentity first.
            if(!c.HasIdentity)
                throw new Exception("334540687: Spalte hat keine Identität");

            string tmpName = name;
            int i = 0;
            // A name already held by c itself counts as free, so re-running on an inserted column
            // keeps its name.
            while ((existingCols.Contains(tmpName) && existingCols[tmpName] != c))
            {
                // Example: if "X" and "X0" are taken, the result is "X1"; the counter appends to
                // the original name, not to the previous candidate.
                tmpName = $"{name}{i++}";
            }
            c.Name = tmpName;
        }

        /// <summary>
        /// Die Spalte c bekommt einen eindeutigen Namen (mit Hilfe von .Name in c)
        /// </summary>
        /// <param name="c"></param>
        /// <param name="existingCols">Bereits vorhandene Spalten</param>
        /// <remarks>Wird name in existingCols gefunden, dann wird ein fortlaufender Index gesucht bei dem ein eindeutiger Name generiert wird.</remarks>
        public static void SelectUniqueName(this Column c, ColumnCollection existingCols)
        {
            SelectUniqueName(c, c.Name, existingCols);
        }
    }
}
